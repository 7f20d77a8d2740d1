/// <summary>
/// <para>White or Black</para>
/// </summary>
public enum Player
{
	/// <summary>
	/// White
	/// </summary>
	White,
	
	/// <summary>
	/// Black
	/// </summary>
	Black
}
