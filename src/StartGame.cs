/*
 * Finds the Board-tagged object at Start and forwards button clicks to its BoardManger.onStart.
 */
using UnityEngine;
using TMPro;
using Photon.Pun;

public class StartGame : MonoBehaviour
{
    GameObject board;
    
    void Start()
    {
        board = GameObject.FindGameObjectWithTag("Board");
    }
    public void OnClick()
    {
        board.GetComponent<BoardManger>().onStart();
    }
}
