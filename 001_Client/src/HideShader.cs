/*
 * Fades the main colour in from black with v = tm^2.2: tm 0.5 gives about 0.22 with alpha 0.72,
 * and alpha becomes 1 once v passes 0.6, near tm 0.79.
 */
using UnityEngine;
using System.Collections.Generic;

public class HideShader : FadeShaderBase
{
    public HideShader(List<Material> materials) : base(materials)
    {
    }

    public override void Update()
    {
        float tm = (Time.time - mStartTime) / mTotalTime;
        float v = Mathf.Pow(tm, 2.2f);
        float alpha = v > 0.6f ? 1 : v + 0.5f;
        SetMainColor(new Color(v, v, v, alpha));
    }
}
