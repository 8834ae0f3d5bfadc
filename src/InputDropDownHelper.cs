/*
 * Fills a dropdown with friend names taken from a profile, filtered by the input field's text, and
 * copies a picked option back into that field. SetFriendsList caches the names and
 * UpdateDropdownList rebuilds the options from that cache.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InputDropDownHelper : MonoBehaviour
{
    List<string> friendsList = new List<string>();

    [SerializeField] private Profile profile;
    [SerializeField] private TMP_InputField inputField;
    [SerializeField] private TMP_Dropdown dropDown;

    void Start()
    {
        SetFriendsList(profile.friends);
    }

    public void SetTextFromDropDown()
    {
        inputField.text = dropDown.captionText.text;
    }

    public void SetFriendsList(List<Friend> friends)
    {
        friendsList.Clear();
        for(int i = 0; i < friends.Count; i++)
        {
            friendsList.Add(friends[i].pName);
        }
        UpdateDropdownList();
    }

    public void UpdateDropdownList()
    {
        dropDown.ClearOptions();

        // An empty field shows every name.
        if (inputField.text != "")
        {
            List<string> tempList = new List<string>();
            for (int i = 0; i < friendsList.Count; i++)
            {
                // Matching is a case-insensitive substring test, so typing "an" keeps any name
                // containing "AN".
                if (friendsList[i].ToUpper().Contains(inputField.text.ToUpper()))
                {
                    tempList.Add(friendsList[i]);
                }
            }
            dropDown.AddOptions(tempList);

        }
        else
        {
            dropDown.AddOptions(friendsList);
        }
    }
}
