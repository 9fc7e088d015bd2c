/*
 * Switches between screen display and a Cardboard VR device and moves the HUD canvas to match.
 * Start turns XR off and reads the VR button and the camera tilt. In VR the canvas becomes a small
 * world-space panel parented to the quad, and Disable_VR returns it to a screen overlay. The
 * static vrEnabled flag records the mode for ui_scripts, and Escape or the VR button drive the
 * change.
 */
using UnityEngine;
using UnityEngine.XR;
using UnityEngine.UI;


public class VR_Settings : MonoBehaviour
{
    public GameObject CanvasHUD;
    public GameObject Quad250;
    public static bool vrEnabled;
    float camAngle;
    string vrButton;

    // Start is called before the first frame update
    void Start()
    {
        XRSettings.enabled = false;
        // The HUD starts on the screen, so the flag starts off even after a scene reload.
        vrEnabled = false;
        // Found by name, so an object with this exact clone name must exist when Start runs; both
        // VR methods use it.
        Quad250 = GameObject.Find("Quad_250(Clone)");
        vrButton = PlayerPrefs.GetString("VRButton");
        camAngle = PlayerPrefs.GetFloat("Quad_Cam_Tilt");
    }

    // Update is called once per frame
    void Update()
    {
        XRSettings.enabled = true;
        if (Input.GetKeyUp(KeyCode.Escape))
            Disable_VR();
        // Enable_VR works as a toggle: pressing again while enabled calls Disable_VR.
        if (Input.GetButtonUp(vrButton))
            Enable_VR();

    }
    public void Enable_VR()
    {
        if (vrEnabled == false)
        {
            
            XRSettings.LoadDeviceByName("cardboard");
            XRSettings.enabled = true;
            CanvasHUD.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
            // Parented to the quad so the panel moves with it, 0.8 ahead along local z and tilted
            // about x by the negative camera tilt.
            CanvasHUD.transform.parent = Quad250.transform;
            CanvasHUD.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, 0.0f, 0.8f);
            Quaternion rot_quad = Quaternion.identity;
            rot_quad.eulerAngles = new Vector3(-camAngle, 0.0f, 0.0f);
            CanvasHUD.GetComponent<RectTransform>().localRotation = rot_quad;
            // 720 × 0.00125 gives a panel 0.9 units wide in the world.
            CanvasHUD.GetComponent<RectTransform>().localScale = new Vector3(0.00125f, 0.00125f, 0.00125f);
            CanvasHUD.GetComponent<RectTransform>().sizeDelta = new Vector2(720, 720);

            vrEnabled = true;
        }
        else
        {
            Disable_VR();
        }
    }
    public void Disable_VR()
    {
        XRSettings.LoadDeviceByName("none");
        CanvasHUD.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        CanvasHUD.transform.parent = gameObject.transform;
        // Leaves the canvas with no parent; passing true keeps its world position until the lines
        // below set it.
        CanvasHUD.transform.SetParent(null, true);
        CanvasHUD.GetComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
        CanvasHUD.GetComponent<RectTransform>().rotation = Quaternion.identity;
        CanvasHUD.GetComponent<RectTransform>().position = Quad250.transform.position + new Vector3(506.0f, 207.0f, 0.0f);
        CanvasHUD.GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);
        XRSettings.enabled = false;
        vrEnabled = false;
    }
}
