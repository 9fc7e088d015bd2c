using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using RC_Simulator;

/// <summary>
/// Starts free flight (freeFlight 1) or a time trial (0) without the network: carries the scene,
/// track and laps to where the race code reads them, loads "Scene_Main" and spawns the quad on the
/// start position. A custom track comes with scene and track 0 and its name, and its gates are
/// placed from its file, in the scenery they were designed in.
/// </summary>
public class OfflineMode
{
    public static bool offlineMode;
    public static bool offlineModeTimeTrial;
    public static GameObject quad;
    private static string customTrackName = "";
    private static Vector3 startPosition = new Vector3(0f, 0.5f, 0f);

    public static void PlayOffline(int freeFlight, int scene, int track, int laps, string customTrack)
    {
        offlineMode = true;
        offlineModeTimeTrial = freeFlight == 0;
        NetworkManager.sceneSelected = scene;
        NetworkManager.trackSelected = track;
        NetworkManager.totalLaps = laps;
        customTrackName = customTrack;
        // Unity finishes loading later in the frame, so the quad is spawned once the scene is in.
        SceneManager.sceneLoaded += SpawnQuad;
        SceneManager.LoadScene("Scene_Main");
    }

    private static void SpawnQuad(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= SpawnQuad;
        if (customTrackName != "")
        {
            PlaceGates(customTrackName);
        }
        quad = Object.Instantiate(Resources.Load<GameObject>("Quad_250"), startPosition, Quaternion.identity);
        // The race flow is the online room's, so it stays off.
        quad.GetComponent<RaceControl>().enabled = false;
    }

    /// <summary>
    /// Places the gates of a file that TrackDesignerProcessing.SaveGates wrote, as OpenGates
    /// places them: slots 1 to length - 2, named GateP_n with the gate body Gate_n.
    /// </summary>
    private static void PlaceGates(string trackName)
    {
        CustomTrackDatabase track;
        using (FileStream stream = new FileStream(Application.persistentDataPath + "/gates_" + trackName + ".xml", FileMode.Open))
        {
            XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
            track = new XmlSerializer(typeof(CustomTrackDatabase)).Deserialize(reader) as CustomTrackDatabase;
        }
        // Slot 1 gives the scene of the whole track, as in TrackDesignerProcessing.OpenGates.
        NetworkManager.sceneSelected = track.list[1].scene;
        string[] prefabs = { "Gate_Simple_Variant", "GateOther_Variant", "GateSide_Variant" };
        Vector3 baseRotation = Quaternion.Euler(-90, 180, 0).eulerAngles;
        for (int g = 1; g <= track.list.Count - 2; g++)
        {
            CustomTrackEntry gate = track.list[g];
            GameObject gateObj = Object.Instantiate(Resources.Load<GameObject>(prefabs[(int)gate.typeOfGate]), gate.position, Quaternion.Euler(gate.rotation + baseRotation));
            gateObj.transform.localScale = gate.scale * 100;
            gateObj.GetComponent<Renderer>().material.color = gate.color;
            gateObj.name = "GateP_" + g;
            gateObj.transform.GetChild(0).gameObject.name = "Gate_" + g;
            gateObj.transform.GetChild(1).gameObject.name = "GateArrow_" + g;
        }
    }
}
