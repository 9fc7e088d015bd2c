using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An on-screen touch stick. A drag moves the knob within MovementRange of its centre and sets
/// both axes from its offset, -1 to 1; on release the knob springs back. The stick that carries
/// throttle keeps its vertical axis while the throttle spring is off.
/// </summary>
public class JoystickOnScreen : MonoBehaviour, IDragHandler, IPointerUpHandler
{
    public float MovementRange = 100f;
    public float m_HorizontalVirtualAxis;
    public float m_VerticalVirtualAxis;
    private Vector3 m_StartPos;
    private bool holdVertical;

    void Start()
    {
        m_StartPos = transform.position;
        // Throttle is on the right stick in touch modes 1 and 3 and on the left one in 2 and 4, as
        // Quadcopter_Dynamics reads them. Throttle_Spring is stored inverted: 1 means off.
        int mode = PlayerPrefs.GetInt("TouchPadMode");
        bool throttleStick = (name == "MobileJoystickLeft" && (mode == 2 || mode == 4)) || (name == "MobileJoystickRight" && (mode == 1 || mode == 3));
        holdVertical = throttleStick && PlayerPrefs.GetInt("Throttle_Spring") == 1;
        // A held, zero-centred throttle starts at the bottom of its travel, -1, its rest.
        if (holdVertical && PlayerPrefs.GetInt("Throttle_Zero_Center") == 1)
        {
            m_VerticalVirtualAxis = -1f;
            transform.position = m_StartPos + new Vector3(0f, -MovementRange, 0f);
        }
    }

    public void OnDrag(PointerEventData data)
    {
        Vector3 offset = (Vector3)data.position - m_StartPos;
        offset = new Vector3(Mathf.Clamp(offset.x, -MovementRange, MovementRange), Mathf.Clamp(offset.y, -MovementRange, MovementRange), 0f);
        transform.position = m_StartPos + offset;
        m_HorizontalVirtualAxis = offset.x / MovementRange;
        m_VerticalVirtualAxis = offset.y / MovementRange;
    }

    public void OnPointerUp(PointerEventData data)
    {
        m_HorizontalVirtualAxis = 0f;
        if (!holdVertical)
        {
            m_VerticalVirtualAxis = 0f;
        }
        transform.position = m_StartPos + new Vector3(0f, m_VerticalVirtualAxis * MovementRange, 0f);
    }
}
