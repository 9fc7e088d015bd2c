using UnityEngine;

/// <summary>
/// On the quad: applies the onboard camera's settings when the scene starts, and makes one camera
/// the one that renders, the quad's own (1) or the ground camera "Human_Camera" (2).
/// </summary>
public class CameraSettings : MonoBehaviour
{
    public static int Camera_Active = 1;
    private static CameraSettings ins;
    public Camera quadCamera;
    private Camera humanCamera;

    void Start()
    {
        ins = this;
        humanCamera = GameObject.Find("Human_Camera").GetComponent<Camera>();
        quadCamera.fieldOfView = PlayerPrefs.GetFloat("Quad_Cam_FOV");
        // The tilt raises the view, a negative turn about x, as VR_Settings tilts the HUD.
        quadCamera.transform.localEulerAngles = new Vector3(-PlayerPrefs.GetFloat("Quad_Cam_Tilt"), 0f, 0f);
        Change_Active_Camera(1);
    }

    public static void Change_Active_Camera(int camera)
    {
        Camera_Active = camera;
        ins.quadCamera.enabled = camera == 1;
        ins.humanCamera.enabled = camera == 2;
    }
}
