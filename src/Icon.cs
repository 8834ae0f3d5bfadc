using UnityEngine;

[System.Serializable]
public class Icon : MonoBehaviour
{
    public Sprite iconPic;
    public bool selected;
    PlayerNameInput pni;
    
    /// <summary>
    /// Needs a scene object named "Start Menu" with a PlayerNameInput, or this lookup throws.
    /// </summary>
    void Start()
    {
        pni = GameObject.Find("Start Menu").GetComponent<PlayerNameInput>(); // simple, get gameobject called start menu
                                                                             // find the component within that object //PlayerNameInput object
    }


    public void OnClick()
    {
        pni.IconSelection(this.gameObject);// THIS IS CALLED ON THE INSPECTOR INSIDE UNITY, visual scripting dropdown menu kinda
    }
}
