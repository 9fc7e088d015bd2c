/*
 * Starts offline flights from the menu's SceneTrackSelection, then checks what "Scene_Main" shows,
 * how laps count as gate trigger messages are sent to the quad, and how the Pro check stops a free
 * account. The menu's lists are zero-based, so index 2 is the third entry, and a track file saved
 * under persistentDataPath joins the track list after the three built-in tracks.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 6: free flight and the time trial from the menu, the Pro check and custom tracks.</summary>
public class OfflineTests : Host
{
    static void GateCrossed(int gate) => Quad.SendMessage("OnTriggerEnter", Find<Collider>("Gate_" + gate));

    [Fact]
    public void WithProTheChosenSceneryAndTrackAreTheOnesFlownAndALapCountsThroughItsGates()
    {
        // Scenery 3 and track 3 need Pro; Basement shows with Track_3's five gates, and gates 1 to
        // 5 then 1 again make one lap.
        PlayFabAuthenticator.EnablePro = true;
        FreeFlightOn(3, 3);
        AssertShown("Basement", "Track_3", 5);
        foreach (int gate in new[] { 1, 2, 3, 4, 5, 1 })
        {
            GateCrossed(gate);
            EngineHost.Frames(1);
        }
        Assert.Equal(1, GamePlay.lapsFinished);
    }

    [Fact]
    public void FreeFlightFromTheMenuSpawnsAFlyableQuadAndExitReturnsToTheMenuWithTheQuadGone()
    {
        // Free flight is Park with Track_1's three gates, offline mode on without the time trial,
        // and the race script off; a stick pushed 0.4 up lifts the quad above 2 m within a second.
        // After exit the quad is gone and offline mode is off.
        FreeFlight();
        Assert.Equal("Scene_Main", SceneManager.GetActiveScene().name);
        AssertShown("Park", "Track_1", 3);
        Assert.True(OfflineMode.offlineMode);
        Assert.False(OfflineMode.offlineModeTimeTrial);
        Assert.Same(Quad, OfflineMode.quad);
        Assert.False(Quad.GetComponent<RaceControl>().enabled);
        Drag("MobileJoystickLeft", 0f, 0.4f, lift: true);
        EngineHost.Seconds(1f);
        Assert.True(Quad.transform.position.y > 2f);

        Find<ui_scripts>("HUD").ExitScene();
        EngineHost.Frames(1);
        Assert.Equal("UI", SceneManager.GetActiveScene().name);
        Assert.Null(Quad);
        Assert.False(OfflineMode.offlineMode);
    }

    [Theory]
    [InlineData(1, 0)]
    [InlineData(0, 2)]
    public void AFreeAccountSeesTheProWarningForAnyButTheFirstSceneAndTrack(int scene, int track)
    {
        // Either a second scenery or a third track without Pro shows the warning for both buttons,
        // and neither leaves the menu.
        Open("UI");
        var menu = Find<SceneTrackSelection>("SceneTrackSelection");
        menu.sceneSelection.value = scene;
        menu.trackSelection.value = track;
        menu.FreeFlightButtonPressed();
        menu.TimeLapseButtonPressed();
        Assert.True(menu.ProFeaturesWarning.activeSelf);
        Assert.Equal("UI", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ATimeTrialHoldsTheSticksInTheCountdownCountsLapsInOrderAndFinishesWithItsTime()
    {
        Open("UI");
        var menu = Find<SceneTrackSelection>("SceneTrackSelection");
        // Lap index 1 means 5 laps. During the countdown throttle is held at 0 even with the stick
        // up, and "Countdown: 4" shows after one second; 4.1 s later the race starts and throttle
        // follows the stick.
        menu.lapSelection.value = 1;
        menu.TimeLapseButtonPressed();
        EngineHost.Frames(2);
        Assert.True(OfflineMode.offlineModeTimeTrial);
        Assert.Equal(5, RC_Simulator.NetworkManager.totalLaps);
        Text messages = Find<Text>("Common_Messages");

        Drag("MobileJoystickLeft", 0f, 0.4f, lift: true);
        EngineHost.Seconds(1f);
        Assert.Equal(OfflineState.COUNTDOWN, GamePlayOffline.offLineState);
        Assert.Equal("Countdown: 4", messages.text);
        Assert.Equal(0f, Quadcopter_Dynamics.in_throttle);
        EngineHost.Seconds(4.1f);
        Assert.Equal(OfflineState.RACING, GamePlayOffline.offLineState);
        Assert.True(Quadcopter_Dynamics.in_throttle > 0.5f);

        // Gate 3 out of order counts nothing.
        foreach (int gate in new[] { 1, 3, 2, 3, 1 })
        {
            GateCrossed(gate);
            EngineHost.Frames(1);
        }
        // 1, then 3 ignored, then 2, 3 and 1 close lap 1, so the message moves on to lap 2 with
        // the time.
        Assert.Equal(1, GamePlay.lapsFinished);
        Assert.StartsWith("Lap: 2\nTime: ", messages.text);
        // Laps 2 to 5 each take 2, 3 and 1, making five; one more frame shows FINISHED, and the
        // finish text is unchanged a second later, with a time expected below one second to two
        // decimals.
        for (int lap = 2; lap <= 5; lap++)
        {
            foreach (int gate in new[] { 2, 3, 1 })
            {
                GateCrossed(gate);
                EngineHost.Frames(1);
            }
        }
        EngineHost.Frames(1);
        Assert.Equal(OfflineState.FINISHED, GamePlayOffline.offLineState);
        string finish = messages.text;
        EngineHost.Seconds(1f);
        Assert.Equal(finish, messages.text);
        Assert.Matches(@"^Finish!\nTime: 0\.\d\d secs\.$", finish);
    }

    [Fact]
    public void ASavedCustomTrackOpensWithItsGatesWhereTheFilePutsThemInItsSceneryForAPilotWithPro()
    {
        // The file holds four entries, and only the two middle ones, on scenery 2, become gates:
        // GateP_1 in red and GateP_2 at (−4, 1, 40), its scale of 2 showing as 200.
        var track = new CustomTrackDatabase();
        track.list.Add(new CustomTrackEntry());
        track.list.Add(new CustomTrackEntry { scene = 2, typeOfGate = TypeOfGate.cloth, position = new Vector3(4f, 2f, 20f), scale = new Vector3(1f, 1f, 1f), color = new Color(1f, 0f, 0f) });
        track.list.Add(new CustomTrackEntry { scene = 2, typeOfGate = TypeOfGate.simple, position = new Vector3(-4f, 1f, 40f), rotation = new Vector3(0f, 90f, 0f), scale = new Vector3(2f, 2f, 2f), color = Color.white });
        track.list.Add(new CustomTrackEntry());
        using (var file = File.Create(Application.persistentDataPath + "/gates_Loop.xml"))
            new System.Xml.Serialization.XmlSerializer(typeof(CustomTrackDatabase)).Serialize(file, track);
        PlayFabAuthenticator.EnablePro = true;

        Open("UI");
        var menu = Find<SceneTrackSelection>("SceneTrackSelection");
        // The file name after "gates_" becomes the list entry "Loop" at index 3; Water_Park then
        // opens with no built-in track and two gates, Gate_1 tagged "gates", and trackSelected is
        // 0.
        Assert.Equal("Loop", menu.trackSelection.options[3].text);
        menu.trackSelection.value = 3;
        menu.FreeFlightButtonPressed();
        EngineHost.Frames(2);

        AssertShown("Water_Park", null, 2);
        GameObject second = GameObject.Find("GateP_2");
        Assert.Equal(new Vector3(-4f, 1f, 40f), second.transform.position);
        Assert.Equal(new Vector3(200f, 200f, 200f), second.transform.localScale);
        Assert.Equal(new Color(1f, 0f, 0f), GameObject.Find("GateP_1").GetComponent<Renderer>().material.color);
        Assert.True(GameObject.Find("Gate_1").CompareTag("gates"));
        Assert.Equal(0, RC_Simulator.NetworkManager.trackSelected);
    }
}
