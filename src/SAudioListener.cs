using UnityEngine;

public class SAudioListener : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        LookCamForward();
    }

    /// <summary>
    /// Turns the listener to match the camera's forward direction, so stereo panning follows the
    /// view.
    /// </summary>
    private void LookCamForward()
    {
        transform.LookAt(transform.position + Singleton.Instance.CameraController.CamForward);
    }
}
