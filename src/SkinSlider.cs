/*
 * Runs a horizontal carousel of skin panels. Once layout has run, each panel sits one buffer to
 * the right of the previous one, where buffer is textForBuffer's width. A horizontal swipe or a
 * Slide call moves skinSelected between 0 and 2 and eases every panel so the selected one lands at
 * offset 0. SelectSkin then reads the selected panel's title into activeSkin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Photon.Pun;

public class SkinSlider : MonoBehaviour
{
    public RectTransform textForBuffer;
    float buffer;
    int skinSelected;
    public List<GameObject> panels = null;
    public string activeSkin;
    public Button leftButton;
    public Button rightButton;
    public Animator fadeAnim;
    Vector3 fp;
    Vector3 lp;
    float dragDistance;
    public bool online;
    
    void Start()
    {
        skinSelected = 0;
        //line up the panels 1 after the other by panel width
        StartCoroutine("SetGridWidth");
        // Integer arithmetic truncates here: a 1081-pixel-high screen gives 162, not 162.15,
        // before conversion to float.
        dragDistance = (Screen.height * 15) / 100; //dragDistance is 15% height of the screen
        fadeAnim.SetTrigger("fade");
    }
    public void isOnline(bool b)
    {
        online = b;
    }
    public IEnumerator SetGridWidth()
    {
        // Waiting for the end of the frame lets layout compute textForBuffer's size before it is
        // read.
        yield return new WaitForEndOfFrame();
        buffer = textForBuffer.sizeDelta.x;
        Debug.Log(buffer);
        // Panel 0 keeps its place, and panel i shifts by i widths; for example, panel 2 moves to 2
        // × buffer.
        for (int i = 1; i < panels.Count; i++)
        {
            panels[i].GetComponent<RectTransform>().offsetMin = new Vector2(i * buffer, 0);
            panels[i].GetComponent<RectTransform>().offsetMax = new Vector2(i * buffer, 0);
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Only single-finger input counts; with any other touch count nothing is tracked that
        // frame.
        if (Input.touchCount == 1)
        {
            Touch t = Input.GetTouch(0);
            if (t.phase == TouchPhase.Began)
            {
                fp = t.position;
                lp = t.position;
            }
            else if (t.phase == TouchPhase.Moved)
            {
                lp = t.position;
            }
            else if (t.phase == TouchPhase.Ended)
            {
                lp = t.position;
                // A swipe needs more than dragDistance of travel on either axis. It only counts
                // when horizontal travel exceeds vertical, so vertical swipes do nothing here.
                if (Mathf.Abs(lp.x - fp.x) > dragDistance || Mathf.Abs(lp.y - fp.y) > dragDistance)
                {
                    if (Mathf.Abs(lp.x - fp.x) > Mathf.Abs(lp.y - fp.y))
                    {
                        if (lp.x > fp.x)
                        {
                            Debug.Log("Right Swipe");
                            // A rightward swipe goes back to the previous panel, and a leftward
                            // one goes forward.
                            Slide(false);
                        }
                        else
                        {
                            Debug.Log("Left Swipe");
                            Slide(true);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// true advances skinSelected by one and false moves it back, within 0 to 2; at either end the
    /// call does nothing. Each target is (index − skinSelected) × buffer: with buffer 500 and
    /// skinSelected 1, panels 0, 1 and 2 go to −500, 0 and 500.
    /// </summary>
    public void Slide(bool up)
    {
        if (up)
        {
            switch (skinSelected)
            {
                case 0:
                    skinSelected = 1;
                    foreach (GameObject p in panels)
                    {
                        // Each panel slides from where it stands to its place for the selected
                        // skin, so a swipe during an animation still ends one width apart.
                        StartCoroutine(LerpPanel(p.GetComponent<RectTransform>(), p.GetComponent<RectTransform>().offsetMin, new Vector2((panels.IndexOf(p) - skinSelected) * buffer, 0)));
                    }
                    break;
                case 1:
                    skinSelected = 2;
                    foreach (GameObject p in panels)
                    {
                        StartCoroutine(LerpPanel(p.GetComponent<RectTransform>(), p.GetComponent<RectTransform>().offsetMin, new Vector2((panels.IndexOf(p) - skinSelected) * buffer, 0)));
                    }
                    break;

            }
        }
        else
        {
            switch (skinSelected)
            {
                case 1:
                    skinSelected = 0;
                    foreach (GameObject p in panels)
                    {
                        StartCoroutine(LerpPanel(p.GetComponent<RectTransform>(), p.GetComponent<RectTransform>().offsetMin, new Vector2((panels.IndexOf(p) - skinSelected) * buffer, 0)));
                    }
                    break;
                case 2:
                    skinSelected = 1;
                    foreach (GameObject p in panels)
                    {
                        StartCoroutine(LerpPanel(p.GetComponent<RectTransform>(), p.GetComponent<RectTransform>().offsetMin, new Vector2((panels.IndexOf(p) - skinSelected) * buffer, 0)));
                    }
                    break;

            }
        }
    }
    IEnumerator LerpPanel(RectTransform rt , Vector2 minStart , Vector2 minEnd)
    {
        float timeToMove = 1f;
        var currentTime = 0f;
        // Runs for about one second with cubic ease-in-out: value 0.25 gives 0.0625 and 0.75 gives
        // 0.9375. The last step can push value past 1, but Vector2.Lerp clamps, so the panel ends
        // exactly on minEnd.
        while (currentTime <= timeToMove)
        {
            currentTime += Time.deltaTime;
            var value = currentTime / timeToMove;
            var ease = value < 0.5 ? 4 * value * value * value : (value - 1) * (2 * value - 2) * (2 * value - 2) + 1;
            var v = Vector2.Lerp(minStart, minEnd, ease);
            // Setting both offsets to the same vector moves the rect without changing its size.
            rt.offsetMin = v;
            rt.offsetMax = v;
            yield return null;
        }
        yield return null;
    }
    public void SelectSkin()
    {
        // Reads the text of child 1 of the selected panel; any other skinSelected value leaves
        // activeSkin unchanged.
        switch(skinSelected)
        {
            case 0:
                activeSkin = panels[0].transform.GetChild(1).GetComponent<TextMeshProUGUI>().text;
                break;
            case 1:
                activeSkin = panels[1].transform.GetChild(1).GetComponent<TextMeshProUGUI>().text;
                break;
            case 2:
                activeSkin = panels[2].transform.GetChild(1).GetComponent<TextMeshProUGUI>().text;
                break;
        }
        Debug.Log(activeSkin);
    }
}
