/// <summary>
/// Delete, Insert, Move
/// </summary>
public enum ActionType
{
	/// <summary>
	/// Order sets the underlying values, 0 to 2; keep it if the values are stored or compared.
	/// </summary>
	Insert,
	Move,
	Delete
}
