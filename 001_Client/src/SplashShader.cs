/*
 * Binds a list of materials to the Custom/RainSplash shader found by name and sets prio to 60; no
 * animation is defined here.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplashShader : CusShader
{
    public SplashShader(List<Material> materials)
    {
        this.materials = materials;
        shaderType = "Custom/RainSplash";
        shader = Shader.Find(shaderType);
        prio = 60;
    }
}
