using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;

/// <summary>
/// Owns the 8x8 board state, turn order, legal-move filtering and piece spawning. Board coordinates
/// map x to world x and y to world z, so a move target is stored as Vector3(x, 0, y).
/// </summary>
public class BoardManger : MonoBehaviour
{
    public static BoardManger Instance { get; set; } // singleton access for the chessmen and the UI

    private List<Move> possibleMoves = new List<Move>(); // holds the moves returned by chessmen scripts
    private List<Vector3> allowedMoves = new List<Vector3>(); //combines all the moves in possibleMoves, this is basically what moves are allowed to be taken
    private List<Vector3> allEnemyMoves = new List<Vector3>(); //The idea here we can calculate all moves by calculate what the enemy pieces could possibly do
    private List<Vector3> checking = new List<Vector3>(); // list of moves the kings will be checked by the predicted enemy moves, prevent the player from taking these
    private List<Vector3> willBeChecking = new List<Vector3>(); 

    public Chessman[,] Chessmans { set; get; } // 8x8 board holding the Chessman scripts
    public Chessman selectedChessman; // The script of the piece that is currently selected

    public float TileSize; // Size of individual tile on the chessboard, this is used to position things correctly
    private float TileOffSet; // Offset to the center of a tile
    private int selectionX = -1; //-1 means no selection, updating selection updates x/y of the tile the player is touching
    private int selectionY = -1;

    public List<Skin> skins; // Holds a list of Skins, these scriptable objects hold skin data
    public string activeSkinName; // Name of the skin to use
    public Skin activeSkin; //Holds the current skin, activeSkinName will be compared to skinName in list of skins and set to activeSkin if true

    private List<GameObject> activeChessman = new List<GameObject>(); // The pieces available to play on the board

    private Vector3 piece_size; // THe custom size of the pieces taking tileSize into account, tileSize 2.5 = 0.25
    private Quaternion w_orientation = Quaternion.Euler(0, 0, 0); // White orientation (Black is behind white)
    private Quaternion b_orientation = Quaternion.Euler(0, 180, 0); // Black orientation (180 degree rotation)

    public GameObject chessPlane; // A single plane
    public GameObject currentPlane; // The plane a piece is moved to
    private List<GameObject> chessPlanes = new List<GameObject>(); // To store all planes
    private float myX;// storing positions because position of the board sometimes goes to shit and z axis is a number like 1.67E-10 and x and y are 0
    private float myZ;
    private float myY;

    public int toggle;
    public bool isWhiteTurn = true;
    public bool kChecked = false; // is the king of the current side checked
    public bool isSinglePlayer = true; // Can the local player play from both sides?
    private Vector3 chessStart; // Board start

    public bool started; // has the game started?
    public bool isPlayerWhite; // Local player, true = white, false = black
    private GameObject checkPanel; // UI Panel when checked happens
    private GameObject turnPanel; // UI Panel showing player and opponent turn in online multiplayer
    private int currentChesmanId = 0; // incremented for every spawned chessman, the id identifies pieces in online moves
    private Matchmaking mm; // Own C# Script, players can play online

    private void Start()
    {
        checkPanel = GameObject.Find("Check Panel");
        turnPanel = GameObject.Find("Turn Panel");
        mm = FindObjectOfType<Matchmaking>(); 

        Debug.Log("Board init");

        myX = Mathf.Round(this.transform.position.x * 10f) * 0.1f; // round the position to one decimal
        myZ = Mathf.Round(this.transform.position.z * 10f) * 0.1f; // numbers like 1.67E-10 become 0
        myY = Mathf.Round(this.transform.position.y * 10f) * 0.1f;
        this.transform.position = new Vector3(myX, myY, myZ);

        piece_size = new Vector3(TileSize / 10, TileSize / 10, TileSize / 10); //Couldn't set default sizes less than 1.0 in inspector, so instead multiplying by 10 but want a realistic size

        toggle = 0; // this is just for testing
        Instance = this;

        foreach (Skin skin in skins) // Set the skin from the selected skin, this is NOT playerPrefs but acts on the same premise
        {
            if (skin.skinName == activeSkinName)
            {
                activeSkin = skin;
            }
        }

        chessStart = new Vector3(TileSize * 4, 0, TileSize * 4);
        started = false;
        isSinglePlayer = true;
        currentChesmanId = 0;

            SpawnAllChessmans();
            SpawnChessPlanes();
            SpawnChessBoard();

    }
    public void onStart()
    {
        BoardHighLights.Instance.Init();
        started = true;

        turnPanel.transform.GetChild(0).GetComponent<TMP_Text>().text = "White turn";
        turnPanel.GetComponent<Animator>().SetTrigger("newTurn"); // Inspector stuff that simply highlights turnpanel and goes back to normal
    }
    private void Update()
    {
        if (Input.GetMouseButtonDown(0) && started) // If game has started and you tap then
        {
            UpdateSelection();
            if (selectionX >= 0 && selectionY >= 0) // If selection is valid, meaning something has been touched
            {
                SelectChessman(selectionX, selectionY, 0);
            }
        }

        if (Input.GetKeyDown(KeyCode.Q)) // Test key for spawning chessplanes and chessmen again
        {
            SpawnChessPlanes();
            SpawnAllChessmans();

        }
        if (Input.GetKeyDown(KeyCode.W)) // If testkey w is pressed, start the game
        {
            onStart(); // Testing
        }
    }
    private void EmptyList(ref List<Vector3> l) // I didn't know how to make a statement returning something that was empty so made a method out of it
    {
        l = new List<Vector3>();
    }

    /// <summary>
    /// Fills checking, willBeChecking and allEnemyMoves from the pieces not of side b. kChecked is
    /// reset first, so it only reflects the latest call; checkAllowedMoves must run after this one.
    /// </summary>
    private void isChecked(bool b, Chessman chessman, List<Chessman> cms) // builds the lists used for king safety: checking, willBeChecking and allEnemyMoves
    {
        kChecked = false;

        EmptyList(ref checking); // Empty out the lists
        EmptyList(ref willBeChecking);
        EmptyList(ref allEnemyMoves);

        List<Vector3> tmp = new List<Vector3>();

        foreach (GameObject go in activeChessman) // go through all pieces on the board
        {
            if (go.GetComponent<Chessman>().isWhite != b) // only the enemy pieces of side "b"
            {
                int x = go.GetComponent<Chessman>().CurrentX; //position of the enemy chessman on the board
                int y = go.GetComponent<Chessman>().CurrentY;
                possibleMoves = Chessmans[x, y].PossibleMove(chessman, cms); // go through the list of possiblemoves from each chessman class

                foreach (Move m in possibleMoves)
                {
                    if (m.isChecking)  // if the king is checked
                    {
                        foreach (Vector3 v in m.moves)
                        {
                            if (!checking.Contains(v))
                            {
                                checking.Add(v); // add the positions of the checking line
                            }
                        }
                        // The checking piece's own square is added only when a non-king is being
                        // tested, since capturing it ends the check; the king instead has that
                        // square kept off its list.
                        if (chessman.GetType() != typeof(King)) // if chessman selected isn't a king
                        {
                            Vector3 v = new Vector3(x, 0, y); // position of the checking piece
                            checking.Add(v); // so it can be taken to end the check
                        }

                        kChecked = true; // and kChecked is of course true since it was checked 
                    }
                    if (m.willBeChecking) // if the move will check the king, so next move
                    {
                        foreach (Vector3 v in m.moves) // check each move and...
                        {
                            if (!willBeChecking.Contains(v)) 
                            {
                                willBeChecking.Add(v); // if it's not already a move, then add it to the predicted list
                            }
                        }
                    }

                    foreach (Vector3 v in m.moves)
                    {
                        // Pawn moves never go into allEnemyMoves, so a king is not kept off
                        // squares that only a pawn's move list contains.
                        if (go.GetComponent<Chessman>().GetType() != typeof(Pawn))
                        {
                            if (!allEnemyMoves.Contains(v))
                            {
                                allEnemyMoves.Add(v);
                            }
                            Vector3 v2 = new Vector3(x, 0, y);
                            tmp.Add(v2);
                        }
                    }
                }
            }
        }
        // Every enemy square that produced a move is stripped from allEnemyMoves afterwards. A
        // square an enemy stands on is therefore never treated as attacked, even when another
        // enemy could reach it.
        foreach (Vector3 v in tmp) // remove the positions of the enemy pieces themselves from allEnemyMoves
        {
            if (allEnemyMoves.Contains(v))
            {
                allEnemyMoves.Remove(v);
            }

        }
    }
    /// <summary>
    /// Appends to allowedMoves without clearing it, so callers empty the list first when they want
    /// a fresh result. k selects the king rules: drop squares enemies reach, and while in check
    /// drop squares on the checking line.
    /// </summary>
    private void checkAllowedMoves(int x, int y, bool k)
    {

        possibleMoves = Chessmans[x, y].PossibleMove(null, null); // get the moves of the chessman at x, y
        foreach (Move m in possibleMoves)
        {
            foreach (Vector3 v in m.moves)
            {
                allowedMoves.Add(v); // Add each move to the allowedMoves list

            }
        }

        if (k) // if you're a King
        {
            int i = 0;
            // The index only advances when nothing was removed, because Remove shifts the later
            // items down one slot.
            while (i < allowedMoves.Count)
            {

                Vector3 v = allowedMoves[i];
                if (allEnemyMoves.Contains(v) || willBeChecking.Contains(v)) // if an enemy can reach the square or the king will be checked there
                {
                    allowedMoves.Remove(v); // remove the move
                }
                else i++; // otherwise just move on
            }
        }

        if (kChecked) // the king is checked, only moves that deal with the check stay
        {
            int i = 0;
            if (!k) // if you didn't select the king
            {
                Debug.Log("k is not select");
                while (i < allowedMoves.Count)
                {
                    Vector3 v = allowedMoves[i]; // run through each vector in list of allowedMoves and if it's inside the checking list then all good

                    if (!checking.Contains(v))
                    {
                        allowedMoves.Remove(v); // otherwise remove it
                    }
                    else
                    {
                        i++;
                    }
                }
            }
            else // if you selected the king
            {
                Debug.Log("k is selected");
                Debug.Log(allowedMoves.Count);
                // This piece of code simply just removes the allowed moves if it detects that the player king will be checked beyond this point
                while (i < allowedMoves.Count)
                {
                    Vector3 v = allowedMoves[i];
                    Debug.Log("allowedMoves place: " + i + " - contains: " + v);
                    if (checking.Contains(v))
                    {
                        Debug.Log("checking contains: " + v + " - Removing");
                        allowedMoves.Remove(v);
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }

    }
    /// <summary>
    /// Runs at turn start and when the king is tapped. It gathers the up to eight neighbours of the
    /// king at x, y, then looks for any own piece with a legal move. If none has one and the king
    /// is checked, the game ends as checkmate.
    /// </summary>
    private void kingStartTurnCheck(int x, int y, bool isSelectedChessmanKing)
    {
        int i, j;
        List<Chessman> tmp = new List<Chessman>();
        i = x - 1;
        j = y + 1;
        // The row above is skipped on the top edge, so j never leaves 0..7; i is bounds-checked
        // for each of the three columns.
        if (y != 7)
        {
            for (int k = 0; k < 3; k++) // This is brute force beyond belief and honestly cringe
            {
                if (i >= 0 && i < 8)
                {
                    if (Chessmans[i, j] != null)
                    {
                        tmp.Add(Chessmans[i, j]);
                        Debug.Log(Chessmans[i, j].GetType());
                    }
                }
                i++;
            }
        }
        i = x - 1;
        j = y - 1;
        if (y != 0)
        {
            for (int k = 0; k < 3; k++)
            {
                if (i >= 0 && i < 8)
                {
                    if (Chessmans[i, j] != null)
                    {
                        tmp.Add(Chessmans[i, j]);
                    }
                }
                i++;
            }
        }

        if (x != 0)
        {
            if (Chessmans[x - 1, y] != null)
            {
                tmp.Add(Chessmans[x - 1, y]);
            }
        }
        if (x != 7)
        {
            if (Chessmans[x + 1, y] != null)
            {
                tmp.Add(Chessmans[x + 1, y]);
            }
        }

        isChecked(isWhiteTurn, Chessmans[x, y], tmp);
        Debug.Log("Checked: " + kChecked.ToString());

        checkAllowedMoves(x, y, true);

        foreach (GameObject go in activeChessman)
        {
            // The king's own moves were checked above with the king rules, so it is not tested again.
            if (go.GetComponent<Chessman>().isWhite == isWhiteTurn && go.GetComponent<Chessman>().GetType() != typeof(King))
            {
                int a = go.GetComponent<Chessman>().CurrentX;
                int b = go.GetComponent<Chessman>().CurrentY;
                // Each own piece rebuilds the enemy lists with itself as the selected chessman,
                // because isChecked only adds the checker's square for non-kings.
                isChecked(isWhiteTurn, Chessmans[a, b], null);
                checkAllowedMoves(a, b, false);
                // One own piece with a legal move is enough to rule out checkmate, so the search
                // stops early. When the king was tapped, its own moves are rebuilt, with the enemy
                // lists built again for the king, so the highlights show the king rather than the
                // last piece tested.
                if (allowedMoves.Count >= 1)
                {
                    Debug.Log("allowedMoves" + allowedMoves.Count);

                    if (isSelectedChessmanKing == true)
                    {
                        EmptyList(ref allowedMoves);
                        isChecked(isWhiteTurn, Chessmans[x, y], tmp);
                        checkAllowedMoves(x, y, isSelectedChessmanKing);
                    }
                    return;
                }
            }
        }


        // allowedMoves now holds the leftovers from the final piece tested; an empty list together
        // with an active check counts as checkmate.
        if (allowedMoves.Count == 0 && kChecked == true)
        {
            Debug.Log("GAME OVER, white won: " + (isWhiteTurn == false).ToString());

            EndGame();
        }
    }

    /// <summary>
    /// Ids come from the spawn counter, so both clients must spawn pieces in the same order for ids
    /// to match. trueMove 1 bypasses the turn and side test.
    /// </summary>
    public void FindChessPiece(int i) // selects the chessman with the given id, used for moves received online
    {
        Chessman[] cm = FindObjectsOfType<Chessman>(); // get all chessman object from the scene
        foreach (Chessman c in cm) // create a Chessman called C and iterate through each item in cm
        {
            if (c.id == i) // if they have the same id
            {
                SelectChessman(c.CurrentX, c.CurrentY, 1); // select the selected local piece with that position
                Debug.Log(selectedChessman + " id: " + c.id);
            }
        }
    }

    /// <summary>
    /// A first call selects a piece and fills allowedMoves. A second call on an empty or enemy tile
    /// moves the selected piece there if the tile is in allowedMoves. Only a local move (trueMove
    /// 0) is sent on through Matchmaking.
    /// </summary>
    public void SelectChessman(int x, int y, int trueMove) // trueMove: 0 = local tap, moves get sent online; 1 = forced selection of a piece
    {
        bool isYourMove = false;
        // select a piece of the side whose turn it is
        if (trueMove == 1 || !isSinglePlayer && Chessmans[x, y] && Chessmans[x, y].isWhite == isWhiteTurn && isWhiteTurn == isPlayerWhite || isSinglePlayer && Chessmans[x, y] && Chessmans[x, y].isWhite == isWhiteTurn)
        {
            EmptyList(ref allowedMoves); // empty list of allowedMoves every new turn
            // Set to 2 so this call is never treated as a local move that gets sent online.
            trueMove = 2;
            Debug.Log("NewPieceMove*************************************************************");
            selectedChessman = Chessmans[x, y];
            if (selectedChessman.GetType() == typeof(King))
            {
                kingStartTurnCheck(x, y, true);
            }
            if (selectedChessman.GetType() != typeof(King))
            {
                isChecked(isWhiteTurn, Chessmans[x, y], null);
                checkAllowedMoves(x, y, false);
            }

            // Run through all the checks, if the selected moves are valid then highlight them
            if (allowedMoves.Count > 0)
            {
                isYourMove = true;
            }
            if (isYourMove == true) // if there are moves then highlight the tiles
            {
                BoardHighLights.Instance.HideHighlights();
                BoardHighLights.Instance.HighlightAllowedMoves(allowedMoves);
            }
            if (isYourMove == false)
            {
                BoardHighLights.Instance.HideHighlights();
            }

        }

        else if (Chessmans[x, y] == null || Chessmans[x, y].isWhite != isWhiteTurn)
        {
            if (selectedChessman == null)
            {
                Debug.Log("none selected");
                EmptyList(ref allowedMoves);
            }
            else
            {
                Vector3 selectedChessPoint = new Vector3(x, 0, y);
                Debug.Log("tapped vector is: " + selectedChessPoint);
                foreach (Vector3 v in allowedMoves)
                {
                    if (v == selectedChessPoint) // check every position in allowedMoves
                    {
                        Debug.Log("Can move here");
                        Chessman tempMan = Chessmans[x, y]; // the piece on the target tile
                        if (tempMan != null)
                        {
                            Debug.Log("Piece Taken");
                            // Taking a king returns before the board is updated; the move still goes
                            // online so the other board ends too. The turn passes first, as EndGame
                            // names the side to move as the loser.
                            if (tempMan.GetType() == typeof(King)) // taking the king ends the game
                            {
                                Debug.Log("End Game");
                                isWhiteTurn = !isWhiteTurn;
                                if (trueMove == 0)
                                {
                                    mm.TurnTaken(isWhiteTurn, selectedChessman.id, x, y);
                                }
                                EndGame();
                                return;
                            }
                            activeChessman.Remove(tempMan.gameObject); // Remove chessman you took from list
                            Destroy(tempMan.gameObject); // Destroy gameobject, this can be animated etc through inspector component animator i believe
                        }
                        // The old tile is cleared before the piece is placed, so the same chessman
                        // is never stored twice in the array.
                        Chessmans[selectedChessman.CurrentX, selectedChessman.CurrentY] = null;

                        // Planes are looked up by the "CP(x,y)" names set in SpawnChessPlanes;
                        // renaming either side breaks the lookup.
                        currentPlane = GameObject.Find("CP(" + x + "," + y + ")"); // get chessplane of the target tile
                        Debug.Log(currentPlane.name);
                        selectedChessman.transform.position = currentPlane.transform.position; // take position of currentChessPlane which returns as vector
                        selectedChessman.SetPosition(x, y);
                        Chessmans[x, y] = selectedChessman;

                        // A white pawn reaching y 7 or a black pawn reaching y 0 is replaced by a
                        // queen (prefab 1 or 7). The new queen takes a fresh id from the counter.
                        if (Chessmans[x, y].GetType() == typeof(Pawn)) // Considered making buttons in a separate actice state - a new scene, but since Pawns get's changed only at the end of the board
                        {                                              // for simplicity i decided to hardcode this on the go, it's not hard to replace with something else if needed
                            if (Chessmans[x, y].isWhite)
                            {
                                for (int i = 0; i < 8; i++)
                                {
                                    if (x == i && y == 7)
                                    {
                                        Debug.Log("Replace white pawn at: " + x + "," + y + " with white queen");
                                        activeChessman.Remove(Chessmans[x, y].gameObject);
                                        Destroy(Chessmans[x, y].gameObject);
                                        SpawnChessman(1, x, y, w_orientation);
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < 8; i++)
                                {
                                    if (x == i && y == 0)
                                    {
                                        Debug.Log("Replace black pawn at: " + x + "," + y + " with black queen");
                                        activeChessman.Remove(Chessmans[x, y].gameObject);
                                        Destroy(Chessmans[x, y].gameObject);
                                        SpawnChessman(7, x, y, b_orientation);
                                    }
                                }
                            }
                        }


                        // The turn flips before TurnTaken, so the value sent online is the side
                        // that moves next.
                        isWhiteTurn = !isWhiteTurn; //update isWhiteTurn to false/true each time for each player

                        if (trueMove == 0)
                        {
                            mm.TurnTaken(isWhiteTurn, selectedChessman.id, x, y);
                        }


                        StartTurn();

                        trueMove = 0;
                    }
                }
                BoardHighLights.Instance.HideHighlights();
                selectedChessman = null;
            }
        }
    }

    /// <summary>
    /// Updates the turn UI, then runs the king check for the side now to move, which may end the
    /// game.
    /// </summary>
    public void StartTurn()
    {
        Debug.Log("is whites turn: " + isWhiteTurn);

        turnPanel.GetComponent<Animator>().SetTrigger("newTurn"); // this is quite selfexplanatory

        if (isWhiteTurn) // update ui names
        {
            turnPanel.transform.GetChild(0).GetComponent<TMP_Text>().text = "White turn"; // get ui panel game object at pos 0 (PlayerName UI panel)
            if (mm.white)
            {
                mm.pyouTurn.SetActive(true);
                mm.popponentTurn.SetActive(false);
            }
            else
            {
                mm.pyouTurn.SetActive(false);
                mm.popponentTurn.SetActive(true);
            }
        }
        else
        {
            turnPanel.transform.GetChild(0).GetComponent<TMP_Text>().text = "Black turn"; // get ui panel game object at pos 0 (PlayerName UI panel)
            if (mm.white == false)
            {
                mm.pyouTurn.SetActive(true);
                mm.popponentTurn.SetActive(false);
            }
            else
            {
                mm.pyouTurn.SetActive(false);
                mm.popponentTurn.SetActive(true);
            }
        }
        EmptyList(ref allowedMoves);
        // start of a team turn
        foreach (GameObject go in activeChessman)
        {
            if (go.GetComponent<Chessman>().isWhite == isWhiteTurn)
            {
                if (go.GetComponent<Chessman>().GetType() == typeof(King))
                {
                    Debug.Log("King of white " + isWhiteTurn + " is found, location is: " + go.GetComponent<Chessman>().CurrentX + "," + go.GetComponent<Chessman>().CurrentY);
                    kingStartTurnCheck(go.GetComponent<Chessman>().CurrentX, go.GetComponent<Chessman>().CurrentY, false); // assuming this is your king
                }
            }


        }
        BoardHighLights.Instance.HideHighlights();
        selectedChessman = null;
    }

    /// <summary>
    /// Only colliders on the ChessPlane layer within 25 units count. A miss sets both coordinates
    /// to -1, which Update treats as no selection.
    /// </summary>
    private void UpdateSelection()
    {
        if (!Camera.main)
            return;

        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 25.0f, LayerMask.GetMask("ChessPlane")))
        {
            selectionX = hit.collider.gameObject.GetComponent<ChessPlane>().PlaneX;
            selectionY = hit.collider.gameObject.GetComponent<ChessPlane>().PlaneY;
        }
        else
        {
            selectionX = -1;
            selectionY = -1;
        }
    }

    private void SpawnChessBoard()
    {

        GameObject go = Instantiate(activeSkin.chessBoard, new Vector3(myX, myY, myZ), Quaternion.Euler(0, 0, 0)); // use the custom beautifully calculated axis values
        go.transform.SetParent(transform); // set gameobject into transform to keep things nice and neat
        go.transform.localScale = new Vector3(TileSize * 0.97f, TileSize * 0.97f, TileSize * 0.97f); // modify the localscale to the accurate size
    }
    /// <summary>
    /// The index is a slot in the skin's prefab array: 0..5 for white and 6..11 for black, in the
    /// order king, queen, then the x 0/7, 2/5 and 1/6 pairs, then pawns. Ids count up in spawn
    /// order.
    /// </summary>
    private void SpawnChessman(int index, int x, int y, Quaternion orient)
    {
        GameObject go = Instantiate(activeSkin.chessmanPrefabs[index], GetTileCenter(x, y) - chessStart, orient);
        go.transform.localScale = piece_size;
        go.transform.SetParent(transform); // parent the new chessman to the board

        Chessmans[x, y] = go.GetComponent<Chessman>(); // store the Chessman script on the board
        Chessmans[x, y].SetPosition(x, y); // and set its board coordinates

        Chessmans[x, y].id = currentChesmanId; // take current id and store it in a chessman
        currentChesmanId = currentChesmanId + 1; //increment current id by 1
        activeChessman.Add(go); // Add it to the list of active chessmen
    }
    /// <summary>
    /// Replaces the board array and piece list. The order of the calls fixes the ids, so it must
    /// stay the same on every client.
    /// </summary>
    private void SpawnAllChessmans()
    {
        activeChessman = new List<GameObject>();
        Chessmans = new Chessman[8, 8];

        // Spawn white team

        SpawnChessman(0, 4, 0, w_orientation); // kings
                                               // queens
        SpawnChessman(1, 3, 0, w_orientation);
        for (int i = 0; i < 2; i++) SpawnChessman(2, 7 * i, 0, w_orientation); // x = 0 and 7
        for (int i = 0; i < 2; i++) SpawnChessman(3, 2 + 3 * i, 0, w_orientation); // x = 2 and 5
        for (int i = 0; i < 2; i++) SpawnChessman(4, 1 + 5 * i, 0, w_orientation); // x = 1 and 6
        for (int i = 0; i < 8; i++) SpawnChessman(5, i, 1, w_orientation); // pawns

        // Spawn black team
        SpawnChessman(6, 4, 7, b_orientation); // kings
                                               // queens
        SpawnChessman(7, 3, 7, b_orientation);
        for (int i = 0; i < 2; i++) SpawnChessman(8, 7 * i, 7, b_orientation);
        for (int i = 0; i < 2; i++) SpawnChessman(9, 2 + 3 * i, 7, b_orientation);
        for (int i = 0; i < 2; i++) SpawnChessman(10, 1 + 5 * i, 7, b_orientation);
        for (int i = 0; i < 8; i++) SpawnChessman(11, i, 6, b_orientation);
    }
    private void SpawnChessPlanes()
    {
        GameObject holder = new GameObject("CPHolder"); // Empty gameobject that will contain all chessplanes
        holder.transform.SetParent(transform);
        holder.transform.position = transform.position; // match the position

        chessPlanes = new List<GameObject>(); // create a list of gameobjects holding the chessplanes
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                // Each tile is offset back by chessStart (4 tiles in x and z), which centres the
                // 8x8 grid on the board position. With TileSize 2.5, tile 0,0 sits at -8.75, -8.75
                // from it.
                GameObject go = Instantiate(chessPlane, GetTileCenter(i, j) - chessStart, Quaternion.Euler(0, 0, 0)); // Instantiate a chessPlane game object for every tile

                go.name = "CP(" + i + "," + j + ")"; // name used to find the plane when a piece moves
                go.transform.localScale = piece_size; // scale it to the piece size
                go.GetComponent<ChessPlane>().StorePosition(i, j); // store its board coordinates

                go.transform.SetParent(holder.transform);
                chessPlanes.Add(go);
            }
        }
    }

    /// <summary>
    /// Also sets TileOffSet to half a tile, so a tile's centre lies TileOffSet past its corner.
    /// </summary>
    private Vector3 GetTileCenter(int x, int y) // simply returns positional information of gameobject
    {
        TileOffSet = TileSize / 2;
        Vector3 tmp = transform.position;
        tmp.x += TileSize * x + TileOffSet;
        tmp.z += TileSize * y + TileOffSet;

        return tmp;
    }

    /// <summary>
    /// Runs on the side to move, so the other side is reported as the winner.
    /// </summary>
    private void EndGame()
    {
        if (isWhiteTurn == true) // if current turn is whites
        {
            Debug.Log("Black Win");
            mm.EndGame(false);
        }
        else
        {
            Debug.Log("White Win");
            mm.EndGame(true);
        }
    }
}
