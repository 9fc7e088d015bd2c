/*
 * Drives the menu's NetworkManager and the race in "Scene_Main" against PhotonServer, which acts
 * for the other clients: it creates their rooms and joins and removes their players, while the
 * tests deliver those players' RPCs through PhotonView.Receive. Lobby connects and steps one
 * frame, after which the client is in the lobby; rooms can then be listed, created or joined, and
 * entering a room needs two more frames to load the race scene and spawn the quad.
 * RaceWithSecondPilot and Lap build on Lobby so the race tests begin from a running race.
 */
using ExitGames.Client.Photon;
using RC_Simulator;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 8 and 9: the lobby and the race over the Photon stand-in.</summary>
public class MultiplayerTests : Host
{
    /// <summary>
    /// The one frame after Connect_Server is what every test here waits for before reading or using
    /// the lobby.
    /// </summary>
    static NetworkManager Lobby()
    {
        Open("UI");
        var network = Find<NetworkManager>("NetworkManager");
        network.Connect_Server();
        EngineHost.Frames(1);
        return network;
    }

    /// <summary>
    /// Room properties S, T and N carry scenery, track and laps, and the lobby copies of those
    /// three build each room's label; "Ann" creates the room and is already in "Scene_Main" on grid
    /// slot P 1, so whoever joins gets a later slot.
    /// </summary>
    static void RoomOfOtherClient(string name, int scene, bool visible = true) =>
        PhotonServer.CreateRoomOfOtherClient(name, new RoomOptions
        {
            MaxPlayers = 4,
            IsVisible = visible,
            CustomRoomProperties = new Hashtable { { "S", scene }, { "T", 1 }, { "N", 5 } },
            CustomRoomPropertiesForLobby = new[] { "S", "T", "N" }
        }, "Ann", "Scene_Main", new Hashtable { { "P", 1 } });

    /// <summary>This pilot creates a one-lap room and races in it with a second pilot.</summary>
    static PhotonPlayer RaceWithSecondPilot()
    {
        // Default lists give scenery 1, track 1 and one lap. The countdown test shows the timing:
        // 31 s after the second pilot joins the countdown runs and 5 s later the race, so 36 s
        // lands in RACING.
        NetworkManager network = Lobby();
        network.createRoomName.text = "Evening";
        network.CheckProBeforeCreatingRoom();
        EngineHost.Frames(2);
        PhotonPlayer bob = PhotonServer.JoinOtherPlayer("Bob");
        EngineHost.Seconds(36f);
        return bob;
    }

    static void Lap()
    {
        // Track 1 has three gates, so 1, 2, 3 and gate 1 again close one lap; one frame passes
        // after each crossing, as in every gate test.
        foreach (int gate in new[] { 1, 2, 3, 1 })
        {
            Quad.SendMessage("OnTriggerEnter", Find<Collider>("Gate_" + gate));
            EngineHost.Frames(1);
        }
    }

    [Fact]
    public void ConnectingJoinsTheLobbyListsOtherClientsRoomsWithTheirLabelsAndJoinEntersTheRoomTheCaptionShows()
    {
        // Once connected, the enable button hides while the disable button and the settings group
        // show.
        NetworkManager network = Lobby();
        Assert.True(PhotonNetwork.insideLobby);
        Assert.False(network.enableNetworkButton.gameObject.activeSelf);
        Assert.True(network.disableNetworkButton.gameObject.activeSelf);
        Assert.True(network.multiplayerSettingsGroup.gameObject.activeSelf);

        // Labels read name / scenery / track / laps, and scenery 2 adds "PRO ONLY"; the invisible
        // "Secret" is left out, so two entries show in creation order.
        RoomOfOtherClient("Noon", 1);
        RoomOfOtherClient("Dusk", 2);
        RoomOfOtherClient("Secret", 1, visible: false);
        Assert.Equal(new[] { "Noon / Park / Track 1 / Laps 5", "Dusk / Water Park / Track 1 / Laps 5 / PRO ONLY" },
            network.roomListUI.options.ConvertAll(o => o.text));

        // The caption shows the first entry, and join_room joins the room it names, here "Noon",
        // with no frame needed.
        Assert.Equal("Noon / Park / Track 1 / Laps 5", network.roomListUI.captionText.text);
        network.join_room();
        Assert.Equal("Noon", PhotonNetwork.room.Name);
    }

    [Fact]
    public void CreatingARoomLoadsTheRaceSceneWithTheRoomsLapsSceneryAndTrackAndSpawnsTheQuadOnItsGridSlot()
    {
        PlayFabAuthenticator.EnablePro = true;
        NetworkManager network = Lobby();
        // Value 1 in each list means 5 laps, the second scenery and the second track: N is 5,
        // Water_Park shows with Track_2's four gates, and as master on slot 1 the quad spawns near
        // (1, 0.5, 0) and waits for pilots.
        network.totalLapsUI.value = 1;
        network.sceneListUI.value = 1;
        network.trackListUI.value = 1;
        network.createRoomName.text = "Evening";
        network.CheckProBeforeCreatingRoom();
        EngineHost.Frames(2);
        Assert.Equal("Evening", PhotonNetwork.room.Name);
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Equal(5, PhotonNetwork.room.CustomProperties["N"]);
        Assert.Equal("Scene_Main", SceneManager.GetActiveScene().name);
        Assert.Equal(5, NetworkManager.totalLaps);
        AssertShown("Water_Park", "Track_2", 4);
        Assert.True((Quad.transform.position - new Vector3(1f, 0.5f, 0f)).magnitude < 0.1f);
        Assert.Equal("Waiting for pilots to join", Find<Text>("Common_Messages").text);
    }

    [Fact]
    public void AFreeAccountIsRefusedAProOnlyRoomWhenCreatingAndWhenJoining()
    {
        // Without Pro, scenery index 1 shows the Pro warning instead of creating; joining "Dusk"
        // (scenery 2), which is created first and so listed and captioned first, is refused the
        // same way.
        NetworkManager network = Lobby();
        network.sceneListUI.value = 1;
        network.CheckProBeforeCreatingRoom();
        Assert.True(network.EnableProWarning.activeSelf);
        Assert.False(PhotonNetwork.inRoom);

        RoomOfOtherClient("Dusk", 2);
        RoomOfOtherClient("Noon", 1);
        network.join_room();
        Assert.True(network.EnableProWarning.activeSelf);
        Assert.False(PhotonNetwork.inRoom);
    }

    [Fact]
    public void ANameInUseAndAMissingRoomShowTheirMessagesInTheMenuUntilTheNextCreate()
    {
        NetworkManager network = Lobby();
        // Creating with a name already taken shows the name-in-use message a frame later; a hidden
        // join of a name with no room shows "Game does not exist" and stays outside any room.
        RoomOfOtherClient("Noon", 1);
        network.createRoomName.text = "Noon";
        network.create_room();
        EngineHost.Frames(1);
        Assert.Equal("Room name is being used now. Use another name for to create new room.", network.errorJoiningCreatingRoomText.text);

        network.Join_Hidden_Check(true);
        network.joinHiddenName.GetComponent<InputField>().text = "Nowhere";
        network.join_room();
        EngineHost.Frames(1);
        Assert.Equal("Game does not exist", network.errorJoiningCreatingRoomText.text);
        Assert.False(PhotonNetwork.inRoom);

        // A successful create clears the static error at once, before any frame, and enters the
        // new room.
        network.createRoomName.text = "Evening";
        network.create_room();
        Assert.Equal("", NetworkManager.errorJoiningCreatingRoom);
        Assert.Equal("Evening", PhotonNetwork.room.Name);
    }

    [Fact]
    public void AHiddenRoomIsJoinedByItsTypedNameAndThePilotSpawnsOnTheNextSlot()
    {
        NetworkManager network = Lobby();
        // Join_Hidden_Check(true) hides the room list so the name is typed instead; the joiner is
        // not master and, with Ann on slot 1, spawns on slot 2 at (0.5, 0.5, 0).
        RoomOfOtherClient("Secret", 1, visible: false);
        network.Join_Hidden_Check(true);
        Assert.False(network.dropDown.gameObject.activeSelf);
        network.joinHiddenName.GetComponent<InputField>().text = "Secret";
        network.join_room();
        EngineHost.Frames(2);
        Assert.Equal("Secret", PhotonNetwork.room.Name);
        Assert.False(PhotonNetwork.isMasterClient);
        Assert.Equal("Scene_Main", SceneManager.GetActiveScene().name);
        Assert.True((Quad.transform.position - new Vector3(0.5f, 0.5f, 0f)).magnitude < 0.1f);

        // Bob takes slot 3; this pilot leaves and joins again, and gets the free slot 2, not Bob's.
        PhotonServer.JoinOtherPlayer("Bob").SetCustomProperties(new Hashtable { { "P", 3 } });
        // ExitScene returns to the menu, so the menu's NetworkManager is looked up again. On
        // return Ann, Bob and this pilot make three players, and the lowest free slot is 2 again
        // since Bob holds 3.
        Find<ui_scripts>("HUD").ExitScene();
        EngineHost.Frames(1);
        network = Find<NetworkManager>("NetworkManager");
        network.Join_Hidden_Check(true);
        network.joinHiddenName.GetComponent<InputField>().text = "Secret";
        network.join_room();
        EngineHost.Frames(2);
        Assert.Equal(3, PhotonNetwork.playerList.Length);
        Assert.True((Quad.transform.position - new Vector3(0.5f, 0.5f, 0f)).magnitude < 0.1f);
    }

    [Fact]
    public void JoinOrCreateMakesARoomWithTheChosenSettingsThatAFreeAccountRacesIn()
    {
        // join_or_create_room with the default lists makes a room on scenery 1 with one lap, and a
        // free account still enters the race scene.
        NetworkManager network = Lobby();
        network.createRoomName.text = "Quick";
        network.join_or_create_room();
        EngineHost.Frames(2);
        Assert.Equal("Scene_Main", SceneManager.GetActiveScene().name);
        Assert.Equal(1, PhotonNetwork.room.CustomProperties["S"]);
        Assert.Equal(1, NetworkManager.totalLaps);
    }

    [Fact]
    public void WithASecondPilotTheCountdownRunsToTheRaceAtTheSharedTimeAndClosesTheRoom()
    {
        // With Bob in, 10.5 s later the race is still PRE_START with the pre-start camera and 20
        // seconds left on the message; 20.5 s more reach COUNTDOWN, with the room closed and
        // hidden; 5 s more reach RACING once PhotonNetwork.time passes startTimestamp, showing
        // "GO!" and removing the pre-start camera.
        Lobby().CheckProBeforeCreatingRoom();
        EngineHost.Frames(2);
        PhotonServer.JoinOtherPlayer("Bob");
        EngineHost.Seconds(10.5f);
        Assert.Equal(RaceState.PRE_START, RaceControl.state);
        Assert.True(GameObject.Find("preStartCamera").activeSelf);
        Assert.Equal("Waiting for more pilots\nCountdown starts in: 20 secs.", Find<Text>("Common_Messages").text);
        EngineHost.Seconds(20.5f);
        Assert.Equal(RaceState.COUNTDOWN, RaceControl.state);
        Assert.False(PhotonNetwork.room.IsOpen);
        Assert.False(PhotonNetwork.room.IsVisible);
        Assert.StartsWith("Countdown: ", Find<Text>("Common_Messages").text);
        EngineHost.Seconds(5f);
        Assert.Equal(RaceState.RACING, RaceControl.state);
        Assert.True(PhotonNetwork.time >= RaceControl.startTimestamp);
        Assert.Equal("GO!", Find<Text>("Common_Messages").text);
        Assert.Null(GameObject.Find("preStartCamera"));
    }

    [Fact]
    public void LapsAndTheFinishFillTheStandingsAndThePlaceOnTheHud()
    {
        PhotonPlayer bob = RaceWithSecondPilot();
        Assert.Equal(RaceState.RACING, RaceControl.state);
        // Bob's progress arrives as finished before this pilot crosses gate 1; after that gate the
        // HUD reads "Lap: 1", Bob leads, this pilot is second, and its gate number is 1.
        Quad.GetComponent<PhotonView>().Receive("ReceiveProgress", bob, 1, 1, 0.05, (int)RaceState.FINISHED);
        Quad.SendMessage("OnTriggerEnter", Find<Collider>("Gate_1"));
        EngineHost.Frames(1);
        Assert.Equal("Lap: 1", Find<Text>("Common_Messages").text);
        Assert.Equal(new[] { "Bob", "Pilot" }, new[] { GamePlay.Pl1Name, GamePlay.Pl2Name });
        Assert.Equal("1", GamePlay.Pl2GateNumber);

        // Finishing the one lap puts this pilot in FINISHED behind Bob: sortID holds Bob at 1 and
        // this pilot at 2, the HUD shows the second-place icon, and Bob's name is first.
        Lap();
        Assert.Equal(RaceState.FINISHED, RaceControl.state);
        Assert.Equal(2, GamePlay.playerPosition);
        Assert.Equal(new[] { bob.ID, PhotonNetwork.player.ID }, new[] { GamePlay.sortID[1], GamePlay.sortID[2] });
        Assert.Equal(RaceState.FINISHED, GamePlay.raceStateAll[2]);
        Assert.Equal("1", GamePlay.Pl2Lap);
        Assert.True(Find<ui_scripts>("HUD").Second.enabled);
        Assert.False(Find<ui_scripts>("HUD").First.enabled);
        Assert.Equal("Bob", Find<Text>("Player1Name").text);
    }

    [Fact]
    public void AChatLineReachesEveryPilotWithTheSendersName()
    {
        RaceWithSecondPilot();
        var hud = Find<ui_scripts>("HUD");
        // The sent line shows under the local name "Pilot", and Bob's line, received as an RPC,
        // follows it, each ending in a newline.
        hud.sendChatInputField.text = "gg";
        hud.SendChatButton();
        EngineHost.Frames(1);
        Quad.GetComponent<PhotonView>().Receive("ReceiveChat", PhotonNetwork.playerList[1], "Bob: thanks");
        EngineHost.Frames(1);
        Assert.Equal("Pilot: gg\nBob: thanks\n", hud.receivedChatTextField.text);
    }

    [Fact]
    public void APilotWhoLeavesMidRaceFreesItsSlotButAFinisherStays()
    {
        PhotonPlayer bob = RaceWithSecondPilot();
        PhotonPlayer carl = PhotonServer.JoinOtherPlayer("Carl");
        // Carl, sent as finished, ranks ahead of Bob, still racing. After both leave, only the
        // finisher keeps a place: Bob leaves sortID and the standings names, while Carl stays
        // first.
        Quad.GetComponent<PhotonView>().Receive("ReceiveProgress", bob, 2, 0, 9.0, (int)RaceState.RACING);
        Quad.GetComponent<PhotonView>().Receive("ReceiveProgress", carl, 1, 1, 30.0, (int)RaceState.FINISHED);
        Assert.Equal(new[] { carl.ID, bob.ID }, new[] { GamePlay.sortID[1], GamePlay.sortID[2] });
        PhotonServer.LeaveOtherPlayer(bob);
        PhotonServer.LeaveOtherPlayer(carl);
        EngineHost.Frames(1);
        Assert.DoesNotContain(bob.ID, GamePlay.sortID);
        Assert.Equal(carl.ID, GamePlay.sortID[1]);
        Assert.DoesNotContain("Bob", new[] { GamePlay.Pl1Name, GamePlay.Pl2Name, GamePlay.Pl3Name });
    }

    [Fact]
    public void ExitLeavesTheRoomBackToTheMenuAndDisconnectTurnsTheNetworkButtonsOffline()
    {
        RaceWithSecondPilot();
        // Exit keeps the connection: back in "UI" outside any room but still in the lobby;
        // DisconnectPhotonNetwork then brings back the offline buttons.
        Find<ui_scripts>("HUD").ExitScene();
        EngineHost.Frames(1);
        Assert.Equal("UI", SceneManager.GetActiveScene().name);
        Assert.False(PhotonNetwork.inRoom);
        Assert.True(PhotonNetwork.insideLobby);

        var network = Find<NetworkManager>("NetworkManager");
        network.DisconnectPhotonNetwork();
        EngineHost.Frames(1);
        Assert.True(network.enableNetworkButton.gameObject.activeSelf);
        Assert.False(network.disableNetworkButton.gameObject.activeSelf);
        Assert.False(network.multiplayerSettingsGroup.gameObject.activeSelf);
    }
}
