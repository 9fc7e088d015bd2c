/*
 * Drives a settings screen that maps up to 28 input axes onto throttle, yaw, pitch and roll for a
 * multicopter-style controller. Each axis value is (raw axis + offset) × scale × invert. It can
 * then be zeroed inside a deadzone and shaped by a rate/expo curve for the sliders and curve
 * graphs. Update dispatches on the static pageSelected: page 1 moves two stick markers according
 * to the selected stick mode, and pages 2 to 5 let the user reassign, invert and deadzone one axis
 * each. A six-step calibration wizard, advanced through AcceptCalButton, records centre offsets
 * and then one deflected axis per stick direction. Settings persist through PlayerPrefs via
 * SavePref, ReadPref and DefaultPref.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Slider, Toggle, Dropdown, Button and Text references used by Start and Update are
/// dereferenced directly, so they must be assigned in the Inspector.
/// </summary>
public class Controller : MonoBehaviour {

    /// <summary>
    /// Name of the last axis seen passing through the detection band. JoyStickLookout copies it
    /// into the current page's axis only while change is set.
    /// </summary>
    public string lookOutJoystick;

    public string throttleJoystick;
    /// <summary>
    /// Multiplier of 1 or -1 applied to the axis value. On pages 2 to 5 it is refreshed from its
    /// toggle every frame, and it is also saved to and loaded from PlayerPrefs.
    /// </summary>
    public int throttleJoystickInvert;
    /// <summary>
    /// 1 means the deadzone applies to this axis, 0 means it does not.
    /// </summary>
    public int throttleJoystickDeadzone;
    public Slider throttleSlider;
    public Toggle throttleToggleInvert;
    public Toggle throttleToggleDeadzone;
    public Toggle throttleSpringOn;
    public Toggle throttleZeroCenter;
    public float throttle;
    public GameObject throttleGraphL;
    public GameObject throttleGraphLine;
    public Slider throttleRateGraphSlider;
    public Slider throttleExpGraphSlider;
    /// <summary>
    /// Graph point objects for the throttle curve. Slots 1 to 40 are filled by
    /// InstantiateGraphLines, and slot 0 stays empty.
    /// </summary>
    private GameObject[] throttleGraphStore = new GameObject[50];

    public string yawJoystick;
    public int yawJoystickInvert;
    public int yawJoystickDeadzone;
    public Slider yawSlider;
    public Toggle yawToggleInvert;
    public Toggle yawToggleDeadzone;
    public float yaw;
    public GameObject yawGraphL;
    public GameObject yawGraphLine;
    public Slider yawRateGraphSlider;
    public Slider yawExpGraphSlider;
    private GameObject[] yawGraphStore = new GameObject[50];

    public string pitchJoystick;
    public int pitchJoystickInvert;
    public int pitchJoystickDeadzone;
    public Slider pitchSlider;
    public Toggle pitchToggleInvert;
    public Toggle pitchToggleDeadzone;
    public float pitch;
    public GameObject pitchGraphL;
    public GameObject pitchGraphLine;
    public Slider pitchRateGraphSlider;
    public Slider pitchExpGraphSlider;
    private GameObject[] pitchGraphStore = new GameObject[50];

    public string rollJoystick;
    public int rollJoystickInvert;
    public int rollJoystickDeadzone;
    public Slider rollSlider;
    public Toggle rollToggleInvert;
    public Toggle rollToggleDeadzone;
    public float roll;
    public GameObject rollGraphL;
    public GameObject rollGraphLine;
    public Slider rollRateGraphSlider;
    public Slider rollExpGraphSlider;
    private GameObject[] rollGraphStore = new GameObject[50];

    public string camJoystick;
    public int camJoystickInvert;
    public int camJoystickDeadzone;

    /// <summary>
    /// Added to the raw axis reading before scaling. Calibration sets it to the negated centred
    /// reading, so a centred stick gives 0.
    /// </summary>
    public float throttleOffset;
    public float yawOffset;
    public float pitchOffset;
    public float rollOffset;

    /// <summary>
    /// Multiplies the offset-corrected reading. Calibration chooses it so that the stick deflection
    /// recorded in that step reaches magnitude 1.
    /// </summary>
    public float throttleScale;
    public float yawScale;
    public float pitchScale;
    public float rollScale;

    /// <summary>
    /// Half-width of the deadzone, compared against the scaled and inverted value. Start sets it to
    /// 0.15.
    /// </summary>
    public float deadZoneValue;
    public float rateValue = 1f;
    
    /// <summary>
    /// Static and shared. Page 1 is the stick-marker view, and pages 2, 3, 4 and 5 are throttle,
    /// yaw, pitch and roll.
    /// </summary>
    public static int pageSelected;
    /// <summary>
    /// Input Manager axis names passed to Input.GetAxis. Every loop runs from 1 to 28, so entry 0
    /// is never read by them.
    /// </summary>
    private string[] joysticks = new string[] { "", "Horizontal", "Vertical", "Third", "Fourth", "Fifth",
                                    "Sixth", "Seven", "Eight", "Nine", "Ten", "Eleven", "Twelve",
                                    "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen",
                                    "Eighteen", "Nineteen", "Twenty", "Twentyone", "Twentytwo",
                                    "Twentythree", "Twentyfour", "Twentyfive", "Twentysix",
                                    "Twentyseven", "Twentyeight" };
    /// <summary>
    /// Sized 29 so that indexes 1 to 28 line up with the joysticks array.
    /// </summary>
    private float[] offsetValue = new float[28 + 1];
    private float[] scaleValue = new float[28 + 1];
    private float[] joyStickValue = new float[28 + 1];
    /// <summary>
    /// Inner and outer edges of the band in which DetectJoystickCondition accepts a reading; Start
    /// sets them.
    /// </summary>
    private float joyDetectRangePos;
    private float joyDetectRangeNeg;
    private float joyDetectRangePosExt;
    private float joyDetectRangeNegExt;

    public GameObject graphL;
    public GameObject graphLine;
    private GameObject[] graphStore = new GameObject[50];
    public float expValue;

    public Toggle enableController;
    public Dropdown inputModeSelected;
    /// <summary>
    /// Static flag meaning a reassignment is pending. ChangeStick sets it, and JoyStickLookout
    /// clears it once an axis is applied.
    /// </summary>
    public static bool change;
    public Button changeSticks;

    public GameObject CalibratePanel;
    public GameObject calibrateButton;
    public Text controllerConnected;
    public GameObject leftStickCalPos;
    public GameObject rightStickCalPos;

    
    public Text calInfoText;
    public string calInfo;
    /// <summary>
    /// Wizard step: 0 is idle, 1 to 6 select the prompt text and what AcceptCalButton does.
    /// </summary>
    public int calStepsCount;

    /// <summary>
    /// Result of the latest Calibrate call, consumed at once by the step handler that called it.
    /// </summary>
    private string tempStickName;
    private float tempOffset;
    private float tempStick;
    private int tempInvert;
    private float tempScale;

    /// <summary>
    /// Normal and highlighted colour sets for the change-stick button.
    /// </summary>
    private ColorBlock colorN;
    private ColorBlock colorH;

    /// <summary>
    /// ReadPref must run before Update reads the stick names, offsets and scales.
    /// InstantiateGraphLines must run before UpdateGraphs fills the graph slots on pages 2 to 5.
    /// </summary>
    void Start(){
        // An axis is detected only while its reading lies strictly between 0.4 and 0.5, or
        // strictly between -0.5 and -0.4.
        joyDetectRangePos = 0.4f;
        joyDetectRangeNeg = -0.4f;
        joyDetectRangePosExt = 0.5f;
        joyDetectRangeNegExt = -0.5f;
        pageSelected = 1;

        deadZoneValue = 0.15f;
        calStepsCount = 0;
        ReadPref();
        
        InstantiateGraphLines();
        change = false;
        // ColorBlock is a struct, so colorN and colorH are separate copies of the button colours.
        // Only colorH is turned red, to mark a pending reassignment.
        colorN = changeSticks.colors;
        colorH = changeSticks.colors;
        colorH.highlightedColor = new Color(1f, 0f, 0f);
        colorH.normalColor = new Color(1f, 0f, 0f);
    }

    void Update() {
        // Pages 2 to 5 run a fixed pipeline: apply a pending reassignment and scan for movement,
        // refresh the invert and deadzone ints from their toggles, compute the axes, then redraw
        // the curves. JoysticksDisplay must follow the two refresh calls because it uses the
        // values they set.
        if (pageSelected >= 2) {
            JoyStickLookout();
            JoystickInvert();
            JoystickDeadzone();
            JoysticksDisplay();
            UpdateGraphs();
            // The button stays red until JoyStickLookout applies a detected axis and clears
            // change.
            if (change) {
                changeSticks.colors = colorH;
            }
            else {
                changeSticks.colors = colorN;
            }
        }
        
        else if (pageSelected == 1) {
            // On page 1 the axes only move the stick markers. Toggles are not re-read, and no
            // deadzone or curve is applied.
            SticksDisplayUpdate();
        }

        // This call, the calibrate button visibility and the wizard text below run on every page.
        JoystickConnected();

        // The calibration wizard can be opened only while the controller toggle is on.
        if (enableController.isOn) {
            calibrateButton.SetActive(true);
        }
        else {
            calibrateButton.SetActive(false);
        }

        // Any step outside 0 to 6 leaves calInfo holding its previous text.
        switch (calStepsCount) {
            case 0:
                calInfo = "";
                break;
            case 1:
                calInfo = "Center all sticks and press Accept";
                break;
            case 2:
                calInfo = "Move Left/Ver stick Up and press Accept \n Keep others in Center";
                break;
            case 3:
                calInfo = "Move Left/Hor stick Left and press Accept \n Keep others in Center";
                break;
            case 4:
                calInfo = "Move Right/Ver stick Up and press Accept \n Keep others in Center";
                break;
            case 5:
                calInfo = "Move Right/Hor stick Left and press Accept \n Keep others in Center";
                break;
            case 6:
                calInfo = "Close and press next arrow for further settings";
                break;
        }
        calInfoText.text = calInfo;

    }

    /// <summary>
    /// Each handler called here sets calStepsCount to the next step itself, so each press moves the
    /// wizard forward one step. At step 0 a press does nothing.
    /// </summary>
    public void AcceptCalButton() {
        Debug.Log("Accept Calibration Button Pressed");

        switch (calStepsCount) {
            case 1:
                SetOffsetValue();
                break;
            case 2:
                LeftStickVerCalSet();
                break;
            case 3:
                LeftStickHorCalSet();
                break;
            case 4:
                RightStickVerCalSet();
                break;
            case 5:
                RightStickHorCalSet();
                break;
            case 6:
                ExitCalibrateButton();
                break;
        }
    }

    /// <summary>
    /// Records, for each axis 1 to 28, the negation of its current reading, so that reading +
    /// offset is 0 in the centred pose. For example, a resting reading of 0.03 gives an offset of
    /// -0.03. Calibrate uses these offsets, so this must run with all sticks centred and before
    /// steps 2 to 5.
    /// </summary>
    void SetOffsetValue() {
        Debug.Log("Offset Value Called");
        for (int i = 1; i <= 28; i++) {
            offsetValue[i] = -Input.GetAxis(joysticks[i]);
            Debug.Log("Offset Values of " + joysticks[i] + " is set to " + offsetValue[i]);
        }
        calStepsCount = 2;
    }

    /// <summary>
    /// The pending assignment is applied before the scan. An axis detected in this frame is
    /// therefore written to the page's axis on the next frame.
    /// </summary>
    void JoyStickLookout() {
        // this assign axis to the look out variable
        switch (pageSelected) {
            case 2:
                // A detected axis and the ChangeStick flag are both required. Clearing change ends
                // the reassignment, so later stick movement no longer retargets this axis.
                if (lookOutJoystick != "" && change == true) {
                    throttleJoystick = lookOutJoystick;
                    change = false;
                }
                break;
            case 3:
                if (lookOutJoystick != "" && change == true) {
                    yawJoystick = lookOutJoystick;
                    change = false;
                }
                break;
            case 4:
                if (lookOutJoystick != "" && change == true) {
                    pitchJoystick = lookOutJoystick;
                    change = false;
                }
                break;
            case 5:
                if (lookOutJoystick != "" && change == true) {
                    rollJoystick = lookOutJoystick;
                    change = false;
                }
                break;
        }
        // This detects if the axis movement is detected and inserts that axis to lookOutJoystick variable
        for (int i = 1; i <= 28; i++) {
            DetectJoystickCondition(joysticks[i]);
        }
    }

    /// <summary>
    /// The toggles are the source of truth for the invert ints on pages 2 to 5. A value set
    /// elsewhere must also be pushed into its toggle, as SetJoystickInvert does, or it is
    /// overwritten here.
    /// </summary>
    void JoystickInvert() {
        // This Inverts the Inversex of Joystick
        if (throttleToggleInvert.isOn) {
            throttleJoystickInvert = -1;
        }
        else {
            throttleJoystickInvert = 1;
        }

        if (yawToggleInvert.isOn) {
            yawJoystickInvert = -1;
        }
        else {
            yawJoystickInvert = 1;
        }

        if (pitchToggleInvert.isOn) {
            pitchJoystickInvert = -1;
        }
        else {
            pitchJoystickInvert = 1;
        }

        if (rollToggleInvert.isOn) {
            rollJoystickInvert = -1;
        }
        else {
            rollJoystickInvert = 1;
        }

    }

    /// <summary>
    /// Mirrors an invert value onto the matching toggle so that JoystickInvert keeps a value
    /// written by calibration. Only -1 turns a toggle on; any other value turns it off. Stick names
    /// other than these four are ignored.
    /// </summary>
    void SetJoystickInvert(string stick, int invert) {
        if (stick == "throttle") {
            if (invert == -1) {
                throttleToggleInvert.isOn = true;
            }
            else {
                throttleToggleInvert.isOn = false;
            }
        }
        else if (stick == "yaw") {
            if (invert == -1) {
                yawToggleInvert.isOn = true;
            }
            else {
                yawToggleInvert.isOn = false;
            }
        }
        else if (stick == "pitch") {
            if (invert == -1) {
                pitchToggleInvert.isOn = true;
            }
            else {
                pitchToggleInvert.isOn = false;
            }
        }
        else if (stick == "roll") {
            if (invert == -1) {
                rollToggleInvert.isOn = true;
            }
            else {
                rollToggleInvert.isOn = false;
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as JoystickInvert: a toggle that is on gives 1 and one that is off
    /// gives 0.
    /// </summary>
    void JoystickDeadzone() {
        // This increase the deadzone of Joystick
        if (throttleToggleDeadzone.isOn) {
            throttleJoystickDeadzone = 1;
        }
        else {
            throttleJoystickDeadzone = 0;
        }
        if (yawToggleDeadzone.isOn) {
            yawJoystickDeadzone = 1;
        }
        else {
            yawJoystickDeadzone = 0;
        }
        if (pitchToggleDeadzone.isOn) {
            pitchJoystickDeadzone = 1;
        }
        else {
            pitchJoystickDeadzone = 0;
        }
        if (rollToggleDeadzone.isOn) {
            rollJoystickDeadzone = 1;
        }
        else {
            rollJoystickDeadzone = 0;
        }
    }

    public void JoysticksDisplay() {
        // this assign the joystick value to variable and adds offset and scale 
        throttle = (Input.GetAxis(throttleJoystick) + throttleOffset) * throttleScale * throttleJoystickInvert;
        // Example: raw 0.6, offset -0.05, scale 1.2 and invert -1 give (0.6 - 0.05) × 1.2 × -1 =
        // -0.66.
        yaw = (Input.GetAxis(yawJoystick) + yawOffset) * yawScale * yawJoystickInvert;
        pitch = (Input.GetAxis(pitchJoystick) + pitchOffset) * pitchScale * pitchJoystickInvert;
        roll = (Input.GetAxis(rollJoystick) + rollOffset) * rollScale * rollJoystickInvert;

        // This checks if the inputvalue is less than deadzone
        if (throttleJoystickDeadzone == 1) {
            if (throttle < deadZoneValue && throttle > -deadZoneValue) {
                throttle = 0;
            }
        }
        if (yawJoystickDeadzone == 1) {
            if (yaw < deadZoneValue && yaw > -deadZoneValue) {
                yaw = 0;
            }
        }

        if (pitchJoystickDeadzone == 1) {
            if (pitch < deadZoneValue && pitch > -deadZoneValue) {
                pitch = 0;
            }
        }

        if (rollJoystickDeadzone == 1) {
            if (roll < deadZoneValue && roll > -deadZoneValue) {
                roll = 0;
            }
        }
        // This data is for the main screen inputs
        throttleSlider.value = SmoothCurveF(throttle, throttleRateGraphSlider.value, throttleExpGraphSlider.value, 1f);
        yawSlider.value = SmoothCurveF(yaw, yawRateGraphSlider.value, yawExpGraphSlider.value, 1f);
        pitchSlider.value = SmoothCurveF(pitch, pitchRateGraphSlider.value, pitchExpGraphSlider.value, 1f);
        rollSlider.value = SmoothCurveF(roll, rollRateGraphSlider.value, rollExpGraphSlider.value, 1f);
    }

    public void SavePref() {
        // saves user preferences and settings
        PlayerPrefs.SetString("ThrottleStick", throttleJoystick);
        // Invert and deadzone are saved from the int fields, which follow their toggles only after
        // Update has run on a page from 2 to 5. Rate and expo are read straight from the sliders.
        PlayerPrefs.SetInt("ThrottleInvert", throttleJoystickInvert);
        PlayerPrefs.SetInt("ThrottleDeadzone", throttleJoystickDeadzone);
        PlayerPrefs.SetFloat("ThrottleRate", throttleRateGraphSlider.value);
        PlayerPrefs.SetFloat("ThrottleExp", throttleExpGraphSlider.value);
        PlayerPrefs.SetFloat("ThrottleOffset", throttleOffset);
        PlayerPrefs.SetFloat("ThrottleScale", throttleScale);

        PlayerPrefs.SetString("YawStick", yawJoystick);
        PlayerPrefs.SetInt("YawInvert", yawJoystickInvert);
        PlayerPrefs.SetInt("YawDeadzone", yawJoystickDeadzone);
        PlayerPrefs.SetFloat("YawRate", yawRateGraphSlider.value);
        PlayerPrefs.SetFloat("YawExp", yawExpGraphSlider.value);
        PlayerPrefs.SetFloat("YawOffset", yawOffset);
        PlayerPrefs.SetFloat("YawScale", yawScale);

        PlayerPrefs.SetString("PitchStick", pitchJoystick);
        PlayerPrefs.SetInt("PitchInvert", pitchJoystickInvert);
        PlayerPrefs.SetInt("PitchDeadzone", pitchJoystickDeadzone);
        PlayerPrefs.SetFloat("PitchRate", pitchRateGraphSlider.value);
        PlayerPrefs.SetFloat("PitchExp", pitchExpGraphSlider.value);
        PlayerPrefs.SetFloat("PitchOffset", pitchOffset);
        PlayerPrefs.SetFloat("PitchScale", pitchScale);

        PlayerPrefs.SetString("RollStick", rollJoystick);
        PlayerPrefs.SetInt("RollInvert", rollJoystickInvert);
        PlayerPrefs.SetInt("RollDeadzone", rollJoystickDeadzone);
        PlayerPrefs.SetFloat("RollRate", rollRateGraphSlider.value);
        PlayerPrefs.SetFloat("RollExp", rollExpGraphSlider.value);
        PlayerPrefs.SetFloat("RollOffset", rollOffset);
        PlayerPrefs.SetFloat("RollScale", rollScale);

        // TouchPadMode packs two controls into one int. 0 means the controller toggle is on; any
        // other value is the dropdown index plus 1.
        if (enableController.isOn) {
            PlayerPrefs.SetInt("TouchPadMode", 0);
        }
        else {
            PlayerPrefs.SetInt("TouchPadMode", inputModeSelected.value + 1);
        }
        // Both throttle flags are stored inverted: 0 when the toggle is on, 1 when it is off.
        if (throttleSpringOn.isOn) {
            PlayerPrefs.SetInt("Throttle_Spring", 0);
        }
        else {
            PlayerPrefs.SetInt("Throttle_Spring", 1);
        }
        if (throttleZeroCenter.isOn) {
            PlayerPrefs.SetInt("Throttle_Zero_Center", 0);
        }
        else {
            PlayerPrefs.SetInt("Throttle_Zero_Center", 1);
        }
        Debug.Log("Save preference called");
    }

    /// <summary>
    /// Overwrites every key with fixed defaults, then calls ReadPref so the fields, sliders and
    /// toggles take them at once. TouchPadMode 2 reads back as the controller toggle off with
    /// dropdown index 1.
    /// </summary>
    public void DefaultPref() {
        PlayerPrefs.SetString("ThrottleStick", "Horizontal");
        PlayerPrefs.SetInt("ThrottleInvert", 1);
        PlayerPrefs.SetInt("ThrottleDeadzone", 0);
        PlayerPrefs.SetFloat("ThrottleRate", 1f);
        PlayerPrefs.SetFloat("ThrottleExp", 0f);
        PlayerPrefs.SetFloat("ThrottleOffset", 0);
        PlayerPrefs.SetFloat("ThrottleScale", 1);

        PlayerPrefs.SetString("YawStick", "Vertical");
        PlayerPrefs.SetInt("YawInvert", 1);
        PlayerPrefs.SetInt("YawDeadzone", 0);
        PlayerPrefs.SetFloat("YawRate", 1f);
        PlayerPrefs.SetFloat("YawExp", .5f);
        PlayerPrefs.SetFloat("YawOffset", 0);
        PlayerPrefs.SetFloat("YawScale", 1);

        PlayerPrefs.SetString("PitchStick", "Third");
        PlayerPrefs.SetInt("PitchInvert", 1);
        PlayerPrefs.SetInt("PitchDeadzone", 0);
        PlayerPrefs.SetFloat("PitchRate", 1f);
        PlayerPrefs.SetFloat("PitchExp", .5f);
        PlayerPrefs.SetFloat("PitchOffset", 0);
        PlayerPrefs.SetFloat("PitchScale", 1);

        PlayerPrefs.SetString("RollStick", "Fourth");
        PlayerPrefs.SetInt("RollInvert", 1);
        PlayerPrefs.SetInt("RollDeadzone", 0);
        PlayerPrefs.SetFloat("RollRate", 1f);
        PlayerPrefs.SetFloat("RollExp", .5f);
        PlayerPrefs.SetFloat("RollOffset", 0);
        PlayerPrefs.SetFloat("RollScale", 1);

        PlayerPrefs.SetInt("TouchPadMode", 2);
        PlayerPrefs.SetInt("Throttle_Spring", 1);
        PlayerPrefs.SetInt("Throttle_Zero_Center", 1);

        Debug.Log("Default preference called");
        ReadPref();
    }

    void ReadPref() {
        // Reads user preferences and settings
        throttleJoystick = PlayerPrefs.GetString("ThrottleStick");
        throttleJoystickInvert = PlayerPrefs.GetInt("ThrottleInvert");
        throttleJoystickDeadzone = PlayerPrefs.GetInt("ThrottleDeadzone");
        throttleRateGraphSlider.value = PlayerPrefs.GetFloat("ThrottleRate");
        throttleExpGraphSlider.value = PlayerPrefs.GetFloat("ThrottleExp");
        throttleOffset = PlayerPrefs.GetFloat("ThrottleOffset");
        throttleScale = PlayerPrefs.GetFloat("ThrottleScale");

        yawJoystick = PlayerPrefs.GetString("YawStick");
        yawJoystickInvert = PlayerPrefs.GetInt("YawInvert");
        yawJoystickDeadzone = PlayerPrefs.GetInt("YawDeadzone");
        yawRateGraphSlider.value = PlayerPrefs.GetFloat("YawRate");
        yawExpGraphSlider.value = PlayerPrefs.GetFloat("YawExp");
        yawOffset = PlayerPrefs.GetFloat("YawOffset");
        yawScale = PlayerPrefs.GetFloat("YawScale");

        pitchJoystick = PlayerPrefs.GetString("PitchStick");
        pitchJoystickInvert = PlayerPrefs.GetInt("PitchInvert");
        pitchJoystickDeadzone = PlayerPrefs.GetInt("PitchDeadzone");
        pitchRateGraphSlider.value = PlayerPrefs.GetFloat("PitchRate");
        pitchExpGraphSlider.value = PlayerPrefs.GetFloat("PitchExp");
        pitchOffset = PlayerPrefs.GetFloat("PitchOffset");
        pitchScale = PlayerPrefs.GetFloat("PitchScale");

        rollJoystick = PlayerPrefs.GetString("RollStick");
        rollJoystickInvert = PlayerPrefs.GetInt("RollInvert");
        rollJoystickDeadzone = PlayerPrefs.GetInt("RollDeadzone");
        rollRateGraphSlider.value = PlayerPrefs.GetFloat("RollRate");
        rollExpGraphSlider.value = PlayerPrefs.GetFloat("RollExp");
        rollOffset = PlayerPrefs.GetFloat("RollOffset");
        rollScale = PlayerPrefs.GetFloat("RollScale");

        // -1 is the only invert value that turns a toggle on.
        if (throttleJoystickInvert == -1) {
            throttleToggleInvert.isOn = true;
        }
        else {
            throttleToggleInvert.isOn = false;
        }

        if (yawJoystickInvert == -1) {
            yawToggleInvert.isOn = true;
        }
        else {
            yawToggleInvert.isOn = false;
        }

        if (pitchJoystickInvert == -1) {
            pitchToggleInvert.isOn = true;
        }
        else {
            pitchToggleInvert.isOn = false;
        }

        if (rollJoystickInvert == -1) {
            rollToggleInvert.isOn = true;
        }
        else {
            rollToggleInvert.isOn = false;
        }

        // 1 is the only deadzone value that turns a toggle on.
        if (throttleJoystickDeadzone == 1) {
            throttleToggleDeadzone.isOn = true;
        }
        else {
            throttleToggleDeadzone.isOn = false;
        }

        if (yawJoystickDeadzone == 1) {
            yawToggleDeadzone.isOn = true;
        }
        else {
            yawToggleDeadzone.isOn = false;
        }

        if (pitchJoystickDeadzone == 1) {
            pitchToggleDeadzone.isOn = true;
        }
        else {
            pitchToggleDeadzone.isOn = false;
        }

        if (rollJoystickDeadzone == 1) {
            rollToggleDeadzone.isOn = true;
        }
        else {
            rollToggleDeadzone.isOn = false;
        }

        // On 0 the toggle is on and the dropdown is left unchanged. Otherwise the toggle is off and
        // the stored mode minus 1 becomes the dropdown index.
        if (PlayerPrefs.GetInt("TouchPadMode") == 0) {
            enableController.isOn = true;
        }
        else {
            enableController.isOn = false;
            inputModeSelected.value = PlayerPrefs.GetInt("TouchPadMode") - 1;
        }

        // Reverses the inverted encoding written by SavePref: 0 turns the toggle on.
        if (PlayerPrefs.GetInt("Throttle_Spring") == 0) {
            throttleSpringOn.isOn = true;
        }
        else{
            throttleSpringOn.isOn = false;
        }

        if (PlayerPrefs.GetInt("Throttle_Zero_Center") == 0) {
            throttleZeroCenter.isOn = true;
        } else {
            throttleZeroCenter.isOn = false;
        }
        Debug.Log("Read preference called");
    }

    /// <summary>
    /// Keeps the axis name only inside the open bands (0.4, 0.5) and (-0.5, -0.4). A reading of
    /// 0.45 selects the axis and 0.9 does not, so a stick pushed past the band is caught only on
    /// the frames when it passes through. A non-matching axis clears nothing, so lookOutJoystick
    /// keeps its last match.
    /// </summary>
    void DetectJoystickCondition(string joystick) {
        if (Input.GetAxis(joystick) > joyDetectRangePos && Input.GetAxis(joystick) < joyDetectRangePosExt) {
            lookOutJoystick = joystick;
        }
        else if (Input.GetAxis(joystick) < joyDetectRangeNeg && Input.GetAxis(joystick) > joyDetectRangeNegExt) {
            lookOutJoystick = joystick;
        }
    }

    /// <summary>
    /// Arms a reassignment, which also turns the button red. Clearing lookOutJoystick first stops
    /// an axis detected earlier from being applied at once.
    /// </summary>
    public void ChangeStick() {
        change = true;
        lookOutJoystick = "";
    }

    /// <summary>
    /// The page arrows: the next arrow passes 1 and the previous one -1, within pages 1 to 5.
    /// </summary>
    public void ChangePage(int step) {
        // Example: on page 5 the next arrow gives 6, which is clamped back to 5.
        pageSelected = Mathf.Clamp(pageSelected + step, 1, 5);
    }

    /// <summary>
    /// Opens the wizard at step 1, where Accept records the centre offsets.
    /// </summary>
    public void CalibrateButton() {
        CalibratePanel.SetActive(true);
        calStepsCount = 1;
    }

    /// <summary>
    /// Reached from the step 6 Accept or called directly. Resetting to 0 makes Accept do nothing
    /// until CalibrateButton runs again.
    /// </summary>
    public void ExitCalibrateButton() {
        CalibratePanel.SetActive(false);
        calStepsCount = 0;
    }

    /// <summary>
    /// Creates 40 point objects per axis graph in slots 1 to 40, each parented to that graph's
    /// container. It must run before UpdateGraphs, which repositions these objects every frame.
    /// </summary>
    public void InstantiateGraphLines() {
        for (int i = 1; i <= 40; i++) {
            throttleGraphStore[i] = Instantiate(throttleGraphLine, Vector3.zero, Quaternion.identity, throttleGraphL.transform);
            yawGraphStore[i] = Instantiate(yawGraphLine, Vector3.zero, Quaternion.identity, yawGraphL.transform);
            pitchGraphStore[i] = Instantiate(pitchGraphLine, Vector3.zero, Quaternion.identity, pitchGraphL.transform);
            rollGraphStore[i] = Instantiate(rollGraphLine, Vector3.zero, Quaternion.identity, rollGraphL.transform);
        }
    }

    public void UpdateGraphs() {
        CreateGraph(throttleGraphStore, throttleRateGraphSlider.value, throttleExpGraphSlider.value);
        CreateGraph(yawGraphStore, yawRateGraphSlider.value, yawExpGraphSlider.value);
        CreateGraph(pitchGraphStore, pitchRateGraphSlider.value, pitchExpGraphSlider.value);
        CreateGraph(rollGraphStore, rollRateGraphSlider.value, rollExpGraphSlider.value);
    }

    /// <summary>
    /// Samples the curve from -1 to 1 in steps of 0.05 and moves slot i, starting at 1, to (x × 40,
    /// curve × 40) in the container's local space. For example, x = 0.5 with rate 1 and expo 0.5
    /// gives a curve value of 0.3125 and a point at (20, 12.5).
    /// </summary>
    public void CreateGraph(GameObject[] graphObj, float rateV, float expV) {
        float smoothCurve = 0f;
        var graphPos = new Vector3();
        int i = 0;
        for (float j = -1f; j <= 1f; j += .05f) {
            i++;
            smoothCurve = SmoothCurveF(j, rateV, expV, 1f);
            graphPos = new Vector3(j * 40f, smoothCurve * 40f, 0f);
            graphObj[i].GetComponent<RectTransform>().localPosition = graphPos;
        }
    }

    void JoystickConnected() {
        // shows all connected joystick in UI for Debug
        string[] connectedJoystick = Input.GetJoystickNames();
        string showConnectedJoystick = "";

        for (int i = 0; i < connectedJoystick.Length; i++) {
            if (connectedJoystick[i] != "" && connectedJoystick[i] != null) {
                showConnectedJoystick = showConnectedJoystick + connectedJoystick[i] + " ";
            }
        }
        // Kept names are joined with a trailing space. When none remain the label shows None.
        if (showConnectedJoystick == "") {
            controllerConnected.text = "Connected: None";
        }
        else {
            controllerConnected.text = "Connected: " + showConnectedJoystick;
        }
    }

    /// <summary>
    /// Blends a cubic and a linear term by expV, scaled so that an input of maxOut returns rateV;
    /// the sign of posX is kept. With maxOut 1 the divisor is expV + (1 - expV) = 1, which leaves
    /// (expV·x³ + (1 - expV)·x)·rateV. Example: x 0.5, expV 0.5, rateV 1 gives 0.0625 + 0.25 =
    /// 0.3125, and x 1 gives 1. expV 0 is linear and expV 1 is a pure cubic.
    /// </summary>
    public float SmoothCurveF(float posX, float rateV, float expV, float maxOut) {
        // This is the curve of multicopter controller response
        return (expV * posX * posX * posX + (1 - expV) * posX) * maxOut / (expV * maxOut * maxOut * maxOut + (1 - expV) * maxOut) * rateV;
    }

    /// <summary>
    /// Wizard step 2. The dropdown index plus 1 is the stick mode, 1 to 4. The left vertical stick
    /// is pitch in modes 1 and 3 and throttle in modes 2 and 4, matching the marker layout in
    /// SticksDisplayUpdate. Calibrate's result replaces that axis's name, invert, offset and scale,
    /// and the invert toggle is synced so that pages 2 to 5 keep it.
    /// </summary>
    void LeftStickVerCalSet() {
        Debug.Log("Left Stick Vertical Called");
        Calibrate();
        Debug.Log("Left Stick Vertical: Stick: " + tempStickName + ", Scale: " + tempScale + ", Offset: " + tempOffset + ", Invert " + tempInvert);
        switch (inputModeSelected.value + 1) {
            case 1:
                pitchJoystick = tempStickName;
                pitchJoystickInvert = tempInvert;
                pitchOffset = tempOffset;
                pitchScale = tempScale;
                SetJoystickInvert("pitch", tempInvert);
                break;
            case 2:
                throttleJoystick = tempStickName;
                throttleJoystickInvert = tempInvert;
                throttleOffset = tempOffset;
                throttleScale = tempScale;
                SetJoystickInvert("throttle", tempInvert);
                break;
            case 3:
                pitchJoystick = tempStickName;
                pitchJoystickInvert = tempInvert;
                pitchOffset = tempOffset;
                pitchScale = tempScale;
                SetJoystickInvert("pitch", tempInvert);
                break;
            case 4:
                throttleJoystick = tempStickName;
                throttleJoystickInvert = tempInvert;
                throttleOffset = tempOffset;
                throttleScale = tempScale;
                SetJoystickInvert("throttle", tempInvert);
                break;
        }
        calStepsCount = 3;
    }

    /// <summary>
    /// Wizard step 3: the left horizontal stick is yaw in modes 1 and 2 and roll in modes 3 and 4.
    /// </summary>
    void LeftStickHorCalSet() {
        Debug.Log("Left Stick Horizontal Called");
        Calibrate();
        Debug.Log("Left Stick Horizontal: Stick: " + tempStickName + ", Scale: " + tempScale + ", Offset: " + tempOffset + ", Invert " + tempInvert);
        switch (inputModeSelected.value + 1) {
            case 1:
                yawJoystick = tempStickName;
                yawJoystickInvert = tempInvert;
                yawOffset = tempOffset;
                yawScale = tempScale;
                SetJoystickInvert("yaw", tempInvert);
                break;
            case 2:
                yawJoystick = tempStickName;
                yawJoystickInvert = tempInvert;
                yawOffset = tempOffset;
                yawScale = tempScale;
                SetJoystickInvert("yaw", tempInvert);
                break;
            case 3:
                rollJoystick = tempStickName;
                rollJoystickInvert = tempInvert;
                rollOffset = tempOffset;
                rollScale = tempScale;
                SetJoystickInvert("roll", tempInvert);
                break;
            case 4:
                rollJoystick = tempStickName;
                rollJoystickInvert = tempInvert;
                rollOffset = tempOffset;
                rollScale = tempScale;
                SetJoystickInvert("roll", tempInvert);
                break;
        }
        calStepsCount = 4;
    }

    /// <summary>
    /// Wizard step 4: the right vertical stick is throttle in modes 1 and 3 and pitch in modes 2
    /// and 4.
    /// </summary>
    void RightStickVerCalSet() {
        Debug.Log("Right Stick Vertical Called");
        Calibrate();
        Debug.Log("Right Stick Vertical: Stick: " + tempStickName + ", Scale: " + tempScale + ", Offset: " + tempOffset + ", Invert " + tempInvert);
        switch (inputModeSelected.value + 1) {
            case 1:
                throttleJoystick = tempStickName;
                throttleJoystickInvert = tempInvert;
                throttleOffset = tempOffset;
                throttleScale = tempScale;
                SetJoystickInvert("throttle", tempInvert);
                break;
            case 2:
                pitchJoystick = tempStickName;
                pitchJoystickInvert = tempInvert;
                pitchOffset = tempOffset;
                pitchScale = tempScale;
                SetJoystickInvert("pitch", tempInvert);
                break;
            case 3:
                throttleJoystick = tempStickName;
                throttleJoystickInvert = tempInvert;
                throttleOffset = tempOffset;
                throttleScale = tempScale;
                SetJoystickInvert("throttle", tempInvert);
                break;
            case 4:
                pitchJoystick = tempStickName;
                pitchJoystickInvert = tempInvert;
                pitchOffset = tempOffset;
                pitchScale = tempScale;
                SetJoystickInvert("pitch", tempInvert);
                break;
        }
        calStepsCount = 5;
    }

    /// <summary>
    /// Wizard step 5: the right horizontal stick is roll in modes 1 and 2 and yaw in modes 3 and 4.
    /// The wizard then moves to its closing step 6.
    /// </summary>
    void RightStickHorCalSet() {
        Debug.Log("Right Stick Vertical Called");
        Calibrate();
        Debug.Log("Right Stick Vertical: Stick: " + tempStickName + ", Scale: " + tempScale + ", Offset: " + tempOffset + ", Invert " + tempInvert);
        switch (inputModeSelected.value + 1) {
            case 1:
                rollJoystick = tempStickName;
                rollJoystickInvert = tempInvert;
                rollOffset = tempOffset;
                rollScale = tempScale;
                SetJoystickInvert("roll", tempInvert);
                break;
            case 2:
                rollJoystick = tempStickName;
                rollJoystickInvert = tempInvert;
                rollOffset = tempOffset;
                rollScale = tempScale;
                SetJoystickInvert("roll", tempInvert);
                break;
            case 3:
                yawJoystick = tempStickName;
                yawJoystickInvert = tempInvert;
                yawOffset = tempOffset;
                yawScale = tempScale;
                SetJoystickInvert("yaw", tempInvert);
                break;
            case 4:
                yawJoystick = tempStickName;
                yawJoystickInvert = tempInvert;
                yawOffset = tempOffset;
                yawScale = tempScale;
                SetJoystickInvert("yaw", tempInvert);
                break;
        }
        calStepsCount = 6;
    }

    /// <summary>
    /// Finds the axis deflected past ±0.2 after offset correction and picks the invert and scale
    /// that make that deflection read as -1. Example: a corrected reading of 0.75 gives invert -1
    /// and scale 1/0.75 ≈ 1.333, so the value is -1. A reading of -0.75 gives invert 1 and the same
    /// scale, again -1. SticksDisplayUpdate then draws an upward push at +50 and a leftward push at
    /// -50.
    /// </summary>
    void Calibrate() {
        // These defaults stand when no axis passes the threshold: axis 1 with its offset, invert 1
        // and scale 1. The caller still assigns them to the axis.
        tempStickName = joysticks[1];
        tempOffset = offsetValue[1];
        tempStick = Input.GetAxis(joysticks[1]) + tempOffset;
        tempInvert = 1;
        tempScale = 1f;
        // A later matching axis overwrites an earlier one, so the highest-index deflected axis
        // wins.
        for (int i = 1; i <= 28; i++) {
            if (Input.GetAxis(joysticks[i]) + offsetValue[i] > 0.2f) {
                tempStick = Input.GetAxis(joysticks[i]) + offsetValue[i];
                tempStickName = joysticks[i];
                tempInvert = -1;
                tempOffset = offsetValue[i];
            }
            else if (Input.GetAxis(joysticks[i]) + offsetValue[i] < -0.2f ) {
                tempStick = Input.GetAxis(joysticks[i]) + offsetValue[i];
                tempStickName = joysticks[i];
                tempInvert = 1;
                tempOffset = offsetValue[i];
            }
        }
        // Scale is set only when some axis passed the threshold, so the divisor has a magnitude
        // above 0.2 and the scale stays below 5. Taking the absolute value leaves the direction to
        // tempInvert alone.
        if (tempStick > 0.2f || tempStick < -0.2f) {
            tempScale = 1f / (Input.GetAxis(tempStickName) + tempOffset);
            if (tempScale < 0f) {
                tempScale = -tempScale;
            }
        }

    }

    /// <summary>
    /// The locals shadow the fields, so the throttle, yaw, pitch and roll fields are not changed
    /// here. A full deflection moves a marker 50 units. Vertical values use -50 so that a
    /// calibrated -1 appears at the top.
    /// </summary>
    void SticksDisplayUpdate() {
        float throttle = (Input.GetAxis(throttleJoystick) + throttleOffset) * throttleScale * throttleJoystickInvert;
        float yaw = (Input.GetAxis(yawJoystick) + yawOffset) * yawScale * yawJoystickInvert;
        float pitch = (Input.GetAxis(pitchJoystick) + pitchOffset) * pitchScale * pitchJoystickInvert;
        float roll = (Input.GetAxis(rollJoystick) + rollOffset) * rollScale * rollJoystickInvert;

        // Mode 1: left is yaw/pitch, right is roll/throttle. Mode 2: left is yaw/throttle, right
        // is roll/pitch. Mode 3: left is roll/pitch, right is yaw/throttle. Mode 4: left is
        // roll/throttle, right is yaw/pitch. Any other value leaves the markers where they are.
        switch (inputModeSelected.value + 1) {
            case 1:
                leftStickCalPos.transform.localPosition = new Vector3(yaw * 50f, pitch * -50f, 0f);
                rightStickCalPos.transform.localPosition = new Vector3(roll * 50f, throttle * -50f, 0f);
                break;
            case 2:
                leftStickCalPos.transform.localPosition = new Vector3(yaw * 50f, throttle * -50f, 0f);
                rightStickCalPos.transform.localPosition = new Vector3(roll * 50f, pitch * -50f, 0f);
                break;
            case 3:
                leftStickCalPos.transform.localPosition = new Vector3(roll * 50f, pitch * -50f, 0f);
                rightStickCalPos.transform.localPosition = new Vector3(yaw * 50f, throttle * -50f, 0f);
                break;
            case 4:
                leftStickCalPos.transform.localPosition = new Vector3(roll * 50f, throttle * -50f, 0f);
                rightStickCalPos.transform.localPosition = new Vector3(yaw * 50f, pitch * -50f, 0f);
                break;
        }
    }
}
