/*
 * FixedUpdate turns c_input into a clamped command and subtracts a thrust loss that grows with
 * airspeed along the propeller's local z. LateUpdate reuses that command for spin, blur and sound.
 * Settings are read from PlayerPrefs only in Start, so later changes are not picked up by a
 * running component.
 */
using UnityEngine;

/// <summary>
/// Works out the thrust of one propeller each physics step and drives its spin, blur, pitch and
/// volume. The static Collided, Splash and out_of_range flags are shared by all propellers, so one
/// hit cuts the thrust of every propeller.
/// </summary>
public class Propeller_Thrust : MonoBehaviour
{
    // CW or CCW
    int rotation_reverse_multi = 1;

    public Transform Quad;
    private int arm_off;

    private float input_inst;

    // Drone Dynamics
    private float local_velocity;
    public float dynamic_thrust_velocity;
    public bool is_clockwise;

    public float c_input;

    // Quad Settings
    public float max_rpm;
    public float prop_pitch;
    public float max_thrust;
    public float thrust;
    public float multi_vfx = 2f;
    public float pitch_vfx = 2f;
    public float volume_vfx = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<AudioSource>().enabled = true;

        ReadPref();

        // Each propeller's Start sets the shared flags back to 1, which re-enables all propellers.
        Collided = 1;
        Splash = 1;
        out_of_range = 1;
        volume_vfx = 1.0f;

        if (is_clockwise == true)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            rotation_reverse_multi = 1;
        }
        else
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            rotation_reverse_multi = -1;
        }
    }

    void FixedUpdate()
    {


        if (Quadcopter_Dynamics.armed == true)
        {
            arm_off = 1;
            if (Quad.GetComponent<Controller_Board>().Control_Mode == 2)
            {
                // Mode 2 lets the command go down to -1. Otherwise it has a floor of 0.025, so an
                // armed propeller keeps idling even after a flag drops to 0.
                input_inst = Mathf.Clamp(c_input * Collided * Splash * out_of_range, -1f, 1f);
            }
            else
            {
                input_inst = Mathf.Clamp(c_input * Collided * Splash * out_of_range, 0.025f, 1f);
            }
        }
        else
        {
            input_inst = 0f;
            // arm_off 0 also cancels the airspeed loss below, so thrust is exactly 0 when
            // disarmed.
            arm_off = 0;
        }

        Vector3 localVel = transform.InverseTransformDirection(Quad.GetComponent<Rigidbody>().GetPointVelocity(transform.position));
        local_velocity = localVel.z;

        // With prop pitch 0.1 and 25000 rpm, dynamic_thrust_velocity is 0.1*25000/60 ≈ 41.7. At
        // 20.8 along local z, dynamics is half of max_thrust.
        float lV = Mathf.Clamp(local_velocity, -dynamic_thrust_velocity, dynamic_thrust_velocity);

        float dynamics = max_thrust * (lV / dynamic_thrust_velocity);

        // For example, full input with max_thrust 6.5 at that speed gives 6.5 - 3.25 = 3.25.
        // Negative lV raises thrust above the command.
        thrust = (input_inst * max_thrust) - (dynamics * Collided * Splash * out_of_range * arm_off);


    }

    void LateUpdate()
    {
        VFX();
    }

    void VFX()
    {
        // Negative multipliers keep their product with a negative input_inst positive.
        if (input_inst < 0f)
        {
            multi_vfx = -2.0f * Collided * Splash * out_of_range; pitch_vfx = -2f * Collided * Splash * out_of_range; volume_vfx = -0.15f * Collided * Splash * out_of_range;
        }
        else
        {
            multi_vfx = 2.0f * Collided * Splash * out_of_range; pitch_vfx = 5f * Collided * Splash * out_of_range; volume_vfx = 0.15f * Collided * Splash * out_of_range;
        }

        transform.Rotate(0, 0f, input_inst * max_rpm * rotation_reverse_multi);
        float myalpha = Mathf.Clamp(input_inst * multi_vfx, 0f, 1f);
        GetComponent<Renderer>().materials[0].color = new Color(0f, 0f, 0f, myalpha);
        GetComponent<Renderer>().materials[1].color = new Color(0f, 0f, 0f, 1f - myalpha);
        GetComponent<AudioSource>().pitch = Mathf.Clamp(input_inst * pitch_vfx, 2f, 5f);
        GetComponent<AudioSource>().volume = Mathf.Clamp(input_inst * volume_vfx, 0.0f, 0.75f);
    }

    void ReadPref()
    {
        max_thrust = PlayerPrefs.GetFloat("Quad_Thrust");
        prop_pitch = PlayerPrefs.GetFloat("Quad_Prop_Pitch");
        max_rpm = PlayerPrefs.GetFloat("Quad_Max_RPM");
        dynamic_thrust_velocity = (prop_pitch * ((max_rpm / 60f)));
    }

    void OnTriggerEnter(Collider other)
    {
        // Only contact while the command is above 0.2 zeroes the shared flag.
        if (input_inst > 0.2)
        {
            Collided = 0;
        }
    }

    public static int Collided = 1;
    public static int Splash = 1;
    public static int out_of_range = 1;
}
