/*
 * Runs the example's one-player jobs by sending text commands to the built scene and reading
 * components by object name. The jobs are the name and icon panel, the friends list, the menu
 * animators, the skin slider, board placement and adjustment, single-player play, the chat parts
 * and the separate placement scene. Rebuild resets the host and loads the scene again, so a test
 * can simulate a second run that finds the PlayerPrefs the first one wrote. SelectedIcons lists
 * the sprite names of icons that are both flagged as selected and showing their first child.
 */
using System.Linq;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;
using Xunit;

namespace Tests
{
    /// <summary>The one-player jobs, driven through the example's scene and commands.</summary>
    public class ExampleJobTests : SceneTest
    {
        static void Rebuild()
        {
            Host.Reset();
            Example.SceneBuilder.Load();
        }

        static string[] SelectedIcons()
            => Object.FindObjectsOfType<Icon>().Where(i => i.selected && i.transform.GetChild(0).gameObject.activeSelf).Select(i => i.GetComponent<Image>().sprite.name).ToArray();

        [Fact]
        public void NameAndIconAreChosenThenRestoredOnTheNextRun()
        {
            // The name panel is up after about two seconds, with four icons to choose from.
            Do("wait 2.1");
            Assert.True(Shown("Name Panel"));
            Assert.Equal(4, Object.FindObjectsOfType<Icon>().Length);
            // Typing mirrors the name into Player Name and enables Save. An empty name disables
            // Save, and a Save click then stores no PlayerName key.
            Do("type NameInput Ann");
            Assert.Equal("Ann", TextOf("Player Name"));
            Assert.True(Get<Button>("Save").interactable);
            Do("type NameInput");
            Assert.False(Get<Button>("Save").interactable);
            Do("click Save");
            Assert.False(PlayerPrefs.HasKey("PlayerName"));

            // Clicking the first icon and then the second leaves only the second one, Fox,
            // selected, so the icon choice is exclusive.
            Do("type NameInput Ann", "click IconButton(Clone) 1", "click IconButton(Clone) 2");
            Assert.Equal(new[] { "Fox" }, SelectedIcons());
            // A valid Save hides the panel, sets the Photon nickname and shows the chosen icon.
            Do("click Save");
            Assert.False(Shown("Name Panel"));
            Assert.Equal("Ann", PhotonNetwork.NickName);
            Assert.Equal("Fox", Get<Image>("Active Icon").sprite.name);

            // The nickname is cleared before the rebuild, so the restored name can only come from
            // the saved prefs.
            PhotonNetwork.NickName = "";
            Rebuild();
            Do("wait 2.1");
            Assert.False(Shown("Name Panel"));
            Assert.Equal("Ann", TextOf("Player Name"));
            Assert.Equal("Ann", PhotonNetwork.NickName);
            Assert.Equal("Fox", Get<Image>("Active Icon").sprite.name);
        }

        [Fact]
        public void FriendsLoadFilterAndAreAdded()
        {
            // friendCount is 1, yet both friendName0 and friendName1 are listed, and the next
            // AddFriend writes friendName2. The count therefore acts as the last index used, not
            // the number of friends.
            PlayerPrefs.SetInt("friendCount", 1);
            PlayerPrefs.SetString("friendName0", "Alice");
            PlayerPrefs.SetString("friendName1", "Bob");
            PlayerPrefs.SetInt("friendIcon1", 3);
            Rebuild();
            Do("wait 0.1");
            string Options() => string.Join("|", Get<TMP_Dropdown>("FriendDropdown").options.Select(o => o.text));
            Assert.Equal("Alice|Bob", Options());
            Assert.Equal(new[] { "Alice", "Bob" }, Object.FindObjectsOfType<TMP_Text>().Where(t => t.name == "Friend Name").Select(t => t.text));
            // The filter ignores case, since LI matches Alice. An empty filter brings every friend
            // back.
            Do("type FriendName LI");
            Assert.Equal("Alice", Options());
            Do("type FriendName");
            Assert.Equal("Alice|Bob", Options());
            // Choosing option 1 copies that friend's name into the search field.
            Do("choose FriendDropdown 1");
            Assert.Equal("Bob", Get<TMP_InputField>("FriendName").text);

            Profile profile = Get<Profile>("Start Menu");
            profile.AddFriend("Carol", 2);
            Assert.Equal("Carol", PlayerPrefs.GetString("friendName2"));
            // AlreadyInFriendsList compares case-sensitively, unlike the dropdown filter.
            Assert.True(profile.AlreadyInFriendsList("Carol"));
            Assert.False(profile.AlreadyInFriendsList("carol"));
        }

        [Fact]
        public void PlayAndProfileButtonsDriveTheirAnimators()
        {
            // Each Play click flips the Mode Menu animator's ToOpen flag.
            Do("click Play");
            Assert.True(Get<Animator>("Mode Menu").GetBool("ToOpen"));
            Do("click Play");
            Assert.False(Get<Animator>("Mode Menu").GetBool("ToOpen"));
            Do("click ProfileButton");
            Assert.True(Get<Animator>("Friend Panel").GetBool("OpenProfile"));
        }

        [Fact]
        public void SkinSliderSlidesOnePanelAndStopsAtTheEnds()
        {
            Do("click SinglePlayer", "wait 0.1");
            SkinSlider ss = Get<SkinSlider>("Skin Menu");
            float[] Offsets() => ss.panels.Select(p => ((RectTransform)p.transform).offsetMin.x).ToArray();
            Assert.False(ss.online);
            // Panels sit 800 units apart. SkinLeft on the first panel does nothing, and half a
            // second after SkinRight the middle panel is still on its way.
            Assert.Equal(new[] { 0f, 800f, 1600f }, Offsets());
            Do("click SkinLeft", "wait 1.2");
            Assert.Equal(new[] { 0f, 800f, 1600f }, Offsets());
            Do("click SkinRight", "wait 0.5");
            Assert.InRange(Offsets()[1], 1f, 799f);
            // A 600-pixel leftward swipe moves on from the middle panel to the last. SkinRight
            // there and a 200-pixel swipe both leave the panels where they are.
            Do("swipe 900 900 300 950", "wait 1.2");
            Assert.Equal(new[] { -1600f, -800f, 0f }, Offsets());
            Do("click SkinRight", "wait 1.2", "swipe 300 900 500 900", "wait 1.2");
            Assert.Equal(new[] { -1600f, -800f, 0f }, Offsets());
            // A 600-pixel rightward swipe returns to the middle panel, whose skin Place reports as
            // Wood.
            Do("swipe 300 900 900 900", "wait 1.2", "click Place");
            Assert.Equal(new[] { -800f, 0f, 800f }, Offsets());
            Assert.Equal("Wood", ss.activeSkin);
        }

        [Fact]
        public void BoardIsPlacedAtTheIndicatorResetAndPlacedAgain()
        {
            Do("click SinglePlayer", "click Place");
            // With the AR camera at (2,10,1), the indicator lands straight below it at (2,0,1) and
            // shows its first child.
            GameObject.Find("AR Camera").transform.position = new Vector3(2, 10, 1);
            Do("wait 0.1");
            Transform indicator = GameObject.Find("Placement Indicator").transform;
            Assert.True(new Vector3(2, 0, 1) == indicator.position);
            Assert.True(indicator.GetChild(0).gameObject.activeSelf);

            // A tap puts the board at the indicator, turns off plane detection and swaps the
            // indicator for the adjust hint. Key F then creates exactly one BoardManger.
            Do("tap 100 100", "wait 0.1");
            Assert.True(new Vector3(2, 0, 1) == GameObject.FindGameObjectWithTag("Board").transform.position);
            Assert.False(Get<ARPlaneManager>("AR Session Origin").enabled);
            Assert.False(Shown("Placement Indicator"));
            Assert.True(Shown("Adjust Info"));
            Do("key F", "wait 0.1");
            Assert.Single(Object.FindObjectsOfType<BoardManger>());

            // Reset removes the BoardManger, hides JoinGame and re-enables the spawner, so F can
            // create a board again.
            Do("click Reset", "wait 0.1");
            Assert.Empty(Object.FindObjectsOfType<BoardManger>());
            Assert.False(Shown("JoinGame"));
            Assert.True(Get<ObjectSpawn>("ObjectSpawner").enabled);
            Do("key F", "wait 0.1");
            Assert.Single(Object.FindObjectsOfType<BoardManger>());
        }

        [Fact]
        public void HeldButtonsMoveTurnAndScaleTheBoardWithItsPieces()
        {
            Do("click SinglePlayer", "click Place", "key F", "wait 0.1");
            Transform board = Board.transform, king = Board.Chessmans[4, 0].transform;
            Vector3 kingStart = king.position;
            // One second of MoveRight moves the board about 0.1 on x and the king by the same
            // amount, so the pieces follow the board.
            Do("hold MoveRight 1");
            Assert.InRange(board.position.x, 0.09f, 0.11f);
            Assert.InRange((king.position - kingStart).x, 0.09f, 0.11f);
            // One second of TurnRight turns the board about 20 degrees.
            Do("hold TurnRight 1");
            Assert.InRange(board.rotation.yaw, 19f, 21f);
            // Half a second of ScaleUp grows the board past 1.1 and the tile size past 2.75. The
            // king's world scale stays a quarter of the board's.
            Do("hold ScaleUp 0.5");
            Assert.True(board.localScale.x > 1.1f);
            Assert.True(Board.TileSize > 2.75f);
            Assert.Equal(board.localScale.x * 0.25f, king.lossyScale.x, 3);
        }

        [Fact]
        public void SinglePlayerGameEndsInCheckmateAndQuitReloadsTheScene()
        {
            // Icon key 1 shows as Dog on both name tags in single player.
            PlayerPrefs.SetInt("PlayerPrefsIconKey", 1);
            StartSinglePlayer();
            Assert.Equal("Dog", Get<Image>("Player Icon Tag").sprite.name);
            Assert.Equal("Dog", Get<Image>("Opponent Icon Tag").sprite.name);
            // A two-move mate: white plays (5,1)-(5,2) and (6,1)-(6,3), then black's queen goes
            // from (3,7) to (7,3).
            Move(5, 1, 5, 2); Move(4, 6, 4, 4);
            Move(6, 1, 6, 3); Move(3, 7, 7, 3);
            Assert.Equal("Black Won", TextOf("Winner Text"));
            // Quit reloads the scene after a delay, so the wait must pass before the start menu is
            // back without a board.
            Do("click Quit", "wait 2.1");
            Assert.Empty(Object.FindObjectsOfType<BoardManger>());
            Assert.False(Shown("End Game"));
            Assert.True(Shown("Start Menu"));
        }

        [Fact]
        public void ChatPartsWarnShowAChannelAndLetClicksThrough()
        {
            Do("wait 0.1");
            // With no chat app id the warning shows in red. One frame with an id set clears it,
            // and the id is blanked again at once so the shared settings are as before for later
            // tests.
            Assert.StartsWith("<Color=Red>WARNING", Get<Text>("Chat Warning").text);
            PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat = "chat-app";
            Do("wait 0.1");
            PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat = "";
            Assert.Equal("", Get<Text>("Chat Warning").text);

            Do("click Channel");
            Assert.Equal("General", Get<ChatGui>("Chat Gui").selectedChannelName);

            // The raycast filter lets clicks through only while its object is active.
            IgnoreUiRaycastWhenInactive filter = Get<IgnoreUiRaycastWhenInactive>("Channel");
            Assert.True(filter.IsRaycastLocationValid(new Vector2(), null));
            filter.gameObject.SetActive(false);
            Assert.False(filter.IsRaycastLocationValid(new Vector2(), null));
        }

        [Fact]
        public void TapToPlaceAndPlaceOnPlaneWorkOnASceneOfTheirOwn()
        {
            Host.Reset();
            Example.SceneBuilder.LoadPlacement();
            GameObject indicator = GameObject.Find("Placement Indicator");
            PlaceOnPlane place = Object.FindObjectOfType<PlaceOnPlane>();

            // The first tap spawns the object at (2,0,0), with the indicator at the origin. The
            // second tap moves that same object to (0,0,1), so only one clone exists.
            Do("tap 636 960");
            Assert.True(indicator.activeSelf && indicator.transform.position == new Vector3(0, 0, 0));
            Assert.True(place.spawnedObject.transform.position == new Vector3(2, 0, 0));
            Do("tap 540 1008");
            Assert.True(place.spawnedObject.transform.position == new Vector3(0, 0, 1));
            Assert.Single(Host.SceneObjects(), g => g.name == "Placed Object(Clone)");

            // Without the floor, the indicator hides on the next frame.
            GameObject.Find("Floor").SetActive(false);
            Do("wait 0.1");
            Assert.False(indicator.activeSelf);
        }
    }
}
