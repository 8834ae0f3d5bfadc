/*
 * Toggles the animator's ToOpen flag on each click, alternating open and closed, starting closed.
 */
using UnityEngine;

public class PlayButton : MonoBehaviour
{
    [SerializeField]
    Animator anim;
    bool open;

    public void OnButtonClick()
    {
        if (!open)
        {
            anim.SetBool("ToOpen", true);
        }
        else
        {
            anim.SetBool("ToOpen", false);
        }
        open = !open;
    }
}
