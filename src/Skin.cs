/*
 * Serializable data grouping a skin's name, chessman prefabs and board prefab.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Skin
{
    public string skinName;
    public List<GameObject> chessmanPrefabs;
    public GameObject chessBoard;

}
