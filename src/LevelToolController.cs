/*
 * Draws an editor gizmo grid in LineColor, starting at the world origin, with NumRow by NumColl
 * cells, each ScreenWidth by ScreenHeight.
 */
using UnityEngine;

public class LevelToolController : MonoBehaviour
{
    public Color LineColor;

    public int NumRow = 3;

    public int NumColl = 10;

    public float ScreenWidth = 12.8f;

    public float ScreenHeight = 7.2f;

    private void OnDrawGizmos()
    {
        DrawScreenGrid();
    }

    private void DrawScreenGrid()
    {
        Gizmos.color = LineColor;
        Vector3 from = Vector3.zero;
        Vector3 to = Vector3.zero;
        for (int i = 0; i <= NumRow; i++)
        {
            from.x = 0f;
            from.y = (float)i * ScreenHeight;
            to.x = ScreenWidth * (float)NumColl;
            to.y = from.y;
            Gizmos.DrawLine(from, to);
        }
        for (int j = 0; j <= NumColl; j++)
        {
            from.x = (float)j * ScreenWidth;
            from.y = 0f;
            to.x = from.x;
            to.y = ScreenHeight * (float)NumRow;
            Gizmos.DrawLine(from, to);
        }
    }
}
