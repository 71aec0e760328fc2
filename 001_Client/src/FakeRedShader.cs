/*
 * When started, switches the materials to the Custom/FakeLight shader with a fixed red rim colour;
 * no per-frame animation is defined here.
 */
using UnityEngine;
using System.Collections.Generic;

public class FakeRedShader : CusShader
{
    public FakeRedShader(List<Material> materials)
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
                m.SetColor("_RimColor", new Color(0.77254903f, 0.08627451f, 0.08627451f, 1f));
            }
        }
        else
        {
            // Starting before IsFinished reports the run over only lengthens the duration; the
            // shader and colour are not set again.
            this.shaderTime += shaderTime;
        }
    }
}
