using System;

/// <summary>
/// Pawn, Rook, Bishop, Knight, King, Queen
/// </summary>
public enum Type
{
	/// <summary>
	/// Order sets the underlying values, 0 to 5; keep it if the values are stored or compared.
	/// </summary>
	Pawn,
	Rook,
	Bishop,
	Knight,
	King,
	Queen
}
