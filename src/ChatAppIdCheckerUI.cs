using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

#pragma warning disable 1591

/// <summary>
/// Simple script that checks if AppId are configured in the PhotonServerSettings file. Attach to the Canvas.
/// </summary>
[ExecuteInEditMode]
public class ChatAppIdCheckerUI : MonoBehaviour
{
    public Text Description;
    
    /// <summary>
    /// This also runs in edit mode, so the warning shows in the editor before play.
    /// </summary>
    public void Update()
    {
        if (string.IsNullOrEmpty(PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat))
        {
            if (this.Description != null)
            {
                this.Description.text = "<Color=Red>WARNING:</Color>\nPlease setup a Chat AppId in the PhotonServerSettings file.";
            }
        }
        else
        {
            // Clears the text once a Chat AppId is set, so an earlier warning never lingers.
            if (this.Description != null)
            {
                this.Description.text = string.Empty;
            }
        }
    }
}

#pragma warning restore 1591
