/*
 * Drives the settings screens through the Host helpers and checks the results in PlayerPrefs, in
 * the screens' own fields and in a free flight. Each test opens the UI scene with Open and fetches
 * a screen object by name. It then changes widgets or Input axes and advances the engine with
 * EngineHost.Frames or Seconds, so the screens' per-frame code runs before the asserts. Private
 * fields are read by name through Field, so renaming a field in Controller, QuadSettings or
 * Controller_Board breaks these string lookups without a compile error.
 * PlayFabAuthenticator.EnablePro is set before Open so the screen starts in the chosen mode.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 1 to 3: first-run defaults, the controller setup screen and the quad settings screen.</summary>
public class SettingsTests : Host
{
    static Controller ControllerScreen() => Find<Controller>("ControllerSettings");
    static QuadSettings QuadScreen() => Find<QuadSettings>("QuadSettings");

    /// <summary>
    /// Performs one calibration step. It holds the axis at the given value while Accept is pressed,
    /// then returns the axis to its rest value and runs a frame, so the next step starts from
    /// centred sticks. Third rests at 0.05, the reading it had when the centre step was accepted.
    /// </summary>
    static void Accept(Controller c, string axis, float value)
    {
        Input.SetAxis(axis, value);
        c.AcceptCalButton();
        Input.SetAxis(axis, axis == "Third" ? 0.05f : 0f);
        EngineHost.Frames(1);
    }

    [Theory]
    [InlineData(1, "pitch", "yaw", "throttle", "roll")]
    [InlineData(2, "throttle", "yaw", "pitch", "roll")]
    [InlineData(3, "pitch", "roll", "throttle", "yaw")]
    [InlineData(4, "throttle", "roll", "pitch", "yaw")]
    public void TheCalibrationWizardGivesEachControlItsAxisSignOffsetAndScaleInEachLayout(int layout, string leftVer, string leftHor, string rightVer, string rightHor)
    {
        Open("UI");
        Controller c = ControllerScreen();
        // The dropdown is zero-based, so layout 1 is index 0. Each InlineData row lists which
        // control each stick half drives in that layout.
        c.inputModeSelected.value = layout - 1;
        c.enableController.isOn = true;
        // Third is held off-centre at 0.05 so the centre step records a nonzero offset for it,
        // checked as -0.05 below.
        Input.SetAxis("Third", 0.05f);
        EngineHost.Frames(1);
        // The calibrate button is expected to show once the controller is enabled and a frame has
        // run.
        Assert.True(c.calibrateButton.activeSelf);
        c.CalibrateButton();
        EngineHost.Frames(1);
        Assert.Equal("Center all sticks and press Accept", c.calInfoText.text);
        // Accepts the centred sticks, which makes Third's 0.05 its offset.
        c.AcceptCalButton();
        // Steps run left vertical, left horizontal, right vertical, right horizontal, matching the
        // four control names paired with these axes in AssertAxis below.
        Accept(c, "Vertical", -0.8f);
        Accept(c, "Horizontal", 0.9f);
        Accept(c, "Third", 0.65f);
        Accept(c, "Fourth", -0.5f);
        Assert.Equal("Close and press next arrow for further settings", c.calInfoText.text);
        c.AcceptCalButton();
        Assert.False(c.CalibratePanel.activeSelf);

        // Worked numbers: a negative reading gives invert 1 and a positive one gives -1. Scale is
        // one over the distance from centre, so -0.8 gives 1.25 and 0.9 gives about 1.111. Third's
        // 0.65 minus its 0.05 rest gives 1/0.6, about 1.667, and -0.5 gives 2.
        AssertAxis(c, leftVer, "Vertical", 1, 0f, 1.25f);
        AssertAxis(c, leftHor, "Horizontal", -1, 0f, 1f / 0.9f);
        AssertAxis(c, rightVer, "Third", -1, -0.05f, 1f / 0.6f);
        AssertAxis(c, rightHor, "Fourth", 1, 0f, 2f);

        // A step accepted with no stick moved falls back to the first axis at scale 1.
        c.CalibrateButton();
        c.AcceptCalButton();
        c.AcceptCalButton();
        Assert.Equal(1f, Field<float>(c, leftVer + "Scale"));
    }

    /// <summary>
    /// Field names are built from the control name, so control "pitch" reads pitchJoystick,
    /// pitchJoystickInvert, pitchToggleInvert, pitchOffset and pitchScale. The invert toggle must
    /// be on exactly when the stored invert is -1. Offsets compare to 4 decimal places and scales
    /// to 3, since values like 1/0.9 are not exact.
    /// </summary>
    static void AssertAxis(Controller c, string control, string axis, int invert, float offset, float scale)
    {
        Assert.Equal(axis, Field<string>(c, control + "Joystick"));
        Assert.Equal(invert, Field<int>(c, control + "JoystickInvert"));
        Assert.Equal(invert == -1, Field<Toggle>(c, control + "ToggleInvert").isOn);
        Assert.Equal(offset, Field<float>(c, control + "Offset"), 4);
        Assert.Equal(scale, Field<float>(c, control + "Scale"), 3);
    }

    [Fact]
    public void TheScreenShowsTheSticksCurvesAndPadsAndOnPage2AMovedAxisBecomesTheThrottle()
    {
        Open("UI");
        Controller c = ControllerScreen();
        // Only the nonempty joystick name appears in the connected label, followed by a space.
        Input.SetJoystickNames("", "Pad");
        Input.SetAxis("Vertical", -0.5f);
        EngineHost.Frames(1);
        Assert.Equal("Connected: Pad ", c.controllerConnected.text);
        // Vertical at -0.5 moves the left stick marker up by 25, so a full deflection spans 50
        // units with the sign flipped.
        Assert.Equal(new Vector3(0f, 25f, 0f), c.leftStickCalPos.transform.localPosition);

        c.ChangePage(1);
        // A throttle rate of 0.5 is expected to set throttleSlider to -0.25 and, after one frame,
        // to put the first point of the left throttle graph at (-40, -20).
        c.throttleRateGraphSlider.value = 0.5f;
        EngineHost.Frames(1);
        Assert.Equal(-0.25f, c.throttleSlider.value);
        Assert.Equal(new Vector3(-40f, -20f, 0f), c.throttleGraphL.transform.GetChild(0).localPosition);
        Input.SetAxis("Vertical", 0f);
        // ChangeStick waits for an axis to move. Vertical is zeroed first, so only Seven, at 0.45
        // inside the 0.4 to 0.5 window, can be picked.
        c.ChangeStick();
        Input.SetAxis("Seven", 0.45f);
        // The pick takes two frames. After the first the button turns red; after the second Seven
        // is assigned to throttle, the static change flag clears and the button returns to white.
        EngineHost.Frames(1);
        Assert.Equal(new Color(1f, 0f, 0f), c.changeSticks.colors.normalColor);
        EngineHost.Frames(1);
        Assert.Equal("Seven", c.throttleJoystick);
        // Controller.change is static, so its value is shared by every Controller instance rather
        // than held by this screen.
        Assert.False(Controller.change);
        Assert.Equal(Color.white, c.changeSticks.colors.normalColor);

        // A stick pushed past the 0.4 to 0.5 window is not picked up.
        c.ChangePage(1);
        c.ChangeStick();
        Input.SetAxis("Seven", 0f);
        Input.SetAxis("Eight", 0.9f);
        // Seven is back at 0 and Eight at 0.9 is outside the window, so after two frames pitch
        // keeps Fourth and the change flag stays set.
        EngineHost.Frames(2);
        Assert.Equal("Fourth", c.pitchJoystick);
        Assert.True(Controller.change);
        c.ChangePage(5);
        Assert.Equal(5, Controller.pageSelected);
    }

    [Fact]
    public void WhatTheControllerScreenSavesANewScreenShowsAndTheFlightFlies()
    {
        Open("UI");
        Controller c = ControllerScreen();
        c.enableController.isOn = true;
        // Saving with the controller on and then calling DefaultPref is expected to turn the
        // toggle off. The second save then writes TouchPadMode 2.
        c.SavePref();
        c.DefaultPref();
        Assert.False(c.enableController.isOn);
        c.SavePref();
        Assert.Equal(2, PlayerPrefs.GetInt("TouchPadMode"));
        // Each widget changed here is read back below, either from PlayerPrefs or from a freshly
        // opened screen.
        c.throttleToggleDeadzone.isOn = true;
        c.yawToggleInvert.isOn = true;
        c.rollRateGraphSlider.value = 1.5f;
        c.inputModeSelected.value = 2;
        c.throttleSpringOn.isOn = true;
        c.ChangePage(1);
        EngineHost.Frames(1);
        c.SavePref();
        // ThrottleInvert stays 1 although its toggle is untouched, while the yaw invert toggle
        // stores -1. This is the same sign rule AssertAxis checks.
        Assert.Equal(1, PlayerPrefs.GetInt("ThrottleInvert"));
        Assert.Equal(-1, PlayerPrefs.GetInt("YawInvert"));

        // Reopening the UI gives a new screen object, whose widgets are expected to match what was
        // saved above.
        Open("UI");
        c = ControllerScreen();
        Assert.True(c.throttleToggleDeadzone.isOn);
        Assert.True(c.yawToggleInvert.isOn);
        Assert.False(c.pitchToggleInvert.isOn);
        Assert.Equal(1.5f, c.rollRateGraphSlider.value);
        Assert.Equal(2, c.inputModeSelected.value);
        Assert.True(c.throttleSpringOn.isOn);

        // Defaults, then the controller on and saved on page 1: the PC sticks fly the quad.
        c.DefaultPref();
        c.enableController.isOn = true;
        c.SavePref();
        // Free flight is started from the menu object, and two frames let the flight scene set up
        // before any input.
        Find<SceneTrackSelection>("SceneTrackSelection").FreeFlightButtonPressed();
        EngineHost.Frames(2);
        // Horizontal at -0.6 for one second is expected to lift the quad above 2 units under the
        // default settings.
        Input.SetAxis("Horizontal", -0.6f);
        EngineHost.Seconds(1f);
        Assert.True(Quad.transform.position.y > 2f);
    }

    [Fact]
    public void DefaultsFillAnEmptyStoreAndLeaveKeysAlreadySet()
    {
        // Keys present before Open must survive the defaults pass, so Quad_Thrust stays 9 and
        // ThrottleStick stays Fifth. Absent keys get defaults such as Quad_Weight 0.6 and Version
        // 1.02.
        PlayerPrefs.SetFloat("Quad_Thrust", 9f);
        PlayerPrefs.SetString("ThrottleStick", "Fifth");
        Open("UI");
        Assert.Equal(9f, PlayerPrefs.GetFloat("Quad_Thrust"));
        Assert.Equal("Fifth", PlayerPrefs.GetString("ThrottleStick"));
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("Quad_Weight"));
        Assert.Equal(1, PlayerPrefs.GetInt("ThrottleInvert"));
        Assert.Equal(2, PlayerPrefs.GetInt("TouchPadMode"));
        Assert.Equal("Button1", PlayerPrefs.GetString("ExitButton"));
        Assert.Equal(1.02f, PlayerPrefs.GetFloat("Version"));
    }

    [Theory]
    [InlineData(0, 5f)]
    [InlineData(1, 12f)]
    [InlineData(2, 20f)]
    [InlineData(4, 5f)]
    public void AGainBelowOneResetsTheGainsWithTheRatesOfTheChosenSensitivity(int sensitivity, float rate)
    {
        // A pitch P of 0.5 is below one, which triggers the reset on Open. Unlike the plain
        // defaults pass, this reset overwrites Quad_Thrust 9 with 6.5 and RollExp 0.9 with 0.5,
        // yet it leaves RollStick. Sensitivity 0, 1 and 2 give roll rates 5, 12 and 20, and 4 gets
        // 5, the same as 0.
        PlayerPrefs.SetFloat("Quad_Pitch_P", 0.5f);
        PlayerPrefs.SetInt("Quad_Senstivity", sensitivity);
        PlayerPrefs.SetFloat("Quad_Thrust", 9f);
        PlayerPrefs.SetFloat("RollExp", 0.9f);
        PlayerPrefs.SetString("RollStick", "Fifth");
        Open("UI");
        Assert.Equal(45f, PlayerPrefs.GetFloat("Quad_Pitch_P"));
        Assert.Equal(rate, PlayerPrefs.GetFloat("Quad_Roll_Rates"));
        Assert.Equal(6.5f, PlayerPrefs.GetFloat("Quad_Thrust"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("RollExp"));
        Assert.Equal("Fifth", PlayerPrefs.GetString("RollStick"));
    }

    [Fact]
    public void QuadSettingsShowsItsLabelsInMetricAndInImperial()
    {
        Open("UI");
        QuadSettings q = QuadScreen();
        // With the metric defaults, a weight of 0.6 shows as 600 Grams.
        Assert.Equal("600 Grams", q.quadWeightText.text);
        Assert.Equal("2.65 Kgf-m", q.quadThrustText.text);
        Assert.Equal("100 mm", q.quadPropPitchText.text);
        Assert.Equal("Rate 286 deg/s", q.quadRoll_Rates_Text.text);
        Assert.Equal("15 Deg.", q.quadCamTiltText.text);
        // Units index 1 switches to imperial: 0.6 kg times about 2.2046 gives 1.32 Lbs, and 100 mm
        // divided by 25.4 gives 3.94 inch.
        q.unitsDropdown.value = 1;
        EngineHost.Frames(1);
        Assert.Equal("1.32 Lbs.", q.quadWeightText.text);
        Assert.Equal("19.18 Ft-Lb", q.quadThrustText.text);
        Assert.Equal("3.94 inch", q.quadPropPitchText.text);
    }

    [Fact]
    public void AFreeAccountKeepsWeightThrustAndPidLockedAndThePresetIsForced()
    {
        Open("UI");
        QuadSettings q = QuadScreen();
        // EnablePro is unset, so the account is free. The PID toggle and sensitivity 2 are set,
        // and after one frame the toggle is off, the sliders are locked and the preset value
        // replaces the 70 just typed.
        q.quadEnable_PID_Toggle.isOn = true;
        q.quadSenstivityDropdown.value = 2;
        q.quadPitch_P_Slider.value = 70f;
        EngineHost.Frames(1);
        Assert.False(q.quadWeightSlider.interactable);
        Assert.False(q.quadThrustSlider.interactable);
        Assert.False(q.quadPitch_P_Slider.interactable);
        Assert.False(q.quadEnable_PID_Toggle.isOn);
        Assert.Equal("WT. Pro Only", q.quadWeight_Heading.text);
        Assert.Equal("Enable PID (Pro only feature)", q.quadEnable_PID_Toggle.GetComponentInChildren<Text>().text);
        Assert.True(q.disabledPIDPanel.activeSelf);
        // 45 for pitch P and 20 for yaw rate are the preset values; 20 matches the sensitivity 2
        // roll rate in the reset test.
        Assert.Equal(45f, q.quadPitch_P_Slider.value);
        Assert.Equal(20f, q.quadYaw_Rates_Slider.value);
    }

    [Fact]
    public void WithProThePidSlidersAreEditedAndWhatIsSavedIsWhatTheFlightReads()
    {
        // EnablePro is static and is set before Open so the screen starts unlocked.
        PlayFabAuthenticator.EnablePro = true;
        Open("UI");
        QuadSettings q = QuadScreen();
        q.quadEnable_PID_Toggle.isOn = true;
        EngineHost.Frames(1);
        Assert.True(q.quadWeightSlider.interactable);
        Assert.True(q.quadPitch_P_Slider.interactable);
        // Turning PID on disables the sensitivity dropdown, and unlike on a free account the
        // hand-set 70 is still there after a frame.
        Assert.False(q.quadSenstivityDropdown.enabled);
        q.quadPitch_P_Slider.value = 70f;
        q.quadWeightSlider.value = 1.2f;
        EngineHost.Frames(1);
        Assert.Equal(70f, q.quadPitch_P_Slider.value);
        q.SavePref();
        Assert.Equal(1, PlayerPrefs.GetInt("EnablePID"));
        Assert.Equal(70f, PlayerPrefs.GetFloat("Quad_Pitch_P"));

        Open("UI");
        q = QuadScreen();
        Assert.True(q.quadEnable_PID_Toggle.isOn);
        Assert.Equal(70f, q.quadPitch_P_Slider.value);
        Find<SceneTrackSelection>("SceneTrackSelection").FreeFlightButtonPressed();
        EngineHost.Frames(2);
        // The flight reads the saved weight 1.2 straight into the Rigidbody mass and pitch P 70
        // into the x component of the board's p_Gain.
        Assert.Equal(1.2f, Quad.GetComponent<Rigidbody>().mass);
        Assert.Equal(70f, Field<Vector3>(Quad.GetComponent<Controller_Board>(), "p_Gain").x);
    }

    [Fact]
    public void SaveDefaultPrefRestoresTheDefaults()
    {
        PlayFabAuthenticator.EnablePro = true;
        Open("UI");
        QuadSettings q = QuadScreen();
        q.quadThrustSlider.value = 12f;
        q.quadCam_FOV_Slider.value = 100f;
        q.unitsDropdown.value = 1;
        // Non-default values are saved first, so the checks show SaveDefaultPref overwriting the
        // stored values as well as the widgets.
        q.SavePref();
        q.SaveDefaultPref();
        Assert.Equal(6.5f, PlayerPrefs.GetFloat("Quad_Thrust"));
        Assert.Equal(60f, PlayerPrefs.GetFloat("Quad_Cam_FOV"));
        Assert.Equal(0, PlayerPrefs.GetInt("Settings_Units"));
        Assert.Equal(6.5f, q.quadThrustSlider.value);
        Assert.Equal(0, q.unitsDropdown.value);
    }
}
