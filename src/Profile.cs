/*
 * Shows the player's profile and a friend list kept in PlayerPrefs under friendCount,
 * friendName<n> and friendIcon<n>. Start rebuilds the list, and one row per friend, from those
 * keys. AddFriend appends a friend, persists it and adds its row. Icon indices resolve through the
 * PlayerNameInput's iconSprites, so they follow that list's order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Photon.Pun;
using Photon.Chat;

public class Profile : MonoBehaviour
{
    [SerializeField] private PlayerNameInput playerNameInput = null;
    [SerializeField] private Animator friendPanelAnim = null;
    public TMP_Text playerNameText = null;
    public GameObject activeIcon = null;
    public List<Friend> friends = null;
    [SerializeField] private GameObject friendGrid = null;
    [SerializeField] private GameObject friendContainer = null;

    public void onClick()
    {
        friendPanelAnim.SetTrigger("OpenProfile");
    }
    private void Start()
    {
        // friendCount holds the last friend's index, not a count. The default -1 means no friends,
        // and 2 means three friends, read as c = 0, 1, 2.
        int count = PlayerPrefs.GetInt("friendCount", -1);
        friends = new List<Friend>();
        for (int c = 0; c <= count; c++)
        {
            Friend tempFriend = new Friend();
            tempFriend.pName = PlayerPrefs.GetString("friendName" + c, "friendName");
            friends.Add(tempFriend);
            // Missing keys give the name "friendName" and icon index 0.
            tempFriend.pIcon = playerNameInput.iconSprites[(PlayerPrefs.GetInt("friendIcon" + c, 0))];
        }
        foreach (Friend friend in friends)
        {
            GameObject g = Instantiate(friendGrid);
            g.transform.SetParent(friendContainer.transform);
            // In each row, child 1 holds the name text and child 0's first child holds the icon
            // image.
            g.transform.GetChild(1).GetComponent<TMP_Text>().text = friend.pName;
            g.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = friend.pIcon;
            g.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        }
    }
    public void AddFriend(string newFriendName, int icon)
    {
        Friend tempFriend = new Friend();
        // Bumping the stored index first gives the first friend index 0, which matches the layout
        // Start reads back.
        int count = PlayerPrefs.GetInt("friendCount", -1) + 1;
        PlayerPrefs.SetInt("friendCount", count);
        tempFriend.pName = newFriendName;
        tempFriend.pIcon = playerNameInput.iconSprites[icon];
        PlayerPrefs.SetString("friendName" + count, newFriendName);
        Debug.Log("friendName" + count + " " + newFriendName);
        PlayerPrefs.SetInt("friendIcon" + count, icon);
        friends.Add(tempFriend);
        GameObject g = Instantiate(friendGrid);
        g.transform.SetParent(friendContainer.transform);
        g.transform.GetChild(1).GetComponent<TMP_Text>().text = tempFriend.pName;
        g.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = tempFriend.pIcon;
        g.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
    }
    /// <summary>
    /// Exact, case-sensitive match on names; an empty list returns false.
    /// </summary>
    public bool AlreadyInFriendsList(string name)
    {
        for (int l = 0; l < friends.Count; l++)
        {
            if (friends[l].pName == name)
            {
                return true;
            }
        }
        return false;
    }

    public void SetPlayerName()
    {
        Debug.Log(PhotonNetwork.NickName);
        playerNameText.text = PhotonNetwork.NickName;
    }
    private void Update()
    {
    }
}
