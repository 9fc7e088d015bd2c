/*
 * Turns stick or touch input into shaped control values and handles crash, splash and range resets
 * for the Rigidbody it sits on. Start loads the per-axis mapping through ReadPref and sets drag.
 * Each FixedUpdate reads the raw axes, shapes them with SmoothCurveF and applies dead zones. It
 * then checks the flight envelope and the reset timer, and publishes the inputs, altitude and
 * speeds in static fields. Collisions, water triggers and Flying_Envelop set Propeller_Thrust's
 * flags to 0; reset_function waits coll_reset_time seconds, and manual_reset restores the start
 * pose and sets the flags back to 1.
 */
using UnityEngine;


public class Quadcopter_Dynamics : Photon.PunBehaviour {
    /// <summary>
    /// Seconds between a collision, splash or range flag going to 0 and the automatic manual_reset
    /// in reset_function.
    /// </summary>
    public float coll_reset_time = 5.0f;
    /// <summary>
    /// resetting marks a pending timed reset, and once_reset keeps a flag that stays at 0 from
    /// restarting the timer each step; manual_reset clears both.
    /// </summary>
    bool resetting;
    float reset_time_begin;
    bool once_reset;
    /// <summary>
    /// Public static, so every instance shares it; Start sets it true and Arm_Quad flips it.
    /// </summary>
    public static bool armed;
    public int testSplash = 1;
    bool isFreeFlight;
    /// <summary>
    /// Shaped stick values, rewritten in every FixedUpdate; being public statics, they are shared
    /// by all instances and readable without a reference.
    /// </summary>
    public static float joy_in_yaw;
    public static float joy_in_throttle;
    public static float joy_in_pitch;
    public static float joy_in_roll;
    /// <summary>
    /// Refreshed at the end of each FixedUpdate and printed by the HUD in ui_scripts.
    /// </summary>
    public static float altitude;
    public static float hor_vel;
    public static float ver_vel;
    /// <summary>
    /// Set by ResetButton; Update turns it into a manual_reset, which clears it again.
    /// </summary>
    public static bool resetButton = false;
    private float aero_Drag;
    private float ang_Drag;
    public static float home_distance;
    public GameObject Human_Cam;
    public static float controller_distance;

    /// <summary>
    /// Final control values after the throttle remap; the inn_ fields below mirror them as instance
    /// fields.
    /// </summary>
    public static float in_yaw;
    public static float in_throttle;
    public static float in_pitch;
    public static float in_roll;
    public float inn_yaw;
    public float inn_throttle;
    public float inn_pitch;
    public float inn_roll;

    /// <summary>
    /// Number taken from the name of the last gate trigger entered; 0 until then.
    /// </summary>
    public int gate_crossed;

    /// <summary>
    /// Per-axis mapping loaded by ReadPref: Input axis name, invert multiplier, dead-zone switch (1
    /// enables), rate and expo for SmoothCurveF, and the offset and scale applied to the raw axis.
    /// </summary>
    string throttleJoyS;
    int throttleJoySInvert;
    int throttleJoySDeadzone;
    float throttleRate;
    float throttleExp;
    float throttleOffset;
    float throttleScale;
    /// <summary>
    /// When 1, the throttle rests at -1 and its full travel -1..1 maps to 0..1; otherwise negative
    /// throttle is cut to 0.
    /// </summary>
    int throttle_Zero_Center;
    string yawJoyS;
    int yawJoySInvert;
    int yawJoySDeadzone;
    float yawRate;
    float yawExp;
    float yawOffset;
    float yawScale;
    string pitchJoyS;
    int pitchJoySInvert;
    int pitchJoySDeadzone;
    float pitchRate;
    float pitchExp;
    float pitchOffset;
    float pitchScale;
    string rollJoyS;
    int rollJoySInvert;
    int rollJoySDeadzone;
    /// <summary>
    /// Half-width of the dead zone, set to 0.15 in Start.
    /// </summary>
    float deadZoneValue;
    float rollRate;
    float rollExp;
    float rollOffset;
    float rollScale;
    /// <summary>
    /// Chooses FixedUpdate's input source: 0 reads the mapped Input axes, and 1 to 4 read the two
    /// on-screen sticks in different layouts. ReadPref overwrites this initializer, and a missing
    /// key reads as 0.
    /// </summary>
    int touchPadMode = 2;
    public GameObject LeftTouchStick;
    public GameObject RightTouchStick;
    string resetBut;
    void Start() {
        // Runs first because FixedUpdate depends on its values; the aero_Drag it reads is replaced
        // below by the read with a 0.1 default.
        ReadPref();
        deadZoneValue = 0.15f;
        // Raises the Rigidbody's angular speed cap, so high rotation rates are not clamped by
        // Unity's default limit.
        transform.GetComponent<Rigidbody>().maxAngularVelocity = 100f;
        aero_Drag = PlayerPrefs.GetFloat("Quad_Drag", 0.1f);
        ang_Drag = PlayerPrefs.GetFloat("Quad_Ang_Drag", 0.1f);
        armed = true;
        gate_crossed = 0;
        Human_Cam = GameObject.Find("Human_Camera");
        testSplash = 1;
        LeftTouchStick = GameObject.Find("MobileJoystickLeft");
        RightTouchStick = GameObject.Find("MobileJoystickRight");
        GetComponent<Rigidbody>().drag = aero_Drag;
        GetComponent<Rigidbody>().angularDrag = ang_Drag;
        resetButton = false;
        // Name of the Input button whose release triggers manual_reset in Update.
        resetBut = PlayerPrefs.GetString("ResetButton");

        // Only the exact string "Racing" clears free flight; any other value gives free flight.
        if (PlayerPrefs.GetString("SimulatorMode") == "Racing")
            isFreeFlight = false;
        else
            isFreeFlight = true;

        // PC mode hides both on-screen sticks; every other mode shows them.
        if (touchPadMode == 0) {
            LeftTouchStick.SetActive(false);
            RightTouchStick.SetActive(false);
        }
        else {
            LeftTouchStick.SetActive(true);
            RightTouchStick.SetActive(true);
        }

    }


    void Update() {
        // GetButtonUp fires once on release, so holding the button resets only once.
        if (Input.GetButtonUp(resetBut)) { //  if reset button is pressed
            manual_reset();
        }
        // Lets UI code request a reset through the static flag, with no reference to this
        // component.
        if (resetButton) {
            manual_reset();
        }
    }

    void FixedUpdate() {
        // Live input is read only in these states: racing or finished, free offline play, or an
        // offline time trial outside its countdown. In any other state the else branch holds the
        // sticks neutral with the throttle at its bottom.
        if (RaceControl.state == RaceState.RACING || RaceControl.state == RaceState.FINISHED || (OfflineMode.offlineMode && !OfflineMode.offlineModeTimeTrial) || (OfflineMode.offlineModeTimeTrial && GamePlayOffline.offLineState != OfflineState.COUNTDOWN)) {
            // Touch cases read the JoystickOnScreen virtual axes and negate the horizontal ones
            // for yaw and roll; case 2 puts throttle and yaw on the left stick and pitch and roll
            // on the right.
            switch (touchPadMode) { // Read and Smoothing the input
                // PC value = -(axis + offset) * scale * invert; for example, axis 0.4, offset 0.1,
                // scale 2 and invert 1 give -(0.5) * 2 = -1.0.
                case 0:
                    // PC mode
                    joy_in_throttle = -(Input.GetAxis(throttleJoyS) + throttleOffset) * throttleScale * throttleJoySInvert;
                    joy_in_yaw = -(Input.GetAxis(yawJoyS) + yawOffset) * yawScale * yawJoySInvert;
                    joy_in_pitch = -(Input.GetAxis(pitchJoyS) + pitchOffset) * pitchScale * pitchJoySInvert;
                    joy_in_roll = - (Input.GetAxis(rollJoyS) + rollOffset) * rollScale * rollJoySInvert;
                    break;
                case 1:
                    // Mobile Mode 1
                    joy_in_throttle = RightTouchStick.GetComponent<JoystickOnScreen>().m_VerticalVirtualAxis;
                    joy_in_yaw = -LeftTouchStick.GetComponent<JoystickOnScreen>().m_HorizontalVirtualAxis;
                    joy_in_pitch = LeftTouchStick.GetComponent<JoystickOnScreen>().m_VerticalVirtualAxis;
                    joy_in_roll = -RightTouchStick.GetComponent<JoystickOnScreen>().m_HorizontalVirtualAxis;
                    break;
                case 2:
                    // Mobile Mode default
                    joy_in_throttle = LeftTouchStick.GetComponent<JoystickOnScreen>().m_VerticalVirtualAxis;
                    joy_in_yaw = -LeftTouchStick.GetComponent<JoystickOnScreen>().m_HorizontalVirtualAxis;
                    joy_in_pitch = RightTouchStick.GetComponent<JoystickOnScreen>().m_VerticalVirtualAxis;
                    joy_in_roll = - RightTouchStick.GetComponent<JoystickOnScreen>().m_HorizontalVirtualAxis;
                    break;
                case 3:
                    // Mobile Mode 2
                    joy_in_throttle = RightTouchStick.GetComponent<JoystickOnScreen>().m_VerticalVirtualAxis;
                    joy_in_yaw = -RightTouchStick.GetComponent<JoystickOnScreen>().m_HorizontalVirtualAxis;
                    joy_in_pitch = LeftTouchStick.GetComponent<JoystickOnScreen>().m_VerticalVirtualAxis;
                    joy_in_roll = - LeftTouchStick.GetComponent<JoystickOnScreen>().m_HorizontalVirtualAxis;
                    break;
                case 4:
                    // Mobile Mode 3
                    joy_in_throttle = LeftTouchStick.GetComponent<JoystickOnScreen>().m_VerticalVirtualAxis;
                    joy_in_yaw = - RightTouchStick.GetComponent<JoystickOnScreen>().m_HorizontalVirtualAxis;
                    joy_in_pitch = RightTouchStick.GetComponent<JoystickOnScreen>().m_VerticalVirtualAxis;
                    joy_in_roll = - LeftTouchStick.GetComponent<JoystickOnScreen>().m_HorizontalVirtualAxis;
                    break;
            }
        } else {
            // Throttle bottom depends on the mode: -1 on a zero-centred stick, which the remap
            // below turns into 0, or 0 otherwise.
            if (throttle_Zero_Center == 1)
                joy_in_throttle = -1.0f;
            else
                joy_in_throttle = 0;
            joy_in_yaw = 0;
            joy_in_pitch = 0;
            joy_in_roll = 0;
        }
        // Curves every axis; with maxOut 1, an input of ±1 yields ±rate, so a rate read as 0 from
        // a missing key zeroes that axis.
        joy_in_throttle = SmoothCurveF(joy_in_throttle, throttleRate, throttleExp, 1.0f);
        joy_in_yaw = SmoothCurveF(joy_in_yaw, yawRate, yawExp, 1.0f);
        joy_in_pitch = SmoothCurveF(joy_in_pitch, pitchRate, pitchExp, 1.0f);
        joy_in_roll = SmoothCurveF(joy_in_roll, rollRate, rollExp, 1.0f);
        // The dead zone is applied after the curve, so it tests shaped values: with 0.15, a shaped
        // roll of 0.1 becomes 0 but 0.2 passes. Throttle skips it when zero-centred, because its
        // rest point is -1, not 0.
        if (throttleJoySDeadzone == 1 && throttle_Zero_Center == 0)
            if (joy_in_throttle < deadZoneValue && joy_in_throttle > -deadZoneValue)
                joy_in_throttle = 0;
        if (yawJoySDeadzone == 1)
            if (joy_in_yaw < deadZoneValue && joy_in_yaw > -deadZoneValue)
                joy_in_yaw = 0;
        if (pitchJoySDeadzone == 1)
            if (joy_in_pitch < deadZoneValue && joy_in_pitch > -deadZoneValue)
                joy_in_pitch = 0;
        if (rollJoySDeadzone == 1)
            if (joy_in_roll < deadZoneValue && joy_in_roll > -deadZoneValue)
                joy_in_roll = 0;

        // Both run before the outputs are published: Flying_Envelop may raise the range flag, and
        // reset_function may start or complete a timed reset.
        Flying_Envelop();
        reset_function();
        altitude = transform.position.y;
        ver_vel = GetComponent<Rigidbody>().velocity.y;
        // Speed in the x-z plane; for example, velocity (3, 1, 4) gives 5.
        hor_vel = Mathf.Sqrt(GetComponent<Rigidbody>().velocity.x * GetComponent<Rigidbody>().velocity.x + GetComponent<Rigidbody>().velocity.z * GetComponent<Rigidbody>().velocity.z);
        in_yaw = joy_in_yaw;
        // Zero-centred remap: -1 gives 0, 0 gives 0.5, and 1 gives 1.
        if (throttle_Zero_Center == 1)
            in_throttle = (joy_in_throttle + 1.0f) * 0.5f;
        else {
            if (joy_in_throttle < 0.0f)
                in_throttle = 0.0f;
            else
                in_throttle = joy_in_throttle;
        }
        in_pitch = joy_in_pitch;
        in_roll = joy_in_roll;
        inn_throttle = in_throttle;
        inn_yaw = in_yaw;
        inn_pitch = in_pitch;
        inn_roll = in_roll;
    }
    /// <summary>
    /// Starts a timer when any Propeller_Thrust flag is 0 and no reset is pending, then calls
    /// manual_reset once coll_reset_time has passed. With the default 5, a crash at t = 12 s resets
    /// at the first physics step after t = 17 s.
    /// </summary>
    void reset_function() {
        if (Propeller_Thrust.Collided == 0 || Propeller_Thrust.Splash == 0 || Propeller_Thrust.out_of_range == 0) {
            if ((!resetting) && (!once_reset)) {
                resetting = true;
                reset_time_begin = Time.time;
                once_reset = true;
            }
        }
        if ((resetting) && Time.time > (reset_time_begin + coll_reset_time)) {
            manual_reset();
        }
    }
    public void Arm_Quad() {
        armed = !armed;
    }
    public void Change_Camera() {
        // Camera 1 switches to 2; any other active value switches to 1.
        if (CameraSettings.Camera_Active == 1) {
            CameraSettings.Change_Active_Camera(2);
        }
        else {
            CameraSettings.Change_Active_Camera(1);
        }
    }
    /// <summary>
    /// Only raises the static flag; the reset itself happens in the next Update.
    /// </summary>
    public static void ResetButton() {
        resetButton = true;
    }
    /// <summary>
    /// Stops the body and places it 0.3 above GamePlay.myStartPosition with identity rotation. It
    /// also resets the controller's PID state, sets all three Propeller_Thrust flags back to 1,
    /// clears the timer state and restores the drag the water trigger raised.
    /// </summary>
    public void manual_reset() {
        // Cleared first so a button request is consumed once.
        resetButton = false;
        GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
        GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, 0f);
        GetComponent<Rigidbody>().position = GetComponent<GamePlay>().myStartPosition + new Vector3(0f, 0.3f, 0f);
        GetComponent<Rigidbody>().rotation = Quaternion.identity;
        GetComponent<Controller_Board>().Reset_PID();
        Propeller_Thrust.Collided = 1;
        Propeller_Thrust.Splash = 1;
        Propeller_Thrust.out_of_range = 1;
        resetting = false;
        once_reset = false;
        GetComponent<Rigidbody>().drag = aero_Drag;
        GetComponent<Rigidbody>().angularDrag = ang_Drag;
    }
    void OnCollisionEnter(Collision collisionInfo) {
        // Only impacts faster than 5 units per second raise the collision flag; slower contacts
        // are ignored.
        if (transform.GetComponent<Rigidbody>().velocity.magnitude > 5f)
            Propeller_Thrust.Collided = 0;
    }
    void Flying_Envelop() {
        // Distance to the object named Human_Camera, found in Start. Beyond 600, or above 120 in
        // height, the range flag goes to 0, and only manual_reset sets it back.
        controller_distance = Vector3.Distance(Human_Cam.transform.position, transform.position);
        if ((controller_distance > 600f) || (transform.position.y > 120f))
            Propeller_Thrust.out_of_range = 0;
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.CompareTag("water")) {
            // Heavy drag holds the body in the water until manual_reset restores the stored drag
            // values.
            GetComponent<Rigidbody>().drag = 25f;
            GetComponent<Rigidbody>().angularDrag = 25f;
            Propeller_Thrust.Splash = 0;
        }
        if (other.gameObject.CompareTag("gates")) {
            Debug.Log("Gate Crossed Called: " + other.gameObject.name);
            gate_crossed = convert_str_int(other.gameObject.name);
        }
    }
    /// <summary>
    /// Joins every digit in the string, wherever it appears, and parses the result: "Gate12" gives
    /// 12, "G1_ate2" gives 12, and a name with no digits gives 0.
    /// </summary>
    public int convert_str_int(string a) {
        string find_num = string.Empty;
        int ret_num = 0;
        for (int i = 0; i < a.Length; i++) {
            if (char.IsDigit(a[i]))
                find_num += a[i];
        }
        if (find_num.Length > 0) {
            ret_num = int.Parse(find_num);
        }
        return ret_num;
    }
    /// <summary>
    /// Missing int and float keys read as 0, so an axis without stored settings gets 0 for scale,
    /// rate and invert.
    /// </summary>
    void ReadPref() {
        throttleJoyS = PlayerPrefs.GetString("ThrottleStick");
        throttleJoySInvert = PlayerPrefs.GetInt("ThrottleInvert");
        throttleJoySDeadzone = PlayerPrefs.GetInt("ThrottleDeadzone");
        throttleRate = PlayerPrefs.GetFloat("ThrottleRate");
        throttleExp = PlayerPrefs.GetFloat("ThrottleExp");
        throttleOffset = PlayerPrefs.GetFloat("ThrottleOffset");
        throttleScale = PlayerPrefs.GetFloat("ThrottleScale");
        throttle_Zero_Center = PlayerPrefs.GetInt("Throttle_Zero_Center");
        yawJoyS = PlayerPrefs.GetString("YawStick");
        yawJoySInvert = PlayerPrefs.GetInt("YawInvert");
        yawJoySDeadzone = PlayerPrefs.GetInt("YawDeadzone");
        yawRate = PlayerPrefs.GetFloat("YawRate");
        yawExp = PlayerPrefs.GetFloat("YawExp");
        yawOffset = PlayerPrefs.GetFloat("YawOffset");
        yawScale = PlayerPrefs.GetFloat("YawScale");
        pitchJoyS = PlayerPrefs.GetString("PitchStick");
        pitchJoySInvert = PlayerPrefs.GetInt("PitchInvert");
        pitchJoySDeadzone = PlayerPrefs.GetInt("PitchDeadzone");
        pitchRate = PlayerPrefs.GetFloat("PitchRate");
        pitchExp = PlayerPrefs.GetFloat("PitchExp");
        pitchOffset = PlayerPrefs.GetFloat("PitchOffset");
        pitchScale = PlayerPrefs.GetFloat("PitchScale");
        rollJoyS = PlayerPrefs.GetString("RollStick");
        rollJoySInvert = PlayerPrefs.GetInt("RollInvert");
        rollJoySDeadzone = PlayerPrefs.GetInt("RollDeadzone");
        rollRate = PlayerPrefs.GetFloat("RollRate");
        rollExp = PlayerPrefs.GetFloat("RollExp");
        rollOffset = PlayerPrefs.GetFloat("RollOffset");
        rollScale = PlayerPrefs.GetFloat("RollScale");
        touchPadMode = PlayerPrefs.GetInt("TouchPadMode");
        aero_Drag = PlayerPrefs.GetFloat("Quad_Drag");
    }
    /// <summary>
    /// With maxOut 1 the denominator is e + (1 - e) = 1, so y = (e·x³ + (1 - e)·x)·r. For example,
    /// e 0.5, x 0.5 and r 1 give 0.0625 + 0.25 = 0.3125, below the linear 0.5, while x = ±1 still
    /// gives ±r.
    /// </summary>
    public float SmoothCurveF(float posX, float rateV, float expV, float maxOut) {
        /*
        y = ( ex^3 + (1-e)x ) * m / ( em^3 + (1-e)m ) * r
        x: X position of the controller joystick range (-1 ~ +1)
        y: Rate
        e: Expo value. (if e=0, curve graph is a straight line, if e=1, curve graph is a cubic curve)
        m: maxOut (usually 1)
        r: rate
        */
        return ((expV * posX * posX * posX + (1 - expV) * posX) * maxOut / (expV * maxOut * maxOut * maxOut + (1 - expV) * maxOut)) * rateV;
    }
}
