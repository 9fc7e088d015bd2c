/*
 * Drives the menu and "Scene_Main" through Host's helpers: each test starts a flight, sets a value
 * on the quad, a static field, the input or a script, then steps frames and reads back text,
 * transforms, cameras, materials and audio. The frames stepped with EngineHost are what let the
 * scripts' updates run between setup and assertions, so a check made before stepping would read
 * the old state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;
using Xunit;

/// <summary>Jobs 10 to 13: the HUD, the VR view, the cameras and the scenery in "Scene_Main".</summary>
public class HudTests : Host
{
    [Fact]
    public void TheHudShowsCrashSplashAndRangeWarningsAndHidesTheNetworkPanelsOffline()
    {
        // Pro is on because the second scenery, "Water_Park", shows the Pro warning to a free
        // account instead of starting a flight, and the splash needs that scenery's "Water"
        // collider.
        PlayFabAuthenticator.EnablePro = true;
        FreeFlightOn(2, 1);
        // The quad moves at 8 along z when the collision message arrives; the collision, the water
        // trigger and the height of 130 each add one warning line, and all three show together
        // after one frame.
        Quad.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 8f);
        Quad.SendMessage("OnCollisionEnter", new Collision());
        Quad.SendMessage("OnTriggerEnter", GameObject.Find("Water").GetComponent<Collider>());
        Quad.transform.position = new Vector3(0f, 130f, 0f);
        EngineHost.Frames(1);
        // Lines come in the order collision, splash, range, each ending in a newline; the water
        // also turns on the underwater overlay and raises drag to 25, and offline there is no
        // network players panel in the scene.
        Assert.Equal("Collided...!\nSplash...!\nOut of Range..\n", Find<Text>("warning_text_T").text);
        Assert.True(Find<ui_scripts>("HUD").underWater.enabled);
        Assert.Equal(25f, Quad.GetComponent<Rigidbody>().drag);
        Assert.Null(GameObject.Find("networkPlayersUI"));

        // Reset_Quad clears every warning line and returns drag to 0.1, both seen one frame later.
        Find<ui_scripts>("HUD").Reset_Quad();
        EngineHost.Frames(1);
        Assert.Equal("", Find<Text>("warning_text_T").text);
        Assert.Equal(0.1f, Quad.GetComponent<Rigidbody>().drag);
    }

    [Theory]
    [InlineData(0, "Altitude: 10.0 m", "Hor. Speed: 5.0 m/s", "Ver. Speed: 2.0 m/s")]
    [InlineData(1, "Altitude: 32.8 ft", "Hor. Speed: 11.2 mph", "Ver. Speed: 6.6 ft/s")]
    public void TheTelemetryShowsInTheChosenUnits(int units, string altitude, string horizontal, string vertical)
    {
        // Units 0 shows metres and 1 imperial. Worked: 10 m × 3.2808 = 32.8 ft, 5 m/s × 2.2369 =
        // 11.2 mph and 2 m/s × 3.2808 = 6.6 ft/s, each to one decimal.
        PlayerPrefs.SetInt("Settings_Units", units);
        FreeFlight();
        // Dynamics is switched off so its update cannot overwrite the static telemetry written
        // next; the HUD then formats only these values.
        Quad.GetComponent<Quadcopter_Dynamics>().enabled = false;
        Quadcopter_Dynamics.altitude = 10f;
        Quadcopter_Dynamics.hor_vel = 5f;
        Quadcopter_Dynamics.ver_vel = 2f;
        EngineHost.Frames(1);
        Assert.Equal(altitude, Find<Text>("altitude_text").text);
        Assert.Equal(horizontal, Find<Text>("hor_vel_text").text);
        Assert.Equal(vertical, Find<Text>("ver_vel_text").text);
    }

    [Fact]
    public void TheCentreMarkerFlipsPastNinetyDegreesOfRoll()
    {
        FreeFlight();
        // A roll of 120 is past 90, so Center_V turns to 180 about z; at −30 it turns back to 0.
        // Controller_Board.roll reads the same 120 from the quad's rotation.
        Quad.transform.rotation = Quaternion.Euler(0f, 0f, 120f);
        EngineHost.Frames(1);
        Assert.Equal(120f, Controller_Board.roll, 0);
        Assert.Equal(180f, Find<Transform>("Center_V").localEulerAngles.z, 1);
        Quad.transform.rotation = Quaternion.Euler(0f, 0f, -30f);
        EngineHost.Frames(1);
        Assert.Equal(0f, Find<Transform>("Center_V").localEulerAngles.z, 1);
    }

    [Fact]
    public void TheExitButtonOnTheControllerLeavesTheFlight()
    {
        FreeFlight();
        // Releasing Button1 is enough to leave for "UI"; releasing Button2 is what turns VR on in
        // the next test.
        Input.ReleaseButton("Button1");
        EngineHost.Frames(1);
        Assert.Equal("UI", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void VrPutsTheHudOnTheQuadAtTheCameraTiltAndBackOnTheScreen()
    {
        FreeFlight();
        GameObject hud = GameObject.Find("CanvasHUD");
        // Button2 loads the "cardboard" device and moves the canvas into world space as a child of
        // the quad, 0.8 ahead, tilted to 345 (that is −15) degrees like the onboard camera, and
        // 720 wide; Escape undoes each, back to overlay, no parent and 1280 wide.
        Input.ReleaseButton("Button2");
        EngineHost.Frames(1);
        Assert.True(VR_Settings.vrEnabled);
        Assert.Equal("cardboard", XRSettings.loadedDeviceName);
        Assert.Equal(RenderMode.WorldSpace, hud.GetComponent<Canvas>().renderMode);
        Assert.Same(Quad.transform, hud.transform.parent);
        Assert.Equal(new Vector3(0f, 0f, 0.8f), hud.transform.localPosition);
        Assert.Equal(345f, hud.transform.localEulerAngles.x, 1);
        Assert.Equal(720f, hud.GetComponent<RectTransform>().sizeDelta.x);

        Input.ReleaseKey(KeyCode.Escape);
        EngineHost.Frames(1);
        Assert.False(VR_Settings.vrEnabled);
        Assert.Equal("none", XRSettings.loadedDeviceName);
        Assert.Equal(RenderMode.ScreenSpaceOverlay, hud.GetComponent<Canvas>().renderMode);
        Assert.Null(hud.transform.parent);
        Assert.Equal(1280f, hud.GetComponent<RectTransform>().sizeDelta.x);
    }

    [Fact]
    public void HeadTrackingIsCancelledOnlyWhileVrIsOn()
    {
        FreeFlight();
        Transform rig = Quad.GetComponentInChildren<Disable_Head_Tracking>().transform;
        // With VR off the rig keeps identity even though the head turns 40 degrees. Once on, the
        // rig takes the inverse head rotation with y and z swapped and w negated: the inverse of a
        // 40 degree yaw is about (0, −0.342, 0, 0.940), so the rig's y is 0 and its w about
        // −0.940.
        InputTracking.headRotation = Quaternion.Euler(0f, 40f, 0f);
        EngineHost.Frames(1);
        Assert.Equal(Quaternion.identity.w, rig.localRotation.w);
        Find<VR_Settings>("VR_Settings").Enable_VR();
        EngineHost.Frames(1);
        Quaternion inverse = Quaternion.Inverse(InputTracking.headRotation);
        Assert.Equal(new Quaternion(inverse.x, inverse.z, inverse.y, -inverse.w).y, rig.localRotation.y, 5);
        Assert.Equal(-inverse.w, rig.localRotation.w, 5);
        // The head rotation is set back by hand; none of the resets in Host's constructor names
        // it.
        InputTracking.headRotation = Quaternion.identity;
    }

    [Fact]
    public void TheCameraSettingsApplyAndTheActiveCameraSwitches()
    {
        // The saved field of view reaches the onboard camera. Camera_Active 1 is the onboard
        // camera and 2 the ground camera "Human_Camera"; each Change_Camera swaps which one is
        // enabled, with no frame needed.
        PlayerPrefs.SetFloat("Quad_Cam_FOV", 90f);
        FreeFlight();
        Camera onboard = Quad.GetComponentInChildren<Camera>();
        Camera ground = Find<Camera>("Human_Camera");
        Assert.Equal(90f, onboard.fieldOfView);
        Assert.Equal(345f, onboard.transform.localEulerAngles.x, 1);
        Assert.True(onboard.enabled);
        Assert.False(ground.enabled);

        Quad.GetComponent<Quadcopter_Dynamics>().Change_Camera();
        Assert.Equal(2, CameraSettings.Camera_Active);
        Assert.False(onboard.enabled);
        Assert.True(ground.enabled);
        Quad.GetComponent<Quadcopter_Dynamics>().Change_Camera();
        Assert.Equal(1, CameraSettings.Camera_Active);
        Assert.True(onboard.enabled);
    }

    [Fact]
    public void APropellersBlurPitchAndVolumeFollowItsInput()
    {
        FreeFlight();
        // The stick pulled 0.8 down and let go gives a low input between 0.025 and 0.3. The first
        // blur material's alpha is twice the input and the second's the rest up to 1, so input 0.1
        // gives 0.2 and 0.8; pitch here is a fixed 2, not input × 5.
        Drag("MobileJoystickLeft", 0f, -0.8f, lift: true);
        EngineHost.Frames(2);
        GameObject prop = GameObject.Find("Prop_FL");
        Material[] blur = prop.GetComponent<Renderer>().materials;
        float input = Field<float>(prop.GetComponent<Propeller_Thrust>(), "input_inst");
        Assert.InRange(input, 0.025f, 0.3f);
        Assert.Equal(input * 2f, blur[0].color.a, 3);
        Assert.Equal(1f - blur[0].color.a, blur[1].color.a, 3);
        Assert.Equal(2f, prop.GetComponent<AudioSource>().pitch);

        // Pushed 0.6 up, five frames in, input reaches 0.6 to 0.99: the first alpha stops at 1,
        // and pitch and volume follow input × 5 and × 0.15, so input 0.8 gives pitch 4 and volume
        // 0.12.
        Drag("MobileJoystickLeft", 0f, 0.6f, lift: true);
        EngineHost.Frames(5);
        input = Field<float>(prop.GetComponent<Propeller_Thrust>(), "input_inst");
        Assert.InRange(input, 0.6f, 0.99f);
        Assert.Equal(1f, blur[0].color.a);
        Assert.Equal(input * 5f, prop.GetComponent<AudioSource>().pitch, 3);
        Assert.Equal(input * 0.15f, prop.GetComponent<AudioSource>().volume, 3);
    }

    [Fact]
    public void TheSceneryTurnsBySpeedTimesDeltaTimeAndTheMenuPropellerSpins()
    {
        // In the menu the propeller shows a blur alpha of 0.5 and a volume of 0.025.
        Open("UI");
        GameObject menuProp = GameObject.Find("MenuPropeller");
        Assert.Equal(0.5f, menuProp.GetComponent<Renderer>().materials[0].color.a);
        Assert.Equal(0.025f, menuProp.GetComponent<AudioSource>().volume);

        FreeFlight();
        // One second later the swing and windmill are expected at 30 × 1.04 = 31.2 and 0.5 × 1.04
        // = 0.52 degrees.
        EngineHost.Seconds(1f);
        Assert.Equal(30f * 1.04f, GameObject.Find("Swing").transform.localEulerAngles.x, 2);
        Assert.Equal(0.5f * 1.04f, GameObject.Find("Windmill").transform.localEulerAngles.y, 2);
    }

    [Fact]
    public void RandomForcesPushTheQuad()
    {
        FreeFlight();
        // A random force of 5 must move the quad sideways faster than 0.05 within one second, with
        // no stick input at all.
        Quad.GetComponent<External_Forces>().random_force = 5f;
        EngineHost.Seconds(1f);
        Assert.True(Quadcopter_Dynamics.hor_vel > 0.05f);
    }
}
