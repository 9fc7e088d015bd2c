/*
 * Each frame, pushes the attached Rigidbody with a random force and a random torque. Every
 * component is drawn from plus or minus its limit.
 */
using System;
using UnityEngine;



public class External_Forces : MonoBehaviour
{
    public float random_force = 0.01f;
    public float random_torque = 0.0001f;
    public float wind_direction;
    public float wind_speed;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Because this runs in Update, the number of pushes per second follows the frame rate.
        // With random_force 0.01, each axis gets a value in [-0.01, 0.01].
        transform.GetComponent<Rigidbody>().AddForce(UnityEngine.Random.Range(-random_force, random_force), UnityEngine.Random.Range(-random_force, random_force), UnityEngine.Random.Range(-random_force, random_force));
        transform.GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.Range(-random_torque, random_torque), UnityEngine.Random.Range(-random_torque, random_torque), UnityEngine.Random.Range(-random_torque, random_torque));
    }
}
