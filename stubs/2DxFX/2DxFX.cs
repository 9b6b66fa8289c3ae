// Stand-in for 2DxFX / 2D Sprite FX (global namespace): the sprite effect components the game
// animates. Plain: each keeps the one value the game sets; nothing is drawn.
using UnityEngine;

public class _2dxFX_Clipping : MonoBehaviour { public float _ClipRight; }

public class _2dxFX_DesintegrationFX : MonoBehaviour { public float Desintegration; }

public class _2dxFX_DestroyedFX : MonoBehaviour { public float Destroyed; }

public class _2dxFX_Shiny_Reflect : MonoBehaviour { public float Light; }

public class _2dxFX_Teleportation : MonoBehaviour { public float Teleportation; }
