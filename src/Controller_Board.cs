using UnityEngine;

/// <summary>
/// The flight controller. Each physics step a rate PID per axis compares the rates the sticks ask
/// for with the body's measured rates, mixes the outputs with the throttle into each propeller's
/// input and applies each propeller's thrust to the quad. pitch and roll are the body's angles in
/// degrees, which the HUD's horizon reads.
/// </summary>
public class Controller_Board : MonoBehaviour
{
    public int Control_Mode;
    public static float pitch;
    public static float roll;

    // Per axis in the body's frame: x pitch, y yaw, z roll.
    private Vector3 p_Gain;
    private Vector3 i_Gain;
    private Vector3 d_Gain;
    private Vector3 rates;
    private Vector3 integral;
    private Vector3 lastError;

    // The gains are per 5000 of propeller input, so the default 45 gives 0.009 input per rad/s of
    // error.
    private const float pid_Scale = 0.0002f;
    // The reaction torque of a spinning propeller, in N·m per N of its thrust.
    private const float yaw_Torque = 0.05f;

    private Propeller_Thrust[] propellers;
    private Rigidbody rb;

    void Start()
    {
        Control_Mode = PlayerPrefs.GetInt("Quad_Mode");
        p_Gain = new Vector3(PlayerPrefs.GetFloat("Quad_Pitch_P"), PlayerPrefs.GetFloat("Quad_Yaw_P"), PlayerPrefs.GetFloat("Quad_Roll_P"));
        i_Gain = new Vector3(PlayerPrefs.GetFloat("Quad_Pitch_I"), PlayerPrefs.GetFloat("Quad_Yaw_I"), PlayerPrefs.GetFloat("Quad_Roll_I"));
        d_Gain = new Vector3(PlayerPrefs.GetFloat("Quad_Pitch_D"), PlayerPrefs.GetFloat("Quad_Yaw_D"), PlayerPrefs.GetFloat("Quad_Roll_D"));
        // Full-stick rates in rad/s, as QuadSettings shows them.
        rates = new Vector3(PlayerPrefs.GetFloat("Quad_Pitch_Rates"), PlayerPrefs.GetFloat("Quad_Yaw_Rates"), PlayerPrefs.GetFloat("Quad_Roll_Rates"));
        rb = GetComponent<Rigidbody>();
        rb.mass = PlayerPrefs.GetFloat("Quad_Weight");
        propellers = GetComponentsInChildren<Propeller_Thrust>();
        Reset_PID();
    }

    void FixedUpdate()
    {
        // Pitch stick up turns the nose down (+x); roll and yaw sticks to the left give +z and -y.
        Vector3 wanted = Vector3.Scale(new Vector3(Quadcopter_Dynamics.in_pitch, -Quadcopter_Dynamics.in_yaw, Quadcopter_Dynamics.in_roll), rates);
        Vector3 error = wanted - transform.InverseTransformDirection(rb.angularVelocity);
        integral += error * Time.fixedDeltaTime;
        Vector3 output = (Vector3.Scale(p_Gain, error) + Vector3.Scale(i_Gain, integral) + Vector3.Scale(d_Gain, (error - lastError) / Time.fixedDeltaTime)) * pid_Scale;
        lastError = error;

        // In mode 2 the throttle spans -1 to 1, so thrust can reverse.
        float throttle = Quadcopter_Dynamics.in_throttle;
        if (Control_Mode == 2)
        {
            throttle = throttle * 2f - 1f;
        }

        foreach (Propeller_Thrust prop in propellers)
        {
            // Front propellers lift the nose, right ones roll left, and a clockwise one turns the
            // body anticlockwise, the negative way around y.
            Vector3 arm = prop.transform.localPosition;
            float spin = prop.is_clockwise ? -1f : 1f;
            prop.c_input = throttle - output.x * Mathf.Sign(arm.z) + output.z * Mathf.Sign(arm.x) + output.y * spin;
            rb.AddForceAtPosition(prop.transform.forward * prop.thrust, prop.transform.position);
            rb.AddTorque(prop.transform.forward * (prop.thrust * yaw_Torque * spin));
        }

        Vector3 angles = transform.eulerAngles;
        pitch = angles.x > 180f ? angles.x - 360f : angles.x;
        roll = angles.z > 180f ? angles.z - 360f : angles.z;
    }

    public void Reset_PID()
    {
        integral = Vector3.zero;
        lastError = Vector3.zero;
    }
}
