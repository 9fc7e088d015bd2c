/*
 * Each LateUpdate while VR is on, sets this transform's local rotation from the inverse of the
 * center-eye rotation. With VR off, it restores the local rotation captured in Start.
 */
using UnityEngine;

public class Disable_Head_Tracking : MonoBehaviour
{

    public Transform Cam_Parent;
    private Quaternion startRot, startRotLocal, HeadRot;
    private Quaternion rot;
    private Camera cam;
    private Vector3 startPos;

    void Start()
    {
        startRot = transform.localRotation;
        startRotLocal = transform.localRotation;
        cam = GetComponentInChildren<Camera>();
    }

    private void LateUpdate()
    {
        if (VR_Settings.vrEnabled == true)
        {
            rot = Quaternion.Inverse(UnityEngine.XR.InputTracking.GetLocalRotation(UnityEngine.XR.XRNode.CenterEye));
            // The components are written as x, z, y with w negated, so the result differs from the
            // plain inverse.
            transform.localRotation =  new Quaternion (rot.x,rot.z,rot.y,-rot.w) ;
        }else
        {
            transform.localRotation = startRotLocal;
        }
        
    }
}
