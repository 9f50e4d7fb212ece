/*
 * Keeps one of two cameras active, starting in the top-down view; setFreeView switches between
 * them.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public Camera freelookCamera;
    public Camera topdownCamera;

    public void Start()
    {
        freelookCamera.gameObject.SetActive(false);
        topdownCamera.gameObject.SetActive(true);
    }

    public void setFreeView(bool on)
    {
        freelookCamera.gameObject.SetActive(on);
        topdownCamera.gameObject.SetActive(!on);
    }
}
