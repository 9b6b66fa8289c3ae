/// <summary>
/// The elements made from a value (ReadText: a line's fields); the value itself is not kept.
/// </summary>
public class Pair<T1, T2>
{
    public readonly T2 elements;

    public Pair(T1 first, T2 elements)
    {
        this.elements = elements;
    }
}

/// <summary>
/// The scores taken from a value (ReadText: a line's number fields); the value itself is not kept.
/// </summary>
public class Zipper<T1, T2>
{
    public readonly T2 scores;

    public Zipper(T1 first, T2 scores)
    {
        this.scores = scores;
    }
}
