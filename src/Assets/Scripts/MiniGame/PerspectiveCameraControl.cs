/*
 * Static switch for the camera on this object; cam is set in Start, so Off and On work only after
 * Start has run.
 */
using UnityEngine;

public class PerspectiveCameraControl : MonoBehaviour
{
    private static Camera cam;

    public static void Off()
    {
        cam.gameObject.SetActive(false);
    }

    public static void On()
    {
        cam.gameObject.SetActive(true);
    }

    void Start()
    {
        cam = this.GetComponent<Camera>();
        cam.transparencySortMode = TransparencySortMode.Orthographic;
    }
}
