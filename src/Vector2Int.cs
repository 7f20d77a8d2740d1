/// <summary>
/// A board cell: x is the file (0 = a), y the rank (0 = 1).
/// </summary>
public struct Vector2Int
{
    public int x;
    public int y;

    public Vector2Int(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// Equality compares both coordinates, so List.Contains finds a cell by value, which IsCheck
    /// relies on.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj is Vector2Int && this == (Vector2Int)obj;
    }

    public override int GetHashCode()
    {
        // For example, (2, 3) hashes to 65; equal cells always give equal hashes.
        return x * 31 + y;
    }

    public static bool operator ==(Vector2Int a, Vector2Int b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(Vector2Int a, Vector2Int b)
    {
        return !(a == b);
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ")";
    }
}
