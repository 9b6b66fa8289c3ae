// Scene 1, the level, as its scene file holds it.
using UnityEngine;

namespace Play
{
    public static partial class Level
    {
        public static void Build()
        {
        }
    }
}
