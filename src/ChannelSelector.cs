/*
 * Shows a channel name on a child Text and, when clicked, asks the scene's ChatGui to display that
 * channel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChannelSelector : MonoBehaviour, IPointerClickHandler
{
    public string Channel;

    public void SetChannel(string channel)
    {
        this.Channel = channel;

        Text t = this.GetComponentInChildren<Text>();
        t.text = this.Channel;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        ChatGui chatGui = GameObject.FindObjectOfType<ChatGui>();
        chatGui.ShowChannel(this.Channel);
    }
}
