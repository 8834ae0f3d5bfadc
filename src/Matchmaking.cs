/*
 * Runs two-player online matchmaking over Photon, then steers both clients through a shared
 * pre-game sequence. FindOpponent connects, or reuses an existing connection, then joins a named
 * friend room or a random room, and creates one when the join fails. Once a room holds two
 * players, each client sends its icon and name through SendInfo, and the master randomly decides
 * which player picks the skin and which picks the colour. Choices and readiness travel by RPC to
 * the stored opponent. The master polls BothReady to move both clients into AR board placement and
 * then into the game, with timed UI steps run by the WaitForSeconds coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Photon.Pun;
using Photon.Realtime;
using Photon.Chat;

public class Matchmaking : MonoBehaviourPunCallbacks
{
    [SerializeField]
    private Profile profile;
    [SerializeField]
    private PlayerNameInput pni;
    [SerializeField]
    private string friendName;
    [SerializeField]
    private TextMeshProUGUI friendWaitingText = null;
    [SerializeField]
    private TMP_InputField friendNameInput = null;
    [SerializeField]
    GameObject waitingStatusPanel = null;
    [SerializeField]
    GameObject friendWaitingStatusPanel = null;
    [SerializeField]
    GameObject startMenu = null;
    [SerializeField]
    GameObject skinMenu = null;
    [SerializeField]
    GameObject placeMenu = null;
    [SerializeField]
    GameObject colourOrSkin = null;
    [SerializeField]
    GameObject youNameHolder = null;
    [SerializeField]
    GameObject opponentNameHolder = null;
    [SerializeField]
    GameObject youIconHolder = null;
    [SerializeField]
    GameObject opponentIconHolder = null;
    [SerializeField]
    GameObject pyouNameHolder = null;
    [SerializeField]
    GameObject popponentNameHolder = null;
    [SerializeField]
    GameObject pyouIconHolder = null;
    [SerializeField]
    GameObject popponentIconHolder = null;
    [SerializeField]
    public GameObject pyouTurn = null;
    [SerializeField]
    public GameObject popponentTurn = null;
    [SerializeField]
    GameObject endGameHolder = null;
    [SerializeField]
    GameObject checkPanel = null;
    [SerializeField]
    GameObject addFriendButton;
    [SerializeField]
    private TextMeshProUGUI waitingText = null;

    /// <summary>
    /// Photon keeps clients with different GameVersion values apart, so only builds sharing this
    /// string are matched together.
    /// </summary>
    const string GameVersion = "0.1";
    /// <summary>
    /// Room capacity. Room creation and the full-room checks in OnJoinedRoom and
    /// OnPlayerEnteredRoom all compare against this value.
    /// </summary>
    const int playersAllowed = 2;

    public string opponentName;
    public int opponentIconInt;
    public Sprite opponentIcon;
    /// <summary>
    /// Set in GetBothPlayers. Every later RPC is addressed only to this player rather than to the
    /// whole room.
    /// </summary>
    public Photon.Realtime.Player opponent;

    public string skin;
    /// <summary>
    /// True when the local player plays white. ChooseColour sets it directly, and SendColour sets
    /// it to the opposite of the opponent's pick.
    /// </summary>
    public bool white;

    public bool ready;
    private int iconInt;

    /// <summary>
    /// Gates OnConnectedToMaster, so a room is joined only after FindOpponent asked for it, not on
    /// every master connection.
    /// </summary>
    private bool connecting = false;
    public bool friend = false;
    /// <summary>
    /// Set by SendReady. Only the non-master sends SendReady, so only the master's copy is ever
    /// updated, and only the master reads it in BothReady.
    /// </summary>
    public bool opReady = false;
    /// <summary>
    /// Chooses which phase BothReady starts: placement while false, the game once true.
    /// </summary>
    public bool placed = false;

    [SerializeField]
    Animator anim1;
    [SerializeField]
    Animator anim2;

    [SerializeField]
    GameObject statePanel;
    [SerializeField]
    GameObject colourPanel;

    [SerializeField]
    SkinSlider ss;
    /// <summary>
    /// 0 means this client picks the colour and 1 means it picks the skin; OnReceiveInfo reads it.
    /// </summary>
    int animChoose;
    BoardManger bm;

    /// <summary>
    /// With this set, the other clients follow scene loads that the master client makes through
    /// PhotonNetwork.LoadLevel.
    /// </summary>
    void Awake()
    {
        
        //Auto update
        PhotonNetwork.AutomaticallySyncScene = true;
        
    }

    public void IsFriend(bool b)
    {
        friend = b;
    }

    /// <summary>
    /// The friend flow has its own status panel, so the generic waiting panel is shown only for
    /// random matches. Both status texts are updated either way.
    /// </summary>
    public void FindOpponent()
    {
        connecting = true; 
        if (!friend)
        {
            waitingStatusPanel.SetActive(true);
        }
        waitingText.text = "Searching for game...";
        friendWaitingText.text = "Searching for game...";

        if (PhotonNetwork.IsConnected)
        {
            //We're already connected (because we want to play again!), so join as on connecting
            OnConnectedToMaster();
        } 
        else
        {
            // The version must be set before ConnectUsingSettings. The join then continues in
            // OnConnectedToMaster once the connection completes.
            PhotonNetwork.GameVersion = GameVersion;
            PhotonNetwork.ConnectUsingSettings();
        }


    }

    /// <summary>
    /// Leaves any room first, then disconnects; OnDisconnected then hides the waiting panel.
    /// </summary>
    public void cancelSearch()
    {
        if (PhotonNetwork.InRoom) 
        {
            //If already in a room leave it
            PhotonNetwork.LeaveRoom();
        }
        PhotonNetwork.Disconnect();
    }

    /// <summary>
    /// The typed name is used as the room name to join. It matches the room a waiting friend
    /// created under their own nickname in OnJoinRoomFailed.
    /// </summary>
    public void FindFriend()
    {
        friendName = friendNameInput.text;
        IsFriend(true);
        FindOpponent();
    }

    public override void OnConnectedToMaster()
    {
        Debug.Log("Connected to Master");
        if (connecting)
        {
            if (friend) 
            {
                PhotonNetwork.JoinRoom(friendName);
            }
            else
            {
                PhotonNetwork.JoinRandomRoom();
            }
            
        }
    }

    public override void OnDisconnected(DisconnectCause cause)
    {
        waitingStatusPanel.SetActive(false);
        Debug.Log($"Disconncted due to: {cause}");
    }

    //Called if you try to connect to a room that doesn't exist; the new room is hidden from random searches
    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        Debug.Log("Friend not waiting, create new room");
        Debug.Log(PhotonNetwork.NickName);
        // Naming the room after our own nickname lets the friend find it by typing that nickname
        // into FindFriend.
        PhotonNetwork.CreateRoom(PhotonNetwork.NickName, new RoomOptions { MaxPlayers = playersAllowed, IsVisible = false });
    }

    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        Debug.Log("No clients waiting, create new room");
        // A null name lets Photon generate one. The room stays visible so later random searches
        // can join it.
        PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = playersAllowed });
    }

    //Called when the local client joins a room
    public override void OnJoinedRoom()
    {
       
        Debug.Log("Client joined room");
        // The joiner who fills the room starts the exchange here. The player already waiting gets
        // OnPlayerEnteredRoom instead, so each client runs GetBothPlayers once.
        int playerCount = PhotonNetwork.CurrentRoom.PlayerCount;
        if (playerCount != playersAllowed)
        {
            waitingText.text = "Waiting for opponent";
            friendWaitingText.text = "Waiting for opponent";
            Debug.Log("Client Waiting for opponent");
        }
        else
        {
            waitingText.text = "Opponent found, Match starting";
            friendWaitingText.text = "Opponent found, Match starting";
            Debug.Log("Players full match ready to start");
            GetBothPlayers();
        }
    }

    //Called when a remote player enters our room - as we're not waiting for multiple players we can use this
    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        int playerCount = PhotonNetwork.CurrentRoom.PlayerCount;
        if (playerCount == playersAllowed)
        {
            PhotonNetwork.CurrentRoom.IsOpen = false; //Prevent others from joining our full room
            waitingText.text = "Opponent found, Match starting...";
            friendWaitingText.text = "Opponent found, Match starting...";
            Debug.Log("Ready to begin, oponent name: " + newPlayer.NickName);
            GetBothPlayers();
        }
    }

    /// <summary>
    /// Sends this client's icon index and nickname to the opponent, then schedules step 0 two
    /// seconds later. The delay gives SendInfo time to arrive before OnReceiveInfo reads
    /// animChoose.
    /// </summary>
    public void GetBothPlayers()
    {
        iconInt = PlayerPrefs.GetInt("PlayerPrefsIconKey");
        Debug.Log("Sent:" + iconInt + " " +  PhotonNetwork.NickName);
        Debug.Log(photonView);
        // -1 tells the receiver to keep its own animChoose; only the master sends a real value.
        int animInt = -1;
        if (PhotonNetwork.IsMasterClient)
        {
            Debug.Log("We are master");
            animChoose = Random.Range(0, 2);
            // The master keeps its roll and sends the opposite, so the two clients always differ.
            // For example, a roll of 0 gives the master animChoose 0 (colour) and sends 1, so the
            // other client chooses the skin.
            if (animChoose == 0)
            {
                animInt = 1;
            }
            else
            {
                animInt = 0;
            }
        }
        // With two players allowed, this loop runs once and leaves opponent as the single other
        // player.
        foreach (Photon.Realtime.Player player in PhotonNetwork.PlayerListOthers)
        {
            opponent = player;
            photonView.RPC("SendInfo", opponent, animInt, iconInt, PhotonNetwork.NickName);
            
        }
        StartCoroutine(WaitForSeconds(0,2));

    }

    /// <summary>
    /// Stores the opponent's name and icon from the last SendInfo in the profile, then hides the
    /// button so the same screen cannot add them twice.
    /// </summary>
    public void AddOpponentToFriendList()
    {
        profile.AddFriend(opponentName, opponentIconInt);
        addFriendButton.SetActive(false);
    }

    [PunRPC]
    void SendInfo(int animInt, int icon, string nickName)
    {
        Debug.Log("Received:" + icon + " " + nickName);
        //Set opponent info
        opponentName = nickName;
        opponentIconInt = icon;
        opponentIcon = pni.GetIcon(icon);

        addFriendButton.SetActive(!profile.AlreadyInFriendsList(opponentName));
        opponentIconHolder.GetComponent<Image>().sprite = opponentIcon;
        opponentNameHolder.GetComponent<TMP_Text>().text = opponentName;

        //Set your info
        youIconHolder.GetComponent<Image>().sprite = pni.GetIcon(iconInt);
        youNameHolder.GetComponent<TMP_Text>().text = PhotonNetwork.NickName;

        //Set animations
        switch(animInt){
            case -1:
                break;
            case 0:
                animChoose = 0;
                break;

            case 1:
                animChoose = 1;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Plays the skin and colour animations on opposite animators. After seven seconds it moves to
    /// step 1 (skin) or step 2 (colour) for this client.
    /// </summary>
    private void OnReceiveInfo()
    {
        if (animChoose == 1)
        {            
            anim1.SetBool("isSkin", true);
            anim2.SetBool("isColour", true);
            StartCoroutine(WaitForSeconds(1,7));
        }
        else
        {
            anim2.SetBool("isSkin", true);
            anim1.SetBool("isColour", true);
            StartCoroutine(WaitForSeconds(2, 7));

        }
    }


    /// <summary>
    /// Offline setup: the local player is white, both panels show the local icon, and the names are
    /// the fixed labels White and Black.
    /// </summary>
    public void SetSinglePlayerModeInfo()
    {
        white = true;
        iconInt = PlayerPrefs.GetInt("PlayerPrefsIconKey");
        pyouTurn.SetActive(true);
        popponentTurn.SetActive(false);
        popponentIconHolder.GetComponent<Image>().sprite = pni.GetIcon(iconInt);
        popponentNameHolder.GetComponent<TMP_Text>().text = "Black";
        pyouIconHolder.GetComponent<Image>().sprite = pni.GetIcon(iconInt);
        pyouNameHolder.GetComponent<TMP_Text>().text = "White";
    }

    /// <summary>
    /// black is the local pick. The opponent receives white through SendColour and takes the other
    /// side.
    /// </summary>
    public void ChooseColour(bool black){
        Debug.Log("Choose Colour");
        if(black){
            white = false;
            pyouTurn.SetActive(false);
            popponentTurn.SetActive(true);
        }
        else{
            white = true;
            pyouTurn.SetActive(true);
            popponentTurn.SetActive(false);
        }
        colourPanel.SetActive(false);
        ready = true;
        // Child 1 of statePanel is hidden, and child 0 is reused as a status label.
        statePanel.transform.GetChild(1).gameObject.SetActive(false);
        statePanel.transform.GetChild(0).gameObject.SetActive(true);
        statePanel.transform.GetChild(0).GetComponent<TMP_Text>().text = "Ready, Waiting for opponent";
        photonView.RPC("SendColour",opponent,white);
        isReady();
    }

    /// <summary>
    /// Takes the skin currently selected on the slider and sends it, so both clients use the same
    /// one.
    /// </summary>
    public void ChooseSkin()
    {
        Debug.Log("Choose Skin");
        skin = ss.activeSkin;
        ready = true;
        statePanel.transform.GetChild(1).gameObject.SetActive(false);
        statePanel.transform.GetChild(0).gameObject.SetActive(true);
        statePanel.transform.GetChild(0).GetComponent<TMP_Text>().text = "Ready, Waiting for opponent";
        photonView.RPC("SendSkin", opponent, skin);
        isReady();
    }

    /// <summary>
    /// The master polls BothReady every 0.01 seconds until both flags are set. The non-master only
    /// reports readiness, so the master alone decides when both clients move on. The board lookup
    /// is repeated on each call because ObjectSpawn creates the board during placement.
    /// </summary>
    public void isReady()
    {
        bm = FindObjectOfType<BoardManger>();
        Debug.Log("I am ready");
        ready = true;
        if (PhotonNetwork.IsMasterClient)
        {
            Debug.Log($"Checking Ready, player is: {ready} op is: {opReady}");
            
                InvokeRepeating("BothReady", 0, 0.01f);
            
        }
        else
        {
            Debug.Log("SendingReady");
            photonView.RPC("SendReady", opponent, true);

        }
    }

    [PunRPC]
    void SendSkin(string s)
    {
        // Updates the slider as well, so it reports the opponent's chosen skin.
        skin = s;
        ss.activeSkin = skin;
    }

    [PunRPC]
    void SendColour(bool b)
    {
        // b is the sender's white flag, so this client takes the other colour: if the opponent
        // picked white, this player becomes black.
        if (b)
        {
            white = false;
            pyouTurn.SetActive(false);
            popponentTurn.SetActive(true);
        }
        else
        {
            white = true;
            pyouTurn.SetActive(true);
            popponentTurn.SetActive(false);
        }
    }

    [PunRPC]
    void SendReady(bool b)
    {
        Debug.Log("Receieved Ready");
        opReady = b;
        Debug.Log("Oponent ready: " + opReady);
    }

    /// <summary>
    /// Each branch cancels the repeat first, so the RPC and coroutine start only once. It then
    /// triggers the same step on the opponent and, after two seconds, locally.
    /// </summary>
    void BothReady(){
        if(ready && opReady){
            Debug.Log("BothReady and placed: " + placed);
            if(!placed){
                Debug.Log("PlaceStart");
                CancelInvoke("BothReady");
                photonView.RPC("StartPlace", opponent);
                Debug.Log("Skin is: " + skin + " and white is: " + white);
                StartCoroutine(WaitForSeconds(5, 2));
            }
            else{
                Debug.Log("GameStart");
                CancelInvoke("BothReady");
                photonView.RPC("StartGame", opponent);
                StartCoroutine(WaitForSeconds(6,2));
            }
        }
    }

    [PunRPC]
    void StartGame()
    {
        Debug.Log("GameStart");
        bm = FindObjectOfType<BoardManger>();
        bm.isSinglePlayer = false;
        StartCoroutine(WaitForSeconds(6, 2));
    }

    [PunRPC]
    void StartPlace()
    {
        Debug.Log("PlaceStart");
        Debug.Log("Skin is: " + skin + " and white is: " + white);
        StartCoroutine(WaitForSeconds(5, 2));
    }

	/// <summary>
	/// Forwards a local move to the opponent only while in a room, so single-player games send
	/// nothing.
	/// </summary>
	public void TurnTaken(bool isWhiteMove, int selectedChessmanid, int x, int y)
	{
        if (PhotonNetwork.InRoom)
        {
            photonView.RPC("SendNewTurn", opponent, isWhiteMove, selectedChessmanid, x, y);
        }
	}

    [PunRPC]
    void SendNewTurn(bool isWhiteMove, int selectedchessmanid, int x, int y)
    {
        Debug.Log(isWhiteMove);
        if(bm == null)
        {
            Debug.Log("bm is null");
        }
        bm.FindChessPiece(selectedchessmanid);
        bm.SelectChessman(x, y, 2);
        bm.StartTurn();
    }

    public void Check()
    {
        checkPanel.SetActive(true);
    }

    /// <summary>
    /// The local player won when its colour matches the winner. For example, with white false and
    /// whiteWin false, the local icon and name are shown.
    /// </summary>
    public void EndGame(bool whiteWin)
    {
        endGameHolder.SetActive(true);
        if(white == whiteWin){
            endGameHolder.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().sprite = pni.GetIcon(iconInt);
            endGameHolder.transform.GetChild(0).GetChild(1).GetComponent<TMP_Text>().text = pyouNameHolder.GetComponent<TMP_Text>().text + " Won";
        }
        
        else
        {
            endGameHolder.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().sprite = opponentIcon;
            endGameHolder.transform.GetChild(0).GetChild(1).GetComponent<TMP_Text>().text = popponentNameHolder.GetComponent<TMP_Text>().text + " Won";
        }
        
    }

    /// <summary>
    /// Tells the opponent first so both clients run step 7. The RPC is sent before this client
    /// disconnects.
    /// </summary>
    public void Quit()
    {
        if (PhotonNetwork.IsConnected) {
            photonView.RPC("Left", opponent);
        }
        StartCoroutine(WaitForSeconds(7,2));
    }

    [PunRPC]
    void Left()
    {
        StartCoroutine(WaitForSeconds(7,2));
    }

    /// <summary>
    /// Waits the given number of seconds, then runs one UI step. Steps 1 and 2 chain into steps 4
    /// and 3 after two more seconds, so the skin chooser sees the menu about nine seconds after
    /// OnReceiveInfo.
    /// </summary>
    IEnumerator WaitForSeconds(int step, int seconds)
    {
        yield return new WaitForSeconds(seconds);
        switch(step){
            case 0: //Tell players about animations
                colourOrSkin.SetActive(true);
                waitingStatusPanel.SetActive(false);
                friendWaitingStatusPanel.SetActive(false);
                OnReceiveInfo();
                break;
            case 1: //Open skin menu
                statePanel.transform.GetChild(0).GetComponent<TMP_Text>().text = "Lets choose the skin...";
                StartCoroutine(WaitForSeconds(4,2));
                break;

            case 2: //Open colour menu
                statePanel.transform.GetChild(0).GetComponent<TMP_Text>().text = "Lets choose the colour...";
                StartCoroutine(WaitForSeconds(3,2));
                break;

            case 3: //Show colour menu
                colourPanel.SetActive(true);
                break;

            case 4: //Show skin menu
                skinMenu.SetActive(true);
                break;

            case 5: //Start placing
                // Fills the in-game player panels and enables board spawning and the AR session.
                // It clears both ready flags so the next BothReady round waits for fresh
                // confirmations after placement.
                popponentIconHolder.GetComponent<Image>().sprite = opponentIcon;
                popponentNameHolder.GetComponent<TMP_Text>().text = opponentName;
                pyouIconHolder.GetComponent<Image>().sprite = pni.GetIcon(iconInt);
                pyouNameHolder.GetComponent<TMP_Text>().text = PhotonNetwork.NickName;
                startMenu.SetActive(false);
                placeMenu.SetActive(true);
                GameObject.Find("ObjectSpawner").GetComponent<ObjectSpawn>().enabled = true;
                GameObject.Find("AR Session").GetComponent<UnityEngine.XR.ARFoundation.ARSession>().enabled = true;
                opReady = false;
                ready = false;
                break;

            case 6: //Start game
                // Marks the board as networked, starts it, and passes this client's colour.
                bm.isSinglePlayer = false;
                bm.onStart();
                bm.isPlayerWhite = white;
                break;

            case 7:
                // Leaves and disconnects only while still connected, then reloads the current
                // scene to reset all state.
                if (PhotonNetwork.IsConnected) {
                    if (PhotonNetwork.InRoom) 
                    {
                        PhotonNetwork.LeaveRoom();
                    }
                    PhotonNetwork.Disconnect();
                }
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                break;
        }
    }
}
