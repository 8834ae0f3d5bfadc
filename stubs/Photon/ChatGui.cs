// Stand-in for the Photon Chat demo's ChatGui: only ShowChannel, which ChannelSelector calls. It
// shows the channel by name, as there is no chat service here.
using UnityEngine;
using UnityEngine.UI;

public class ChatGui : MonoBehaviour
{
    public Text CurrentChannelText;
    public string selectedChannelName;

    public void ShowChannel(string channelName)
    {
        selectedChannelName = channelName;
        if (CurrentChannelText != null) CurrentChannelText.text = channelName;
        Debug.Log("Showing channel " + channelName);
    }
}
