// The host's part: builds in code, as the Unity inspector would, the scene that the game's
// scripts look up by name, tag and field. Art is blank placeholders.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;
using Photon.Pun;

namespace Example
{
    /// <summary>Stands in for Unity's EventTrigger on the held movement buttons: pointer down and up.</summary>
    public class HoldButton : MonoBehaviour
    {
        /// <summary>
        /// The hold command invokes onPress at its start and onRelease once its seconds have
        /// passed; Build wires both to BoardMovement.
        /// </summary>
        public UnityEvent onPress = new UnityEvent();
        public UnityEvent onRelease = new UnityEvent();
    }

    /// <summary>
    /// Build assembles the whole game scene and BuildPlacement a smaller one for the placement
    /// scripts; Program picks one through Load or LoadPlacement according to its argument.
    /// </summary>
    public static class SceneBuilder
    {
        public const string SceneName = "Main";
        public const string PlacementSceneName = "Placement";
        /// <summary>
        /// One layer index serves both for the plane prefab's layer and for the name Build
        /// registers, so the name ChessPlane and the planes' layer stay in step.
        /// </summary>
        public const int ChessPlaneLayer = 8;
        /// <summary>
        /// The board prefab's skins and the skin menu's panels are both built from this array in
        /// its order, so skin i and panel i share a name.
        /// </summary>
        public static readonly string[] SkinNames = { "Classic", "Wood", "Marble" };
        public static readonly string[] IconNames = { "Cat", "Dog", "Fox", "Owl" };
        /// <summary>
        /// PieceNames and PieceTypes are parallel: entry i names and types the same piece, and
        /// PiecePrefab indexes both with one number.
        /// </summary>
        static readonly string[] PieceNames = { "King", "Queen", "Rook", "Bishop", "Knight", "Pawn" };
        static readonly System.Type[] PieceTypes = { typeof(King), typeof(Queen), typeof(Rook), typeof(Bishop), typeof(knight), typeof(Pawn) };

        /// <summary>Registers the scene with the engine stand-in and builds it.</summary>
        public static void Load() => Host.LoadScene(SceneName, Build);

        /// <summary>Registers and builds the placement scripts' scene instead of the game's.</summary>
        public static void LoadPlacement() => Host.LoadScene(PlacementSceneName, BuildPlacement);

        /// <summary>
        /// An inactive object is switched off before it is parented; with no parent it sits at the
        /// scene root.
        /// </summary>
        static GameObject Obj(string name, GameObject parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (!active) go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent.transform);
            return go;
        }

        static GameObject Prefab(string name) => Host.Prefab(new GameObject(name));

        static GameObject Ui(string name, GameObject parent, bool active = true)
        {
            GameObject go = Obj(name, parent, active);
            go.AddComponent<RectTransform>();
            return go;
        }

        /// <summary>Sets a serialized field, private ones too, as the inspector does.</summary>
        static void Set(object target, string field, object value)
            => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

        static TextMeshProUGUI Label(string name, GameObject parent, string text = "", bool active = true)
        {
            TextMeshProUGUI t = Ui(name, parent, active).AddComponent<TextMeshProUGUI>();
            t.text = text;
            return t;
        }

        /// <summary>
        /// With no sprite the picture is blank, and Screen leaves it out.
        /// </summary>
        static Image Picture(string name, GameObject parent, Sprite sprite = null)
        {
            Image i = Ui(name, parent).AddComponent<Image>();
            i.sprite = sprite;
            return i;
        }

        /// <summary>A button whose click runs the given (target, method, argument) calls.</summary>
        static Button ButtonObj(string name, GameObject parent, params (Object target, string method, object[] args)[] calls)
        {
            Button b = Ui(name, parent).AddComponent<Button>();
            // Each call becomes a persistent listener in the order given, so Save runs
            // SavePlayerName, then SaveIcon, then hides its panel.
            foreach ((Object target, string method, object[] args) in calls) b.onClick.AddPersistentListener(target, method, args);
            return b;
        }

        /// <summary>
        /// Packs one listener call so ButtonObj arguments read as target, method name, arguments;
        /// with no arguments args is an empty array.
        /// </summary>
        static (Object, string, object[]) Call(Object target, string method, params object[] args) => (target, method, args);

        static GameObject PiecePrefab(string skin, bool white, int index)
        {
            // PiecePrefab("Wood", false, 4) gives a prefab named Wood Black Knight carrying a
            // knight with isWhite false; the cast needs every entry of PieceTypes to be a
            // Chessman.
            GameObject go = Prefab(skin + (white ? " White " : " Black ") + PieceNames[index]);
            ((Chessman)go.AddComponent(PieceTypes[index])).isWhite = white;
            return go;
        }

        static GameObject BoardPrefab()
        {
            GameObject plane = Prefab("ChessPlane");
            plane.layer = ChessPlaneLayer;
            plane.AddComponent<ChessPlane>();
            // Unity's plane primitive is 10 by 10 units; BoardManger scales it to a tile.
            plane.AddComponent<BoxCollider>().size = new Vector3(10, 0.1f, 10);

            GameObject board = Prefab("ChessBoard");
            // Tagged so the game's scripts can find the board by tag.
            board.tag = "Board";
            BoardManger bm = board.AddComponent<BoardManger>();
            bm.TileSize = 2.5f;
            bm.chessPlane = plane;
            bm.skins = new List<Skin>();
            foreach (string skinName in SkinNames)
            {
                Skin skin = new Skin { skinName = skinName, chessmanPrefabs = new List<GameObject>(), chessBoard = Prefab(skinName + " Board Model") };
                // For each skin the six white pieces come first, then the six black, in PieceNames
                // order, so chessmanPrefabs index 7 is that skin's black Queen; three skins give
                // 36 piece prefabs.
                for (int side = 0; side < 2; side++)
                {
                    for (int i = 0; i < 6; i++) skin.chessmanPrefabs.Add(PiecePrefab(skinName, side == 0, i));
                }
                bm.skins.Add(skin);
            }
            return board;
        }

        /// <summary>AR: the session, the origin with its managers and its camera looking down, and the detected floor.</summary>
        static GameObject BuildAr()
        {
            Obj("AR Session").AddComponent<ARSession>();
            GameObject origin = Obj("AR Session Origin");
            origin.AddComponent<ARSessionOrigin>();
            origin.AddComponent<ARRaycastManager>();
            origin.AddComponent<ARPlaneManager>();
            GameObject cam = Obj("AR Camera", origin);
            // The MainCamera tag lets Camera.main find this camera, which the click command's
            // raycast check passes.
            cam.tag = "MainCamera";
            // Ten units up and turned 90 degrees about x, so the camera looks straight down at the
            // floor.
            cam.transform.SetPositionAndRotation(new Vector3(0, 10, 0), Quaternion.Euler(90, 0, 0));
            cam.AddComponent<Camera>();
            // The floor is the scene's one AR plane, 30 by 40 units.
            Obj("Floor").AddComponent<ARPlane>().size = new Vector2(30, 40);
            return origin;
        }

        /// <summary>The placement scripts' own scene: PlaceOnPlane places a blank object where the floor is
        /// tapped, and ARTapToPlace shows an indicator where the screen centre meets the floor.</summary>
        public static void BuildPlacement()
        {
            // PlaceOnPlane sits on the origin beside its raycast and plane managers, with a blank
            // object to place; Screen reports where that object lands.
            BuildAr().AddComponent<PlaceOnPlane>().placedPrefab = Prefab("Placed Object");
            // ARTapToPlace gets its own object and an indicator that Screen reports as shown or
            // hidden.
            Obj("Tap To Place").AddComponent<ARTapToPlace>().placementIndicator = Obj("Placement Indicator");
        }

        public static void Build()
        {
            // Registered first, before BoardPrefab later puts the plane prefab on this layer.
            LayerMask.layerNames[ChessPlaneLayer] = "ChessPlane";

            BuildAr();
            GameObject indicator = Obj("Placement Indicator");
            Obj("Indicator Visual", indicator);
            indicator.AddComponent<PlacementIndicator>();

            GameObject highlight = Prefab("Highlight");
            // BoardHighLights copies this prefab and parents the copies under tile planes, where
            // Screen's * marks read them.
            Obj("Board Highlights").AddComponent<BoardHighLights>().highlightPrefab = highlight;

            List<Sprite> icons = new List<Sprite>();
            foreach (string n in IconNames) icons.Add(new Sprite(n));

            // IconButton prefab: a hidden Selected label, an Image and a Button whose click calls
            // OnClick on the Icon of the same object.
            GameObject iconButton = Prefab("IconButton");
            iconButton.AddComponent<RectTransform>();
            Label("Selected", iconButton, "(selected)", false);
            iconButton.AddComponent<Image>();
            Icon icon = iconButton.AddComponent<Icon>();
            iconButton.AddComponent<Button>().onClick.AddPersistentListener(icon, nameof(Icon.OnClick));

            // Row prefab for one friend: a picture inside a frame and a name label; Profile
            // receives it as friendGrid, with Friend List as friendContainer.
            GameObject friendRow = Prefab("FriendRow");
            friendRow.AddComponent<RectTransform>();
            Picture("Friend Icon", Ui("Icon Frame", friendRow));
            Label("Friend Name", friendRow);

            GameObject canvas = Ui("Canvas", null);
            GameObject network = Obj("Network Manager");
            // ViewID 1 is set in code, as the inspector would, on the object that also carries
            // Matchmaking.
            network.AddComponent<PhotonView>().ViewID = 1;
            Matchmaking mm = network.AddComponent<Matchmaking>();

            // The start menu: name and icon, profile and friends, modes, chat.
            GameObject startMenu = Ui("Start Menu", canvas);
            PlayerNameInput pni = startMenu.AddComponent<PlayerNameInput>();
            Profile profile = startMenu.AddComponent<Profile>();
            // Hidden at start; the Save button hides it again after saving.
            GameObject namePanel = Ui("Name Panel", startMenu, false);
            Label("Name Prompt", namePanel, "Choose a name and an icon");
            TMP_InputField nameInput = Ui("NameInput", namePanel).AddComponent<TMP_InputField>();
            // Each change to the name box's text calls SetPlayerName through this persistent
            // listener.
            nameInput.onValueChanged.AddPersistentListener(pni, nameof(PlayerNameInput.SetPlayerName));
            GameObject iconGrid = Ui("Icon Grid", namePanel);
            Button save = ButtonObj("Save", namePanel, Call(pni, nameof(PlayerNameInput.SavePlayerName)),
                Call(pni, nameof(PlayerNameInput.SaveIcon)), Call(namePanel, nameof(GameObject.SetActive), false));
            // Save starts disabled, so until it is made interactable a click command on it only
            // logs that it is not interactable; PlayerNameInput gets it as saveName.
            save.interactable = false;
            // Set finds the field by name through reflection, private fields included; a name that
            // matches no field makes GetField return null and SetValue throw
            // NullReferenceException, so each string must match the component's field exactly.
            Set(pni, "nameInput", nameInput);
            pni.iconSprites = icons;
            Set(pni, "iconGrid", iconButton);
            Set(pni, "iconHolder", iconGrid);
            Set(pni, "profile", profile);
            Set(pni, "nameInputPanel", namePanel);
            Set(pni, "saveName", save);

            profile.playerNameText = Label("Player Name", startMenu);
            profile.activeIcon = Picture("Active Icon", startMenu).gameObject;
            profile.friends = new List<Friend>();
            ButtonObj("ProfileButton", startMenu, Call(profile, nameof(Profile.onClick)));
            GameObject friendPanel = Ui("Friend Panel", startMenu);
            Set(profile, "playerNameInput", pni);
            // The Animator on Friend Panel is given to Profile; Screen lists any of its tracked
            // bool parameters that are true.
            Set(profile, "friendPanelAnim", friendPanel.AddComponent<Animator>());
            Set(profile, "friendGrid", friendRow);
            Set(profile, "friendContainer", Ui("Friend List", friendPanel));

            GameObject modeMenu = Ui("Mode Menu", startMenu);
            PlayButton play = Ui("Play Holder", startMenu).AddComponent<PlayButton>();
            Set(play, "anim", modeMenu.AddComponent<Animator>());
            ButtonObj("Play", startMenu, Call(play, nameof(PlayButton.OnButtonClick)));

            // The skin menu: three panels whose second child names a skin.
            GameObject skinMenu = Ui("Skin Menu", startMenu, false);
            SkinSlider ss = skinMenu.AddComponent<SkinSlider>();
            ss.panels = new List<GameObject>();
            foreach (string skinName in SkinNames)
            {
                GameObject panel = Ui("Skin Panel " + skinName, skinMenu);
                // Preview is added before the label, making Skin Name child 1 of each panel.
                Picture("Preview", panel, new Sprite(skinName + " preview"));
                Label("Skin Name", panel, skinName);
                ss.panels.Add(panel);
            }
            // textForBuffer is the first panel's RectTransform, sized 800 by 1200; the cast holds
            // because Ui gave the panel a RectTransform.
            ss.textForBuffer = (RectTransform)ss.panels[0].transform;
            ss.textForBuffer.sizeDelta = new Vector2(800, 1200);
            ss.fadeAnim = skinMenu.AddComponent<Animator>();
            ss.leftButton = ButtonObj("SkinLeft", skinMenu, Call(ss, nameof(SkinSlider.Slide), false));
            ss.rightButton = ButtonObj("SkinRight", skinMenu, Call(ss, nameof(SkinSlider.Slide), true));

            GameObject placeMenu = Ui("Place Menu", canvas, false);
            GameObject spawner = Obj("ObjectSpawner");
            ObjectSpawn spawn = spawner.AddComponent<ObjectSpawn>();
            // The spawner starts disabled; the Place button enables it through set_enabled, the
            // setter method of the enabled property, since a persistent listener names a method.
            spawn.enabled = false;
            // Single-player path: mark offline, pass mode info to Matchmaking, then show the skin
            // menu, where Place continues.
            ButtonObj("SinglePlayer", modeMenu, Call(ss, nameof(SkinSlider.isOnline), false),
                Call(mm, nameof(Matchmaking.SetSinglePlayerModeInfo)), Call(skinMenu, nameof(GameObject.SetActive), true));
            // Place selects the skin first, then hides the start menu (which also hides the skin
            // menu nested in it), shows the place menu and enables the spawner.
            ButtonObj("Place", skinMenu, Call(ss, nameof(SkinSlider.SelectSkin)), Call(startMenu, nameof(GameObject.SetActive), false),
                Call(placeMenu, nameof(GameObject.SetActive), true), Call(spawn, "set_enabled", true));
            // Ready is the online counterpart: the chosen skin goes to Matchmaking and only the
            // skin menu is hidden.
            ButtonObj("Ready", skinMenu, Call(ss, nameof(SkinSlider.SelectSkin)), Call(mm, nameof(Matchmaking.ChooseSkin)),
                Call(skinMenu, nameof(GameObject.SetActive), false));

            // Online search: at random, or by a friend's name with the friend search box.
            GameObject waiting = Ui("Waiting Panel", canvas, false);
            TextMeshProUGUI waitingText = Label("Waiting Text", waiting);
            ButtonObj("Cancel", waiting, Call(mm, nameof(Matchmaking.cancelSearch)));
            GameObject friendWaiting = Ui("Friend Waiting Panel", canvas, false);
            TextMeshProUGUI friendWaitingText = Label("Friend Waiting Text", friendWaiting);
            // Unlike Cancel, CancelFriend also hides its own panel after cancelling.
            ButtonObj("CancelFriend", friendWaiting, Call(mm, nameof(Matchmaking.cancelSearch)), Call(friendWaiting, nameof(GameObject.SetActive), false));
            // Online search at random: online on, friend mode off, then FindOpponent.
            ButtonObj("Online", modeMenu, Call(ss, nameof(SkinSlider.isOnline), true), Call(mm, nameof(Matchmaking.IsFriend), false),
                Call(mm, nameof(Matchmaking.FindOpponent)));
            GameObject search = Ui("Friend Search", modeMenu);
            InputDropDownHelper helper = search.AddComponent<InputDropDownHelper>();
            TMP_InputField friendInput = Ui("FriendName", search).AddComponent<TMP_InputField>();
            // Typing in FriendName calls UpdateDropdownList and choosing in FriendDropdown calls
            // SetTextFromDropDown, so type FriendName and choose FriendDropdown 0 drive the search
            // box.
            friendInput.onValueChanged.AddPersistentListener(helper, nameof(InputDropDownHelper.UpdateDropdownList));
            TMP_Dropdown dropdown = Ui("FriendDropdown", search).AddComponent<TMP_Dropdown>();
            dropdown.captionText = Label("Caption", dropdown.gameObject);
            dropdown.onValueChanged.AddPersistentListener(helper, nameof(InputDropDownHelper.SetTextFromDropDown));
            Set(helper, "profile", profile);
            Set(helper, "inputField", friendInput);
            Set(helper, "dropDown", dropdown);
            // The friend waiting panel is shown after Matchmaking.FindFriend runs.
            ButtonObj("FindFriend", search, Call(ss, nameof(SkinSlider.isOnline), true), Call(mm, nameof(Matchmaking.FindFriend)),
                Call(friendWaiting, nameof(GameObject.SetActive), true));

            // Chat parts.
            GameObject chat = Ui("Chat", startMenu);
            chat.AddComponent<ChatAppIdCheckerUI>().Description = Ui("Chat Warning", chat).AddComponent<Text>();
            ChatGui chatGui = Ui("Chat Gui", chat).AddComponent<ChatGui>();
            chatGui.CurrentChannelText = Ui("Current Channel", chat).AddComponent<Text>();
            GameObject channel = Ui("Channel", chat);
            Ui("Channel Name", channel).AddComponent<Text>();
            channel.AddComponent<IgnoreUiRaycastWhenInactive>();
            // SetChannel runs while the scene is built, after the Channel Name text exists.
            channel.AddComponent<ChannelSelector>().SetChannel("General");

            // After an opponent is found: names and icons, then the skin or the colour.
            GameObject colourOrSkin = Ui("Colour Or Skin", startMenu, false);
            colourOrSkin.AddComponent<ColourOrSkin>();
            GameObject statePanel = Ui("State Panel", colourOrSkin);
            Label("State Text", statePanel, "Opponent found");
            Label("State Choosing", statePanel, "...");
            GameObject colourPanel = Ui("Colour Panel", colourOrSkin, false);
            // White passes false to ChooseColour and Black passes true.
            ButtonObj("White", colourPanel, Call(mm, nameof(Matchmaking.ChooseColour), false));
            ButtonObj("Black", colourPanel, Call(mm, nameof(Matchmaking.ChooseColour), true));

            // Placing and playing.
            GameObject info = Ui("Info Panel", placeMenu);
            Label("Tap Info", info, "Tap, or press F, to place the board");
            // Adjust Info starts hidden while Tap Info shows; both sit on the Info Panel that
            // ObjectSpawn receives as infoPanel.
            Label("Adjust Info", info, "Move the board, then join the game", false);
            // The movement buttons start hidden; ObjectSpawn receives this object as
            // placementButtons.
            GameObject buttons = Ui("Placement Buttons", placeMenu, false);
            BoardMovement movement = buttons.AddComponent<BoardMovement>();
            Set(movement, "matchmaking", mm);
            Set(movement, "ss", ss);
            // The codes are passed as they stand. On press, ButtonType is set before
            // TogglePressed(true), and release sends TogglePressed(false); hold TurnLeft 1 thus
            // calls ButtonType("rleft"), TogglePressed(true), then about a second of frames later
            // TogglePressed(false).
            foreach ((string name, string type) in new[] { ("MoveLeft", "left"), ("MoveRight", "right"), ("MoveForward", "forward"), ("MoveBack", "back"),
                ("TurnRight", "rright"), ("TurnLeft", "rleft"), ("ScaleUp", "sup"), ("ScaleDown", "sdown") })
            {
                HoldButton hold = Ui(name, buttons).AddComponent<HoldButton>();
                hold.onPress.AddPersistentListener(movement, nameof(BoardMovement.ButtonType), type);
                hold.onPress.AddPersistentListener(movement, nameof(BoardMovement.TogglePressed), true);
                hold.onRelease.AddPersistentListener(movement, nameof(BoardMovement.TogglePressed), false);
            }
            ButtonObj("JoinGame", buttons, Call(movement, nameof(BoardMovement.onClick)));
            // ResetButton and StartGame live on the Placement Buttons object itself.
            ButtonObj("Reset", buttons, Call(buttons.AddComponent<ResetButton>(), nameof(ResetButton.OnClick)));
            ButtonObj("StartGame", buttons, Call(buttons.AddComponent<StartGame>(), nameof(StartGame.OnClick)));
            Set(spawn, "ss", ss);
            Set(spawn, "infoPanel", info);
            Set(spawn, "placementButtons", buttons);
            // objectSpawned holds the board prefab, built here with its plane prefab and every
            // skin's piece prefabs.
            spawn.objectSpawned = BoardPrefab();

            GameObject turnPanel = Ui("Turn Panel", placeMenu);
            turnPanel.AddComponent<Animator>();
            Label("Turn Text", turnPanel);
            GameObject checkPanel = Ui("Check Panel", placeMenu);
            // End Game stays hidden; Matchmaking gets it as endGameHolder.
            GameObject endGame = Ui("End Game", canvas, false);
            GameObject result = Ui("Result", endGame);
            Picture("Winner Icon", Ui("Winner Frame", result));
            Label("Winner Text", result);
            ButtonObj("Quit", endGame, Call(mm, nameof(Matchmaking.Quit)));
            // Only the AddFriend button's GameObject is kept, to hand to Matchmaking as
            // addFriendButton.
            GameObject addFriend = ButtonObj("AddFriend", endGame, Call(mm, nameof(Matchmaking.AddOpponentToFriendList))).gameObject;

            Set(mm, "profile", profile);
            Set(mm, "pni", pni);
            Set(mm, "friendWaitingText", friendWaitingText);
            Set(mm, "friendNameInput", friendInput);
            Set(mm, "waitingStatusPanel", waiting);
            Set(mm, "friendWaitingStatusPanel", friendWaiting);
            Set(mm, "startMenu", startMenu);
            Set(mm, "skinMenu", skinMenu);
            Set(mm, "placeMenu", placeMenu);
            Set(mm, "colourOrSkin", colourOrSkin);
            // You and Opponent sit under Colour Or Skin, each holding a name label, an icon and an
            // Animator given as anim1 and anim2.
            GameObject you = Ui("You", colourOrSkin), opponent = Ui("Opponent", colourOrSkin);
            Set(mm, "youNameHolder", Label("You Name", you).gameObject);
            Set(mm, "youIconHolder", Picture("You Icon", you).gameObject);
            Set(mm, "opponentNameHolder", Label("Opponent Name", opponent).gameObject);
            Set(mm, "opponentIconHolder", Picture("Opponent Icon", opponent).gameObject);
            // The p-prefixed holders are a second set of name and icon tags on the Place Menu,
            // separate from those on Colour Or Skin.
            Set(mm, "pyouNameHolder", Label("Player Name Tag", placeMenu).gameObject);
            Set(mm, "pyouIconHolder", Picture("Player Icon Tag", placeMenu).gameObject);
            Set(mm, "popponentNameHolder", Label("Opponent Name Tag", placeMenu).gameObject);
            Set(mm, "popponentIconHolder", Picture("Opponent Icon Tag", placeMenu).gameObject);
            // pyouTurn and popponentTurn are accessible from here, so they are set directly rather
            // than through Set.
            mm.pyouTurn = Label("Your Turn", placeMenu, "Your turn").gameObject;
            mm.popponentTurn = Label("Opponent Turn", placeMenu, "Opponent's turn").gameObject;
            Set(mm, "endGameHolder", endGame);
            Set(mm, "checkPanel", checkPanel);
            Set(mm, "addFriendButton", addFriend);
            Set(mm, "waitingText", waitingText);
            Set(mm, "anim1", you.AddComponent<Animator>());
            Set(mm, "anim2", opponent.AddComponent<Animator>());
            Set(mm, "statePanel", statePanel);
            Set(mm, "colourPanel", colourPanel);
            // Matchmaking gets the same SkinSlider as ObjectSpawn and BoardMovement.
            Set(mm, "ss", ss);
        }
    }
}
