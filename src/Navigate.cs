using UnityEngine;

/// <summary>
/// Flies the track designer's camera with the two on-screen sticks while it is enabled: the left
/// stick moves it forward, back and sideways, the right one turns it and raises or lowers it.
/// </summary>
public class Navigate : MonoBehaviour
{
    public JoystickOnScreen leftStick;
    public JoystickOnScreen rightStick;
    public float moveSpeed = 10f;
    public float turnSpeed = 60f;
    public float climbSpeed = 5f;

    void Update()
    {
        transform.position += (transform.forward * leftStick.m_VerticalVirtualAxis + transform.right * leftStick.m_HorizontalVirtualAxis) * moveSpeed * Time.deltaTime;
        transform.position += Vector3.up * rightStick.m_VerticalVirtualAxis * climbSpeed * Time.deltaTime;
        transform.Rotate(0f, rightStick.m_HorizontalVirtualAxis * turnSpeed * Time.deltaTime, 0f, Space.World);
    }
}
