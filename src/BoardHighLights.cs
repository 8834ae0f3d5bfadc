using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks the tiles a selected piece may move to. A highlight is placed on the plane named
/// "CP(x,y)" that BoardManger spawned, so it moves with the board.
/// </summary>
public class BoardHighLights : MonoBehaviour
{
    public static BoardHighLights Instance { set; get; } // singleton access for BoardManger

    public GameObject highlightPrefab; // A single highlight
    private List<GameObject> highlights = new List<GameObject>(); // Highlights made so far, reused between turns

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Readies the highlights for the board now in play. Highlights of an earlier board went with
    /// its planes, so the list starts again.
    /// </summary>
    public void Init()
    {
        highlights = new List<GameObject>();
    }

    private GameObject GetHighlightObject() // reuse a hidden highlight, or make a new one
    {
        GameObject go = highlights.Find(g => !g.activeSelf);
        if (go == null)
        {
            go = Instantiate(highlightPrefab);
            highlights.Add(go);
        }
        return go;
    }

    /// <summary>
    /// A move is Vector3(x, 0, y), so the tile's plane is found by x and z.
    /// </summary>
    public void HighlightAllowedMoves(List<Vector3> moves)
    {
        foreach (Vector3 v in moves)
        {
            GameObject plane = GameObject.Find("CP(" + (int)v.x + "," + (int)v.z + ")");
            GameObject go = GetHighlightObject();
            go.SetActive(true);
            go.transform.SetParent(plane.transform);
            go.transform.SetPositionAndRotation(plane.transform.position, plane.transform.rotation);
        }
    }

    public void HideHighlights()
    {
        foreach (GameObject go in highlights)
        {
            go.SetActive(false);
        }
    }
}
