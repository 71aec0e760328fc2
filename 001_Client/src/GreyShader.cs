/*
 * Wraps the given materials in a CusShader that uses the grey shader found by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class GreyShader : CusShader
{
	public GreyShader(List<Material> materials)
	{
		this.materials = materials;

		shaderType = "Custom/GrayShader";
		// Shader.Find returns null if this shader isn't included in the build.
		shader = Shader.Find(shaderType);
	}
}
