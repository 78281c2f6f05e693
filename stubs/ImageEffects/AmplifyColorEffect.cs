// Stand-in for Amplify Color's AmplifyColorEffect (camera colour grading): grades nothing. It keeps
// its fields (LutTexture, LutBlendTexture, BlendAmount, UseVolumes, Exposure). BlendTo blends towards
// the texture given: BlendAmount runs from 0 to 1 over the time given (in its Update), then the
// texture becomes LutTexture, BlendAmount returns to 0 and the callback runs.
using System;
using UnityEngine;

public class AmplifyColorEffect : MonoBehaviour
{
    public Texture LutTexture;
    public Texture LutBlendTexture;
    public float BlendAmount;
    public bool UseVolumes;
    public float Exposure = 1f;

    private bool blending;
    private float blendTime;
    private float blendElapsed;
    private Action onFinishBlend;

    public void BlendTo(Texture blendTargetLUT, float blendTimeInSec, Action onFinishBlend = null)
    {
        LutBlendTexture = blendTargetLUT;
        BlendAmount = 0f;
        blendTime = blendTimeInSec;
        blendElapsed = 0f;
        this.onFinishBlend = onFinishBlend;
        blending = true;
    }

    private void Update()
    {
        if (!blending)
        {
            return;
        }
        blendElapsed += Time.deltaTime;
        if (blendElapsed < blendTime)
        {
            BlendAmount = blendElapsed / blendTime;
            return;
        }
        blending = false;
        LutTexture = LutBlendTexture;
        LutBlendTexture = null;
        BlendAmount = 0f;
        if (onFinishBlend != null)
        {
            onFinishBlend();
        }
    }
}
