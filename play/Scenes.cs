// The two scenes of the build, as the engine loads them by index.
namespace Play
{
    public static class Scenes
    {
        public static void Build(int index)
        {
            if (index == 0) Menu.Build();
            else Level.Build();
        }
    }
}
