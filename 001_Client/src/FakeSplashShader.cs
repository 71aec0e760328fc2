/*
 * Flashes materials under Custom/FakeLight by swinging the rim colour between dimmed white and a
 * configurable FlashColor while the rim power pulses in step. SetArgs supplies the colour, Start
 * assigns the shader, and Update animates each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class FakeSplashShader : CusShader
{
    protected Color FlashColor = new Color(1f, 1f, 0f, 1f);


    public FakeSplashShader(List<Material> materials)
    {
        this.materials = materials;
        shaderType = "Custom/FakeLight";
        shader = Shader.Find(shaderType);
    }

    public override void SetArgs(float[] args)
    {
        base.SetArgs(args);
        // args must hold at least four values, read as red, green, blue and alpha; a shorter array
        // throws IndexOutOfRangeException.
        FlashColor = new Color(args[0], args[1], args[2], args[3]);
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
                m.SetFloat("_RimPower", 1);
            }
        }
        else
        {
            this.shaderTime += shaderTime;
        }
    }

    public override void Update()
    {
        int speed = 6;
        float t0 = Mathf.Sin(Time.time * Mathf.PI * speed) * 1.75f + 2.25f;
        // With speed 6 both values repeat every third of a second: t0 spans 0.5 to 4.0, and t1
        // spans 0 to 1.
        float t1 = (Mathf.Sin(Time.time * Mathf.PI * speed) + 1) / 2.0f;

        // At t1 = 1 the colour is 0.8 white, at t1 = 0 it is FlashColor, and t1 = 0.5 gives 0.4
        // white plus half of FlashColor.
        Color c = Color.white * 0.8f * t1 + FlashColor * (1 - t1);

        foreach (var m in materials)
        {
            m.SetColor("_Color", new Color(1, 1, 1, 1));
            m.SetColor("_RimColor", c);

            m.SetFloat("_RimPower", t0);
        }
    }
}
