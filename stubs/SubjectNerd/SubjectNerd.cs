// Stand-in for SubjectNerd's reorderable-list attributes: the game only names the namespace in a
// using line. A namespace with no type does not reach the compiled assembly, so it holds one empty
// internal type.
namespace SubjectNerd.Utilities
{
    internal static class Placeholder { }
}
