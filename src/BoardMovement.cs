/*
 * Moves, rotates or scales the board each frame while a UI button is held, and starts a game once
 * the board is placed. ButtonType stores which action to run and TogglePressed turns it on and
 * off, so both must be set before Update does anything. The board and its BoardManger are looked
 * up whenever this component is enabled.
 */
using UnityEngine;

public class BoardMovement : MonoBehaviour
{
    private GameObject board;
    private BoardManger bm;
    public string s;
    private bool isPressed;

    [SerializeField] private Matchmaking matchmaking;
    [SerializeField] private SkinSlider ss;

    public void TogglePressed(bool value)
    {
        isPressed = value;   
    }
    public void OnEnable()
    {
        // Needs an object tagged Board that carries a BoardManger, since Update and onClick both
        // use board and bm.
        board = GameObject.FindGameObjectWithTag("Board");
        bm = board.GetComponent<BoardManger>(); 
    }

    public void ButtonType(string st)
    {
       s = st;
    }

    public void Update()
    {
        if (isPressed)
        {
            // A string that matches no case leaves the board untouched.
            switch (s) // switch cases that changes player board position automatically (simple method).
                       // UI buttons move, rotate or scale the board while they are held
            {
                case "left":
                    // Moves and turns are scaled by Time.deltaTime, so they run per second: 0.1
                    // units or 20 degrees each second.
                    board.transform.localPosition += Vector3.left * (0.1f) * Time.deltaTime;
                    break;
                case "right":
                    board.transform.localPosition += Vector3.right * (0.1f) * Time.deltaTime;
                    break;
                case "forward":
                    board.transform.localPosition += Vector3.forward * 0.1f * Time.deltaTime;
                    break;
                case "back":
                    board.transform.localPosition += Vector3.back * 0.1f * Time.deltaTime;
                    break;
                case "rright":
                    board.transform.Rotate(Vector3.up * 20f * Time.deltaTime);
                    break;
                case "rleft":
                    board.transform.Rotate(Vector3.down * 20f * Time.deltaTime);
                    break;
                case "sup":
                    // Scaling is per frame, not per second: at 60 frames 1.01 compounds to about
                    // 1.82 times in one second. TileSize follows by the same factor so later tile
                    // positions match the board.
                    board.transform.localScale = (board.transform.localScale * 1.01f);
                    bm.TileSize = bm.TileSize * 1.01f;
                    break;
                case "sdown":
                    board.transform.localScale = (board.transform.localScale * 0.99f);
                    bm.TileSize = bm.TileSize * 0.99f;
                    break;
            }
        }

    }

    public void onClick() // join game button
    {
        // Online play only flags the matchmaker as ready and placed; offline play starts the game
        // here.
        if (ss.online == true)
        {
            Debug.Log("Placedboard");
            matchmaking.ready = true;
            matchmaking.placed = true;
            matchmaking.isReady();
        }
        else
        {
            bm.onStart();
        }
    }
}
