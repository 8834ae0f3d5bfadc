/*
 * Stores a tile's board coordinates so a raycast hit maps to a square.
 */
using UnityEngine;
public class ChessPlane : MonoBehaviour
{
    public int PlaneX { set; get; }
    public int PlaneY { set; get; }

    public void StorePosition(int x, int y)
    {
        PlaneX = x;
        PlaneY = y;

    }
}
