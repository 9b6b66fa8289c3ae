/// <summary>
/// A value with the elements made from it (ReadText: a line and its fields).
/// </summary>
public class Pair<T1, T2>
{
    public readonly T1 first;
    public readonly T2 elements;

    public Pair(T1 first, T2 elements)
    {
        this.first = first;
        this.elements = elements;
    }
}

/// <summary>
/// A value with the scores taken from it (ReadText: a line's pair and its number fields).
/// </summary>
public class Zipper<T1, T2>
{
    public readonly T1 first;
    public readonly T2 scores;

    public Zipper(T1 first, T2 scores)
    {
        this.first = first;
        this.scores = scores;
    }
}
