/*
 * On click, destroys the Board-tagged object and calls ReEnable on the scene's ObjectSpawn.
 */
using UnityEngine;

public class ResetButton : MonoBehaviour
{
    GameObject board;
    ObjectSpawn oSpawn;

    public void OnClick()
    {
        board = GameObject.FindGameObjectWithTag("Board");
        Destroy(board);
        oSpawn = FindObjectOfType<ObjectSpawn>();
        oSpawn.ReEnable();
    }
}
