/*
 * Lets the player pick a name and an icon, and stores both in PlayerPrefs and Photon's NickName.
 * Two seconds after Start, SetUpInputField builds one button per sprite in iconSprites, in list
 * order, so a button's index in icons equals its sprite's index. On first run it shows the entry
 * panel; otherwise it restores the saved name and icon. IconSelection, SaveIcon and the name
 * methods then push the player's choices to the Profile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Photon.Pun;
using System;
using UnityEngine.UI;
using Photon.Chat;
public class PlayerNameInput : MonoBehaviour
{
    [SerializeField] private TMP_InputField nameInput = null;
    [SerializeField] public List<Sprite> iconSprites = null;
    [SerializeField] private GameObject iconGrid = null;
    [SerializeField] private GameObject iconHolder = null;
    public List<GameObject> icons = new List<GameObject>();
    [SerializeField] private Profile profile = null;
    [SerializeField] private GameObject nameInputPanel = null;
    [SerializeField] private Button saveName = null;
    public int iconIndex = 0;
    private const string PlayerPrefsNameKey = "PlayerName";
    /// <summary>
    /// This is the default value, not the key. The index is stored under the literal
    /// "PlayerPrefsIconKey", so with nothing saved it reads 0.
    /// </summary>
    private const int PlayerPrefsIconKey = 0;

    private void Start()
    {
        StartCoroutine(WaitForSeconds(2));
        iconIndex = PlayerPrefs.GetInt("PlayerPrefsIconKey", PlayerPrefsIconKey);
    }
    public IEnumerator WaitForSeconds(int n)
    {
        yield return new WaitForSeconds(n);
        SetUpInputField();
    }
    private void SetUpInputField()
    {
        if (!PlayerPrefs.HasKey(PlayerPrefsNameKey))
        {
            nameInputPanel.SetActive(true);
            foreach (Sprite s in iconSprites)
            {
                GameObject newButton = Instantiate(iconGrid);
                newButton.transform.parent = iconHolder.transform;
                newButton.GetComponent<Image>().sprite = s;
                newButton.GetComponent<Icon>().selected = false;
                // Reparenting through transform.parent keeps the world scale, which can alter
                // localScale, so it is reset to 1 here.
                newButton.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                icons.Add(newButton);
            }
        }
        else
        {
            string defaultName = PlayerPrefs.GetString(PlayerPrefsNameKey);
            nameInput.text = defaultName;
            Debug.Log(defaultName);
            PhotonNetwork.NickName = defaultName;

            SetPlayerName();

            foreach (Sprite s in iconSprites)
            {
                GameObject newButton = Instantiate(iconGrid);
                newButton.transform.parent = iconHolder.transform;
                newButton.GetComponent<Image>().sprite = s;
                newButton.GetComponent<Icon>().selected = false;
                newButton.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                icons.Add(newButton);
            }

            // The buttons must already be built above, because the saved index is looked up in
            // icons; with nothing stored it is 0.
            int iconKey = PlayerPrefs.GetInt("PlayerPrefsIconKey");
            GameObject GO = icons[iconKey];
            // Child 0 of each button is switched on to mark it as selected.
            GO.transform.GetChild(0).gameObject.SetActive(true);
            GO.GetComponent<Icon>().selected = true;            
            SaveIcon();
        }
    }
    /// <summary>
    /// Clears every button's highlight and flag, then marks only go, which leaves a single
    /// selection.
    /// </summary>
    public void IconSelection(GameObject go)
    {
        foreach(GameObject g in icons)
        {
            g.transform.GetChild(0).gameObject.SetActive(false);
            if (g.GetComponent<Icon>().selected)
            {
                g.GetComponent<Icon>().selected = false;
            }
        }
        go.GetComponent<Icon>().selected = true;
        go.transform.GetChild(0).gameObject.SetActive(true);
    }
    /// <summary>
    /// With no button selected nothing changes; if several were selected, the last in list order
    /// sets the sprite and the stored index.
    /// </summary>
    public void SaveIcon()
    {
        foreach (GameObject g in icons)
        {
            if (g.GetComponent<Icon>().selected)
            {
                profile.activeIcon.GetComponent<Image>().sprite = g.GetComponent<Image>().sprite;
                iconIndex = icons.IndexOf(g); 
                PlayerPrefs.SetInt("PlayerPrefsIconKey", iconIndex);
            }
        }
    }
    public void SetPlayerName()
    {
        string playerName = nameInput.text;
        profile.playerNameText.text = playerName;
        saveName.interactable = !string.IsNullOrEmpty(playerName);
    }
    public void SavePlayerName()
    {
        string playerName = nameInput.text;
        PhotonNetwork.NickName = playerName;

        // Once this key exists, later runs of SetUpInputField restore the name instead of showing
        // the panel.
        PlayerPrefs.SetString(PlayerPrefsNameKey, playerName);
    }
    public Sprite GetIcon(int i)
    {
        return iconSprites[i];
    }
}
