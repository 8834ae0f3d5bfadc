using UnityEngine;

/// <summary>
/// Serializable so friend lists can be edited as data.
/// </summary>
[System.Serializable]
public class Friend
{
    public string pName;
    public Sprite pIcon; // takes an entire sprite (picture) instead of just the file location as a string type
}
