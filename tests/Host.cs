using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, as in Unity, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays Unity's part for a test, as the example does: a fresh player with an empty settings store
/// and data folder, scenes, frames, button presses, touches and messages.
/// </summary>
public abstract class Host
{
    protected Host()
    {
        EngineHost.Reset();
        PhotonServer.Reset();
        PlayerPrefs.DeleteAll();
        PlayFabAuthenticator.EnablePro = false;
        OfflineMode.offlineMode = false;
        OfflineMode.offlineModeTimeTrial = false;
        TrackDesigner.trackDesigner = false;
        RaceControl.state = RaceState.PRE_START;
        VR_Settings.vrEnabled = false;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "RC_Simulator_Tests", Guid.NewGuid().ToString("N"));
    }

    protected static void Open(string scene)
    {
        SceneManager.LoadScene(scene);
        EngineHost.Frames(2);
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static GameObject Quad => GameObject.Find("Quad_250(Clone)");

    /// <summary>Free flight from the menu, as its button does, a few frames in, with these settings saved first.</summary>
    protected static void FreeFlight(params (string key, int value)[] settings) => FreeFlightOn(1, 1, settings);

    /// <summary>Free flight as above, on the scene and built-in track chosen in the menu's lists, 1 to 3.</summary>
    protected static void FreeFlightOn(int scene, int track, params (string key, int value)[] settings)
    {
        Open("UI");
        foreach (var (key, value) in settings) PlayerPrefs.SetInt(key, value);
        var menu = Find<SceneTrackSelection>("SceneTrackSelection");
        menu.sceneSelection.value = scene - 1;
        menu.trackSelection.value = track - 1;
        menu.FreeFlightButtonPressed();
        EngineHost.Frames(2);
    }

    /// <summary>In "Scene_Main", only this scenery and this track (null for none) show, with this many gates.</summary>
    protected static void AssertShown(string scenery, string track, int gates)
    {
        foreach (string name in new[] { "Park", "Water_Park", "Basement", "Track_1", "Track_2", "Track_3" })
            Assert.Equal(name == scenery || name == track, GameObject.Find(name) != null);
        Assert.Equal(gates, GameObject.FindGameObjectsWithTag("gates").Length);
    }

    /// <summary>A finger on the stick, dx and dy from its centre in stick ranges, then lifted or held.</summary>
    protected static void Drag(string stick, float dx, float dy, bool lift = false)
    {
        var js = Find<JoystickOnScreen>(stick);
        Vector3 centre = js.transform.position - new Vector3(js.m_HorizontalVirtualAxis, js.m_VerticalVirtualAxis, 0f) * js.MovementRange;
        var touch = new PointerEventData(null) { position = centre + new Vector3(dx, dy, 0f) * js.MovementRange };
        js.OnDrag(touch);
        if (lift) js.OnPointerUp(touch);
    }

    /// <summary>A private field of a script, as the inspector shows it.</summary>
    protected static T Field<T>(object script, string name) =>
        (T)script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(script);
}
