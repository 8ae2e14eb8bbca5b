/// <summary>
/// Holds four int edges; as a struct its fields keep the declared order Left, Top, Right, Bottom in
/// memory.
/// </summary>
internal struct Rect {
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
}
