/*
 * Eased time drives 1.25 sine cycles: brightness starts near 0.54, peaks at 3.24, is clamped to 0
 * in the dip and ends near 3.24, so alpha never falls below 0.4.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShockShader : FadeShaderBase
{
    public ShockShader(List<Material> materials) : base(materials)
    {
    }

    public override void Update()
    {
        float tm = (Time.time - mStartTime) / mTotalTime;
        float tm1 = 1f - Mathf.Pow(1f - tm, 2.2f);
        float v = 0;
        v = (Mathf.Sin(tm1 * 3.141f * 2.5f) + 0.2f) * 2.7f;
        v = Mathf.Clamp(v, 0, 10);
        float alpha = v > 0.6f ? 1 : v + 0.4f;
        SetMainColor(new Color(v, v, v, alpha));
    }
}
