/*
 * Fades the main colour through three eased sine pulses over the effect's duration; brightness v
 * runs from 0.5 to 1.7, so alpha stays 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlinkShader:FadeShaderBase
{
    public BlinkShader(List<Material> materials) : base(materials)
    {
    }

    public override void Update()
    {
        float tm=(Time.time-mStartTime)/mTotalTime;
        float tm1 = 1 - Mathf.Pow(1-tm, 0.8f);
        float v = (Mathf.Sin(tm1 * 3.141f * 6)+1) * 0.6f + 0.5f;
        float alpha = v > 0.3f ? 1 : (v/0.3f)*1;
        SetMainColor(new Color(v,v,v,alpha));
    }
}
