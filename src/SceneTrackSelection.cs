/*
 * Runs the offline track-selection menu. The scene, track and lap dropdowns feed the free-flight
 * and time-lapse buttons, which store the choices in PlayerPrefs and start
 * OfflineMode.PlayOffline. Free accounts may only start scene 0 with track 0; other choices show
 * the Pro warning instead. The track dropdown lists three built-in tracks followed by any saved
 * gates_*.xml files. LoadCustomGates rebuilds that list when the "UI" scene loads or when the
 * static loadGates flag is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Xml.Serialization;
using System.IO;

public class SceneTrackSelection : MonoBehaviour
{

    /// <summary>
    /// One preview per scene option; Update indexes it by the scene dropdown value, 0 to 2.
    /// </summary>
    public GameObject[] Images = new GameObject[3];


    public GameObject freeFlightButton;
    public GameObject timeLapseButton;
    public GameObject playOfflineButton;
    private string scene_name;
    private int laps = 1;
    public Dropdown sceneSelection;
    public Dropdown trackSelection;
    public Dropdown lapSelection;
    public GameObject ProFeaturesWarning;
    private string gateNamePrefix = "gates_";
    /// <summary>
    /// When set elsewhere, the next Update rebuilds the track list; LoadCustomGates clears it
    /// again.
    /// </summary>
    public static bool loadGates = false;
    // Start is called before the first frame update
    void Start()
    {
        scene_name = "Scene_Main";
        ProFeaturesWarning.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayFabAuthenticator.EnablePro)
        {
            ProFeaturesWarning.SetActive(false);
        }

        // Only the image at the selected index is activated; a scene value outside 0 to 2 hides
        // all three.
        for (int i = 0; i <= 2; i++)
        {
            if (sceneSelection.value == i)
            {
                Images[sceneSelection.value].SetActive(true);
            }
            else
            {
                Images[i].SetActive(false);
            }
        }

        if(loadGates)
        {
            LoadCustomGates();
        }
    }

    private void OnEnable()
    {
        Debug.Log("On Enabled Called");
        // Subscribing only while enabled means the handler runs only for an active menu; OnDisable
        // removes it again.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        Debug.Log("On Disabled Called");
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Debug.Log("Scene Loaded: " + scene.name);
        if(scene.name == "UI")
        {
            LoadCustomGates();
        }
    }

    public void OfflineButtonPressed()
    {
        timeLapseButton.SetActive(true);
        freeFlightButton.SetActive(true);
        playOfflineButton.SetActive(false);
    }

    public void FreeFlightButtonPressed()
    {
        // laps must be resolved here because it is written to PlayerPrefs and passed to
        // PlayOffline below.
        AssignLapsFromDropdown();

        if (CheckEnablePro())
        {
            ProFeaturesWarning.SetActive(false);
            PlayerPrefs.SetInt("OnlineMode", 0);
            // FreeFlight is 1 here and 0 in TimeLapseButtonPressed, and the first PlayOffline
            // argument differs the same way.
            PlayerPrefs.SetInt("FreeFlight", 1);
            PlayerPrefs.SetInt("Laps", laps);
            PlayerPrefs.SetInt("Scene", sceneSelection.value + 1);
            // Track is stored one-based, even when a custom track is selected.
            PlayerPrefs.SetInt("Track", trackSelection.value + 1);
            // Indices 0 to 2 are the built-in tracks, passed one-based along with the scene.
            // Higher indices are custom gate files, passed by their option text with scene and
            // track 0; index 3 is the first custom name added by LoadCustomGates.
            if (trackSelection.value <= 2)
            {
                OfflineMode.PlayOffline(1, sceneSelection.value + 1, trackSelection.value + 1, laps, "");
            }
            else
            {
                OfflineMode.PlayOffline(1, 0, 0, laps, trackSelection.options[trackSelection.value].text);
            }
        }
        else
        {
            ProFeaturesWarning.SetActive(true);
        }
    }

    public void TimeLapseButtonPressed()
    {
        AssignLapsFromDropdown();

        if (CheckEnablePro())
        {
            ProFeaturesWarning.SetActive(false);
            PlayerPrefs.SetInt("OnlineMode", 0);
            PlayerPrefs.SetInt("FreeFlight", 0);
            PlayerPrefs.SetInt("Laps", laps);
            PlayerPrefs.SetInt("Scene", sceneSelection.value + 1);
            PlayerPrefs.SetInt("Track", trackSelection.value + 1);
            // Same built-in versus custom split as in FreeFlightButtonPressed, with mode 0 instead
            // of 1.
            if (trackSelection.value <= 2)
            {
                OfflineMode.PlayOffline(0, sceneSelection.value + 1, trackSelection.value + 1, laps, "");
            }
            else
            {
                OfflineMode.PlayOffline(0, 0, 0, laps, trackSelection.options[trackSelection.value].text);
            }
        }
        else
        {
            ProFeaturesWarning.SetActive(true);
        }
    }

    public void TrackDesignerButtonPressed()
    {
        // The static flag is set before loading Scene_Main so that it is already set when that
        // scene starts.
        TrackDesigner.trackDesigner = true;
        SceneManager.LoadScene("Scene_Main");
    }

    private void AssignLapsFromDropdown()
    {
        // Maps the lap option to 1, 5 or 10 laps; any other index keeps the previous value, which
        // starts at 1.
        switch (lapSelection.value)
        {
            case 0:
                laps = 1;
                break;

            case 1:
                laps = 5;
                break;

            case 2:
                laps = 10;
                break;
        }
    }

    private bool CheckEnablePro()
    {
        bool returnValue = false;

        // Pro accounts may start any combination; free accounts only the first scene with the
        // first track.
        if (PlayFabAuthenticator.EnablePro == false)
        {
            if ((sceneSelection.value == 0) && (trackSelection.value == 0))
            {
                returnValue = true;
            }
            else
            {
                returnValue = false;
            }
        }
        else
        {
            returnValue = true;
        }

        return returnValue;
    }

    public void LoadCustomGates()
    {
        DirectoryInfo d = new DirectoryInfo(Application.persistentDataPath + "/");
        // Searches Application.persistentDataPath for gates_*.xml; with no matches, the list still
        // gets the three built-in tracks.
        FileInfo[] files = d.GetFiles(gateNamePrefix + "*.xml");
        if (files != null)
        {
            List<string> gateNames = new List<string>();
            // The options are rebuilt from scratch, so repeated loads do not duplicate custom
            // entries.
            trackSelection.ClearOptions();

            for (int i = 1; i <= 3; i++)
            {
                gateNames.Add("Track " + i.ToString());
            }

            

            foreach (FileInfo file in files)
            {
                Debug.Log("File Names: " + file.Name);
                // Removes the ".xml" suffix and the "gates_" prefix. For example, "gates_Loop.xml"
                // becomes "Loop".
                string gateName = file.Name.Remove(file.Name.Length - 4).Substring(gateNamePrefix.Length);
             
                gateNames.Add(gateName);
            }
            // The three built-ins must come first, because the play buttons treat every index
            // above 2 as a custom gate name.
            trackSelection.AddOptions(gateNames);
        }

        // Clearing the flag stops Update from rescanning the directory on every frame.
        loadGates = false;
    }
}
