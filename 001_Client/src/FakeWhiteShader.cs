/*
 * Puts materials under Custom/FakeLight with a white rim and pulses the rim power sinusoidally;
 * starting again during a run only lengthens the duration.
 */
using UnityEngine;
using System.Collections.Generic;

public class FakeWhiteShader : CusShader
{
    public FakeWhiteShader(List<Material> materials)
    {
        this.materials = materials;
        shaderType = "Custom/FakeLight";
        shader = Shader.Find(shaderType);
    }

    public override void Start(float shaderTime)
    {
        if (IsFinished(Time.time))
        {
            shaderStartTime = Time.time;
            this.shaderTime = shaderTime;

            foreach (var m in materials)
            {
                m.shader = this.shader;
                m.SetColor("_RimColor", Color.white);
            }
        }
        else
        {
            this.shaderTime += shaderTime;
        }
    }

    public override void Update()
    {
        // The sine has a 2 s period and is scaled to 2.25 ± 1.75, so the rim power moves between
        // 0.5 and 4.0.
        float v = Mathf.Sin(Time.time * Mathf.PI) * 1.75f + 2.25f;
        foreach (var m in materials)
        {
            m.SetFloat("_RimPower", v);
        }
    }
}
