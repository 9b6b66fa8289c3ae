// Stand-in for the Facebook SDK for Unity: the game only names the namespace in a using line. A
// namespace with no type does not reach the compiled assembly, so it holds one empty internal type.
namespace Facebook.Unity
{
    internal static class Placeholder { }
}
