/*
 * Binds a list of materials to the Custom/RoadGrayShader shader, found by name; no animation is
 * defined here.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadGrayShader : CusShader
{
    public RoadGrayShader(List<Material> materials)
    {
        this.materials = materials;
        shaderType = "Custom/RoadGrayShader";
        shader = Shader.Find(shaderType);
    }
}
