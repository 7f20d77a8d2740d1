using System;

/// <summary>
/// Pawn, Rook, Bishop, Knight, King, Queen
/// </summary>
public enum Type
{
	Pawn,
	Rook,
	Bishop,
	Knight,
	King,
	Queen
}
