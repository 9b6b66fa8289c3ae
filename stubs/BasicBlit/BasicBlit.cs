// Stand-in for BasicBlit, a camera image-effect component (global namespace). Plain: the game only
// fetches it; nothing is drawn.
using UnityEngine;

public class BasicBlit : MonoBehaviour { }
