// The host's part: turns typed commands into touches, key presses and UI clicks, one frame at a
// time, and shows what a screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Program's main loop takes one item from Run per frame, stepping the engine after each, and
    /// stops once QuitRequested is set.
    /// </summary>
    public static class Commands
    {
        public const string Help = "commands: tap X Y | swipe X1 Y1 X2 Y2 | key K | click NAME [N] | hold NAME SECONDS | "
            + "type NAME TEXT | choose NAME INDEX | wait SECONDS | screen | quit";

        /// <summary>
        /// Set only by the quit command; nothing clears it, and Program's loop checks it before
        /// each frame.
        /// </summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>
        /// Parses with the invariant culture, so "0.5" means a half whatever the machine's locale;
        /// text that is not a number throws out of the command's enumerator.
        /// </summary>
        static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>The Nth active object of that name; the name may end in a number that picks among several.</summary>
        static GameObject Find(string name)
        {
            IEnumerable<GameObject> Named(string n) => Host.SceneObjects().Where(g => g.activeInHierarchy && g.name == n);
            List<GameObject> found = Named(name).ToList();
            string[] parts = name.Split(' ');
            // An exact name wins; only when nothing matches and the last word is an integer is
            // that word taken as a zero-based index. For "Skin Panel 1" with no object of that
            // full name, the second active "Skin Panel" is returned, or null if there are fewer,
            // with nothing logged.
            if (found.Count == 0 && parts.Length > 1 && int.TryParse(parts[^1], out int index))
            {
                return Named(string.Join(" ", parts[..^1])).ElementAtOrDefault(index);
            }
            if (found.Count == 0) Debug.Log("No active object named " + name);
            return found.FirstOrDefault();
        }

        /// <summary>Runs a command; each item is a frame that the caller steps before going on.</summary>
        public static IEnumerable<bool> Run(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) yield break;
            // rest keeps everything after the command word with its inner spacing, so click can
            // take a name that contains spaces.
            string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
            GameObject go;
            switch (words[0])
            {
                case "tap":
                    // Each phase is set before its own yield, so the caller steps one frame with
                    // the touch in Began and the next with it in Ended.
                    Vector2 p = new Vector2(Number(words[1]), Number(words[2]));
                    Input.SetTouch(p, TouchPhase.Began);
                    yield return true;
                    Input.SetTouch(p, TouchPhase.Ended);
                    yield return true;
                    break;
                case "swipe":
                    Vector2 from = new Vector2(Number(words[1]), Number(words[2])), to = new Vector2(Number(words[3]), Number(words[4]));
                    Input.SetTouch(from, TouchPhase.Began);
                    yield return true;
                    // A single Moved sample at the midpoint: swipe 0 0 100 200 gives Began at (0,
                    // 0), Moved at (50, 100) and Ended at (100, 200) over three frames.
                    Input.SetTouch(Vector2.Lerp(from, to, 0.5f), TouchPhase.Moved);
                    yield return true;
                    Input.SetTouch(to, TouchPhase.Ended);
                    yield return true;
                    break;
                case "key":
                    // The key name is matched ignoring case, so "f" and "F" both give KeyCode.F;
                    // an unknown name throws.
                    Input.SetKeyDown(Enum.Parse<KeyCode>(words[1], true));
                    yield return true;
                    break;
                case "click":
                    go = Find(rest);
                    if (go == null) break;
                    // The object and each of its ancestors are asked, at a zero position with the
                    // main camera, whether the ray may land; one refusal stops the click before
                    // any handler runs, and no frame is yielded.
                    if (go.GetComponentsInParents<ICanvasRaycastFilter>().Any(f => !f.IsRaycastLocationValid(new Vector2(), Camera.main)))
                    {
                        Debug.Log("The click passes through " + go.name);
                        break;
                    }
                    Button b = go.GetComponent<Button>();
                    if (b != null && !b.interactable) Debug.Log(go.name + " is not interactable");
                    else b?.onClick.Invoke();
                    // A disabled button only logs; the pointer-click handler, if the object has
                    // one, is called whether or not a Button was there or was interactable.
                    go.GetComponent<IPointerClickHandler>()?.OnPointerClick(new PointerEventData());
                    yield return true;
                    break;
                case "hold":
                    // hold, type and choose take the name from the second word alone, so these
                    // names can't contain spaces.
                    go = Find(words[1]);
                    HoldButton hold = go?.GetComponent<HoldButton>();
                    if (hold == null) break;
                    // Program steps the host with the real elapsed time, capped at 0.1 s: hold
                    // MoveLeft 0.5 begun at Time.time 3.0 releases on the first frame where
                    // Time.time has reached 3.5; zero or negative seconds release in the same step
                    // as the press.
                    float until = Time.time + Number(words[2]);
                    hold.onPress.Invoke();
                    while (Time.time < until) yield return true;
                    hold.onRelease.Invoke();
                    break;
                case "type":
                    go = Find(words[1]);
                    if (go == null) break;
                    // The text is whatever follows the name in rest, so type NameInput Ann  Lee
                    // sets "Ann  Lee" with its inner spaces; with nothing after the name the box
                    // is cleared.
                    go.GetComponent<TMP_InputField>().text = words.Length > 2 ? rest.Substring(words[1].Length).Trim() : "";
                    yield return true;
                    break;
                case "choose":
                    go = Find(words[1]);
                    if (go == null) break;
                    go.GetComponent<TMP_Dropdown>().value = int.Parse(words[2]);
                    yield return true;
                    break;
                case "wait":
                    float end = Time.time + Number(words[1]);
                    while (Time.time < end) yield return true;
                    break;
                case "screen":
                    // screen and quit yield no frame, so their enumerator ends on its first
                    // MoveNext.
                    Debug.Log(Screen());
                    break;
                case "quit":
                    QuitRequested = true;
                    break;
                default:
                    Debug.Log("Unknown command. " + Help);
                    break;
            }
        }

        /// <summary>
        /// Walks from the object itself up through each parent to the root, yielding components
        /// nearest first; it is lazy, so click's Any stops at the first refusing filter.
        /// </summary>
        static IEnumerable<T> GetComponentsInParents<T>(this GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (T c in t.gameObject.GetComponents<T>()) yield return c;
            }
        }

        /// <summary>
        /// The Animator bool parameters that Screen reports; an Animator is listed only when at
        /// least one of them is true.
        /// </summary>
        static readonly string[] AnimatorParameters = { "ToOpen", "OpenProfile", "isSkin", "isColour", "newTurn" };

        /// <summary>What a player would see: the active texts, pictures and controls, then the board.</summary>
        public static string Screen()
        {
            StringBuilder sb = new StringBuilder("--- screen ---\n");
            foreach (GameObject go in Host.SceneObjects().Where(g => g.activeInHierarchy))
            {
                List<string> parts = new List<string>();
                foreach (Component c in go.GetComponents<Component>())
                {
                    // The first matching case wins, so each component adds one entry or null:
                    // empty texts, images without a sprite and components of any other type give
                    // null.
                    parts.Add(c switch
                    {
                        TMP_InputField f => "[text box: " + f.text + "]",
                        TMP_Dropdown d => "[list: " + string.Join(" | ", d.options.Select(o => o.text)) + "]",
                        TMP_Text t when t.text != "" => t.text,
                        Text t when t.text != "" => t.text,
                        Image i when i.sprite != null => "(picture " + i.sprite.name + ")",
                        Button b => b.interactable ? "[button]" : "[button, disabled]",
                        HoldButton _ => "[hold button]",
                        Animator a when AnimatorParameters.Any(a.GetBool) => "(" + string.Join(", ", AnimatorParameters.Where(a.GetBool)) + ")",
                        _ => null
                    });
                }
                // Objects whose components all gave null are left out; the rest get one line with
                // entries in component order.
                if (parts.Any(x => x != null)) sb.Append(go.name).Append(": ").Append(string.Join(" ", parts.Where(x => x != null))).Append('\n');
            }
            ARTapToPlace tapToPlace = UnityEngine.Object.FindObjectOfType<ARTapToPlace>();
            if (tapToPlace != null)
            {
                GameObject indicator = tapToPlace.placementIndicator;
                sb.Append(indicator.activeSelf ? $"Placement indicator at {indicator.transform.position}\n" : "Placement indicator hidden\n");
            }
            PlaceOnPlane placeOnPlane = UnityEngine.Object.FindObjectOfType<PlaceOnPlane>();
            if (placeOnPlane != null)
            {
                sb.Append(placeOnPlane.spawnedObject == null ? "Nothing placed yet\n" : $"Placed object at {placeOnPlane.spawnedObject.transform.position}\n");
            }
            BoardManger bm = UnityEngine.Object.FindObjectOfType<BoardManger>();
            if (bm != null && bm.Chessmans != null)
            {
                Transform board = bm.transform;
                sb.Append($"Board at {board.position}, turned {board.rotation.yaw:F0} degrees, scale {board.localScale.x:F2}; "
                    + (bm.started ? (bm.isWhiteTurn ? "White" : "Black") + " to move" : "not started") + "\n");
                // Rows run from 7 down to 0, so row 0 prints last, at the bottom, just above the
                // column numbers.
                for (int y = 7; y >= 0; y--)
                {
                    sb.Append(y).Append(" |");
                    for (int x = 0; x < 8; x++)
                    {
                        Chessman c = bm.Chessmans[x, y];
                        // A piece prints as the first letter of its type name, except the knight
                        // type, which prints N because King already uses K; black pieces are
                        // lowered, so a black queen prints q.
                        char piece = c == null ? '.' : c is knight ? 'N' : c.GetType().Name[0];
                        GameObject plane = GameObject.Find("CP(" + x + "," + y + ")");
                        // A tile counts as lit when its CP(x,y) plane has any active child;
                        // BoardHighLights parents highlights under these planes and hides them by
                        // deactivating, so * marks a highlight now shown.
                        bool lit = plane != null && Enumerable.Range(0, plane.transform.childCount).Any(i => plane.transform.GetChild(i).gameObject.activeSelf);
                        sb.Append(' ').Append(c != null && !c.isWhite ? char.ToLower(piece) : piece).Append(lit ? '*' : ' ');
                    }
                    sb.Append('\n');
                }
                // Each cell is three characters (a space, the piece and the mark), so these digits
                // sit under each row's pieces.
                sb.Append("    0  1  2  3  4  5  6  7   (* = highlighted)\n");
            }
            return sb.ToString();
        }
    }
}
