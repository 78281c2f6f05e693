/*
 * Measures frames per second over windows of a quarter second and exposes the latest value through
 * FPS.
 */
using UnityEngine;
using UnityEngine.UI;

public class SGodModeFPSCounter : MonoBehaviour
{
    float frameCount = 0f;
    float dt = 0.0f;
    float fps = 0.0f;
    float updateRate = 4.0f;  // 4 updates per sec.

    public float FPS
    {
        get { return fps; }
    }

    void Update()
    {
        frameCount++;
        dt += Time.deltaTime;
        // Example: 16 frames over 0.26 s gives fps of about 61.5; the 0.01 s beyond the window
        // carries into the next one while the frame count restarts at zero.
        if (dt > 1.0 / updateRate)
        {
            fps = frameCount / dt;
            frameCount = 0;
            dt -= 1.0f / updateRate;
        }
    }
}
