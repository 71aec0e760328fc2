/*
 * Applies the Custom/FakeLight shader with a fixed rim colour to a list of materials and pulses
 * the rim power every frame. Start begins a new run only when IsFinished reports the current run
 * over.
 */
using UnityEngine;
using System.Collections.Generic;

public class FakeLightShader : CusShader
{
    public FakeLightShader(List<Material> materials)
    {
        this.materials = materials;
        shaderType = "Custom/FakeLight";
        shader = Shader.Find(shaderType);
        prio = 50;
    }

    public override void Start(float shaderTime)
    {
        if (IsFinished(Time.time))
        {
            shaderStartTime = Time.time;
            this.shaderTime = shaderTime;
            foreach (Material m in materials)
            {
                m.shader = this.shader;
                m.SetColor("_RimColor", new Color(0.967f, 0.7f, 0.157f, 0.184f));
            }
        }
        else
        {
            // Starting again during a run adds the new time to the current duration instead of
            // restarting.
            this.shaderTime += shaderTime;
        }
    }

    public override void Update()
    {
        // t swings between 0 and 1 with a 2.5 s period, so v moves from 0.2*6.1 = 1.22 up to
        // 1.2*6.1 = 7.32.
        float t = (1 + Mathf.Sin(Time.time * Mathf.PI * 0.8f)) / 2f;
        float v = (Mathf.Pow(t, 1.4f) + 0.2f) * 6.1f;
        foreach (var m in materials)
        {
            m.SetFloat("_RimPower", v);
        }
    }
}
