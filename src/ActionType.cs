/// <summary>
/// Delete, Insert, Move
/// </summary>
public enum ActionType
{
	Insert,
	Move,
	Delete
}
