/*
 * Toggles the scene between normal play and a track-editing mode, chosen once in Start from a
 * static flag set before the scene loads. In editing mode the play and joystick canvases are
 * hidden, and the track canvas, designer camera and TrackDesignerProcessing component are enabled.
 * ExitDesigner deletes the placed gates, restores play mode and loads the "UI" scene.
 */
using UnityEngine;
using SimpleFileBrowser;
using UnityEngine.SceneManagement;

/// <summary>
/// Marked serializable so Unity's serializer can store these public fields.
/// </summary>
[System.Serializable]
public class CustomTrackEntry{
    public string name;
    public int scene;
    public int gateNumber;
    public TypeOfGate typeOfGate;
    public Vector3 position;
    public Vector3 rotation;
    public Vector3 scale;
    public Color color;
}
public class TrackDesigner : MonoBehaviour
{
    string gateName = "Gate";
    

    public static TrackDesigner ins;
    /// <summary>
    /// Static, so the value survives scene loads; it is read only in Start.
    /// </summary>
    public static bool trackDesigner = false;

    public GameObject mainCanvas;
    public GameObject joystickCanvas;
    public GameObject trackCanvas;
    public GameObject cameraTrackDesigner;

    private void Awake() {
        ins = this;
    }

    void Start()
    {
        if(trackDesigner){
            EnableTrackDesigner();
        }else{
            DisableTrackDesigner();
        }
    }

    void DisableTrackDesigner(){
        mainCanvas.SetActive(true);
        joystickCanvas.SetActive(true);
        trackCanvas.SetActive(false);
        cameraTrackDesigner.SetActive(false);
        GetComponent<TrackDesignerProcessing>().enabled = false;
    }

    void EnableTrackDesigner(){
        // No built-in track; TrackDesignerProcessing shows the scenery its dropdown picks.
        GamePlay.ShowSceneAndTrack(0, 0);
        mainCanvas.SetActive(false);
        joystickCanvas.SetActive(false);
        trackCanvas.SetActive(true);
        cameraTrackDesigner.SetActive(true);
        GetComponent<TrackDesignerProcessing>().enabled = true;
    }

    public void ExitDesigner(){
        GetComponent<TrackDesignerProcessing>().DeleteAllGates();
        DisableTrackDesigner();
        trackDesigner = false;
        SceneManager.LoadScene("UI");
        // LoadScene completes on the next frame, so this flag is set before the "UI" scene starts.
        SceneTrackSelection.loadGates = true;
    }
    
}
