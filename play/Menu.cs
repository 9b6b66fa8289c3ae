// Scene 0, the menu, as its scene file holds it.
using UnityEngine;

namespace Play
{
    public static partial class Menu
    {
        public static void Build()
        {
            Managers.Build();
        }
    }
}
