/*
 * Drives the track designer from the UI menu and checks gate editing, track files, scene switching
 * and camera navigation. Each test first calls OpenDesigner, which leaves the designer object in a
 * field for the rest of that test. Slider edits go through Hold, which keeps a slider at full for
 * a set time and then releases the mouse, so distances and angles follow from that time. Saved
 * tracks are XML files under Application.persistentDataPath. They are checked on disk, in the
 * designer's open list and in the menu's track list.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Job 7: the track designer, opened from the menu, its gates, its files and its camera.</summary>
public class TrackDesignerTests : Host
{
    TrackDesignerProcessing designer;

    /// <summary>
    /// Presses the menu's designer button and waits two frames for Scene_Main to load before
    /// looking up TrackDesignerProcessing.
    /// </summary>
    void OpenDesigner()
    {
        Open("UI");
        Find<SceneTrackSelection>("SceneTrackSelection").TrackDesignerButtonPressed();
        EngineHost.Frames(2);
        designer = Find<TrackDesignerProcessing>("TrackDesigner");
    }

    /// <summary>
    /// Keeps the slider at 1 for the given seconds less one fixed step, then releases the mouse and
    /// runs one more frame. At full slider, one second gives 2.5 units of position, 25 degrees of
    /// rotation or a scale of 200, and the slider is back at 0 after release.
    /// </summary>
    void Hold(UnityEngine.UI.Slider slider, float seconds)
    {
        slider.value = 1f;
        EngineHost.Seconds(seconds - Time.fixedDeltaTime);
        Input.ReleaseMouse(0);
        EngineHost.Frames(1);
    }

    /// <summary>
    /// Selection goes through the gate number text field, so the designer's range check on that
    /// text applies.
    /// </summary>
    void Select(int gate)
    {
        designer.gateNumberInput.text = gate.ToString();
        designer.SelectGate();
    }

    /// <summary>
    /// Builds "GateP_n,Gate_n,GateArrow_n;" entries from each gate parent and its first two
    /// children to check renumbering after a delete. It throws if any GateP_1 to GateP_count is
    /// missing.
    /// </summary>
    string Names(int count)
    {
        string names = "";
        for (int g = 1; g <= count; g++)
        {
            GameObject gate = GameObject.Find("GateP_" + g);
            names += gate.name + "," + gate.transform.GetChild(0).name + "," + gate.transform.GetChild(1).name + ";";
        }
        return names;
    }

    [Fact]
    public void TheMenusButtonOpensTheDesignerInTheRaceScene()
    {
        OpenDesigner();
        Assert.Equal("Scene_Main", SceneManager.GetActiveScene().name);
        Assert.True(designer.enabled);
        // The designer canvas is on while the HUD, the joystick canvas and the quad are absent.
        // The free account also sees the Pro-only heading.
        Assert.True(GameObject.Find("Canvas_TrackDesigner").activeSelf);
        Assert.Null(GameObject.Find("CanvasHUD"));
        Assert.Null(GameObject.Find("Canvas_Joysticks"));
        Assert.Null(Quad);
        Assert.StartsWith("Track Designer\n\nYou can design but only Pro users", designer.heading.text);
    }

    [Fact]
    public void GatesAreCreatedSelectedSwappedMovedTurnedScaledColouredAndDeleted()
    {
        OpenDesigner();
        // Creates gates 1 to 3 as simple, cloth and clothSide, and the newest, GateP_3, is tinted
        // yellow.
        designer.SelectGateSimple();
        designer.SelectGateCloth();
        designer.SelectGateClothSide();
        Assert.Equal(3, designer.totalGates);
        Assert.Equal(Color.yellow, GameObject.Find("GateP_3").GetComponent<Renderer>().material.color);

        // With gate 1 selected, typing 3 and calling ChangeSelectedGate swaps the numbers. The
        // simple gate becomes 3, the clothSide gate becomes 1, and gate 3 stays selected.
        Select(1);
        designer.gateNumberInput.text = "3";
        designer.ChangeSelectedGate();
        Assert.Equal(3, designer.gateSelected);
        Assert.Equal(TypeOfGate.simple, designer.gates[3].typeOfGate);
        Assert.Equal(TypeOfGate.clothSide, designer.gates[1].typeOfGate);

        Hold(designer.posXSlider, 1f);
        Assert.Equal(2.5f, designer.gates[3].position.x, 1);
        Assert.Equal(0f, designer.posXSlider.value);
        // The Y field is focused, cleared for a frame, then set to 4, after which the gate sits
        // near (2.5, 4, 2).
        designer.posYInput.isFocused = true;
        designer.posYInput.text = "";
        EngineHost.Frames(1);
        designer.posYInput.text = "4";
        EngineHost.Frames(1);
        designer.posYInput.isFocused = false;
        Assert.True((GameObject.Find("GateP_3").transform.position - new Vector3(2.5f, 4f, 2f)).magnitude < 0.1f);
        Hold(designer.rotYSlider, 1f);
        Assert.Equal(25f, designer.gates[3].rotation.y, 0);
        // A lone minus sign is not a number, so the rotation stays at 25.
        designer.rotYInput.isFocused = true;
        designer.rotYInput.text = "-";
        EngineHost.Frames(1);
        designer.rotYInput.isFocused = false;
        Assert.Equal(25f, designer.gates[3].rotation.y, 0);
        Hold(designer.scaleXSlider, 1f);
        Assert.Equal(200f, GameObject.Find("GateP_3").transform.localScale.x, 0);

        // After orientation index 3 and a frame, the green slider reads gate 3's green of 1.
        // Zeroing green and blue then leaves GateP_3 red, while GateP_1 stays white.
        designer.orientationDropdown.value = 3;
        EngineHost.Frames(1);
        Assert.Equal(1f, designer.colorGSlider.value);
        designer.colorGSlider.value = 0f;
        designer.colorBSlider.value = 0f;
        EngineHost.Frames(1);
        Assert.Equal(new Color(1f, 0f, 0f), GameObject.Find("GateP_3").GetComponent<Renderer>().material.color);
        Assert.Equal(Color.white, GameObject.Find("GateP_1").GetComponent<Renderer>().material.color);

        // Deleting gate 2 renumbers the rest. The red gate that was 3 becomes GateP_2 with
        // children Gate_2 and GateArrow_2, and GateP_3 no longer exists.
        Select(2);
        designer.DeleteGate();
        Assert.Equal(2, designer.totalGates);
        Assert.Equal("GateP_1,Gate_1,GateArrow_1;GateP_2,Gate_2,GateArrow_2;", Names(2));
        Assert.Null(GameObject.Find("GateP_3"));
        Assert.Equal(new Color(1f, 0f, 0f), GameObject.Find("GateP_2").GetComponent<Renderer>().material.color);
    }

    [Fact]
    public void AGateNumberOutOfRangeIsRefused()
    {
        OpenDesigner();
        designer.SelectGateSimple();
        designer.SelectGateSimple();
        // 9 is out of range with two gates, so the selection stays at 2, the last gate created,
        // and the error text is set.
        Select(9);
        Assert.Equal(2, designer.gateSelected);
        Assert.Equal("Please select number from 1 to total number of gates in scene", Field<string>(designer, "error"));
    }

    [Fact]
    public void ATrackIsSavedReopenedInItsSceneDeletedAndListedInTheMenu()
    {
        OpenDesigner();
        // Dropdown index 1 is expected to give sceneSelected 2, the waterpark, as checked after
        // reopening.
        designer.sceneSelectedDropdown.value = 1;
        designer.ConfirmChange();
        designer.SelectGateCloth();
        // Saving with one gate is refused: the popup stays closed and the error asks for two
        // gates.
        designer.SaveGatePopup();
        Assert.False(designer.saveFilePopup.activeSelf);
        Assert.Equal("Please create at least 2 gates", Field<string>(designer, "error"));
        // Two seconds at 2.5 per second move the cloth gate from z 2 to z 7, which is checked
        // after reopening.
        Hold(designer.posZSlider, 2f);
        designer.SelectGateSimple();
        // Zeroing red on the new white gate gives cyan (0, 1, 1). Orientation goes back to 0
        // before saving.
        designer.orientationDropdown.value = 3;
        EngineHost.Frames(1);
        designer.colorRSlider.value = 0f;
        EngineHost.Frames(1);
        designer.orientationDropdown.value = 0;
        designer.SaveGatePopup();
        Assert.True(designer.saveFilePopup.activeSelf);
        // The save button stays disabled until a name is typed, and the file is then written as
        // gates_ plus the name plus .xml.
        Assert.False(designer.savePopupButton.interactable);
        designer.saveFileInput.text = "Loop";
        Assert.True(designer.savePopupButton.interactable);
        designer.SaveGates();
        Assert.True(File.Exists(Application.persistentDataPath + "/gates_Loop.xml"));

        // Switching to scene index 0 clears the gates, so the two counted after OpenGates come
        // from the file.
        designer.sceneSelectedDropdown.value = 0;
        designer.ConfirmChange();
        Assert.Equal(0, designer.totalGates);
        designer.OpenGatePopup();
        Assert.Equal("Loop", designer.openFileDropdown.options[0].text);
        // Opening restores the gate count, types, positions and colours. It also switches to the
        // scene stored with the track, showing the waterpark and hiding the park.
        designer.OpenGates();
        Assert.Equal(2, designer.totalGates);
        Assert.Equal(2, designer.sceneSelected);
        Assert.True(designer.waterparkScene.activeSelf);
        Assert.False(designer.parkScene.activeSelf);
        Assert.Equal(TypeOfGate.cloth, designer.gates[1].typeOfGate);
        Assert.True((GameObject.Find("GateP_1").transform.position - new Vector3(0f, 0f, 7f)).magnitude < 0.1f);
        Assert.Equal(new Color(0f, 1f, 1f), designer.gates[2].color);
        Assert.Equal(new Color(0f, 1f, 1f), GameObject.Find("GateP_2").GetComponent<Renderer>().material.color);

        // Loop was the only saved file, so after deleting it the open button is disabled.
        designer.DeleteFilePopup();
        Assert.Equal("Delete: Loop ?", designer.deleteFileName.text);
        designer.DeleteFile();
        Assert.False(File.Exists(Application.persistentDataPath + "/gates_Loop.xml"));
        Assert.False(designer.openPopupButton.interactable);

        designer.SaveGatePopup();
        designer.saveFileInput.text = "Hill";
        designer.SaveGates();
        // Exiting returns to the UI scene and clears the static trackDesigner flag. The menu then
        // lists the three built-in tracks and Hill, without the deleted Loop.
        Find<TrackDesigner>("TrackDesigner").ExitDesigner();
        EngineHost.Frames(1);
        Assert.Equal("UI", SceneManager.GetActiveScene().name);
        Assert.False(TrackDesigner.trackDesigner);
        Assert.Equal(new[] { "Track 1", "Track 2", "Track 3", "Hill" },
            Find<SceneTrackSelection>("SceneTrackSelection").trackSelection.options.ConvertAll(o => o.text));
    }

    [Fact]
    public void ASceneChangeAsksFirstAndCancelKeepsTheGates()
    {
        OpenDesigner();
        designer.SelectGateSimple();
        // Changing the dropdown opens a confirm popup instead of switching scenes. Cancel puts the
        // dropdown back at 0 and keeps both the gate and the park.
        designer.sceneSelectedDropdown.value = 2;
        Assert.True(designer.confirmChangePopup.activeSelf);
        designer.CancelChange();
        Assert.Equal(0, designer.sceneSelectedDropdown.value);
        Assert.False(designer.confirmChangePopup.activeSelf);
        Assert.Equal(1, designer.totalGates);
        Assert.True(designer.parkScene.activeSelf);

        designer.sceneSelectedDropdown.value = 2;
        // Confirming clears every gate and shows the basement for index 2.
        designer.ConfirmChange();
        Assert.Equal(0, designer.totalGates);
        Assert.Null(GameObject.Find("GateP_1"));
        Assert.True(designer.basementScene.activeSelf);
    }

    [Fact]
    public void CameraNavigationMovesTheDesignCameraWithTheSticks()
    {
        OpenDesigner();
        // The first EnableInteraction leaves placing mode and hides the left canvas. The second
        // brings the canvas back and disables the camera's Navigate component.
        designer.EnableInteraction();
        EngineHost.Frames(1);
        Assert.False(designer.place);
        Assert.False(designer.LeftCanvas.activeSelf);
        Transform cam = designer.sceneDesignCamera.transform;
        Vector3 start = cam.position;
        // Left stick up for a second moves the camera forward along z by more than 5. Lifting
        // releases that stick so the next drag acts alone.
        Drag("NavigateJoystickLeft", 0f, 1f);
        EngineHost.Seconds(1f);
        Assert.True(cam.position.z > start.z + 5f);
        Drag("NavigateJoystickLeft", 0f, 0f, lift: true);
        start = cam.position;
        // Right stick up and right for a second raises the camera by more than 4 and turns it so
        // its forward vector points mostly along x.
        Drag("NavigateJoystickRight", 1f, 1f);
        EngineHost.Seconds(1f);
        Assert.True(cam.position.y > start.y + 4f);
        Assert.True(cam.forward.x > 0.5f);

        designer.EnableInteraction();
        Assert.False(designer.sceneDesignCamera.GetComponent<Navigate>().enabled);
        Assert.True(designer.LeftCanvas.activeSelf);
    }
}
