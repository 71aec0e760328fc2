/*
 * Runs timed shader effects on the materials of a character's SkinnedMeshRenderers. Start collects
 * the materials and enters Normal, so an effect is active from the first frame. Effects are
 * CusShader objects built lazily per ShaderType by Transfer and cached in a dictionary.
 * SwitchShader applies an effect only when its priority is at least the current one,
 * SwitchShaderEx also passes arguments to an accepted effect, and StopShader returns to Normal
 * only if the named effect is active. Update returns to Normal once the active effect's time has
 * elapsed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShaderConrol : MonoBehaviour {

    List<Material> allMaterials = new List<Material>();
    Dictionary<ShaderType, CusShader> shaders = new Dictionary<ShaderType,CusShader>();
    CusShader currentShader;
    ShaderType curentType;
    /// <summary>
    /// Reports the active effect type; it reads Normal again once a timed effect has expired and
    /// Update has switched back.
    /// </summary>
    public ShaderType Curent {
        get { return curentType; }
    }

    void Start() {
        // Reading materials gives each renderer its own copies, so shader changes affect only this
        // character.
        SkinnedMeshRenderer[] smrs = GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer smr in smrs) {
            foreach (Material m in smr.materials) {
                allMaterials.Add(m);
            }
        }
        SwitchDefault();
    }

    /// <summary>
    /// Other types log and return null, and the null is cached and then refused by SwitchShader.
    /// </summary>
    CusShader Transfer(ShaderType shaderType) {
        switch (shaderType) {
            case ShaderType.Normal:
                return new NormalShader(allMaterials);
            case ShaderType.RedBody:
                return new RedBodyShader(allMaterials);
            case ShaderType.YellowBody:
                return new YellowBodyShader(allMaterials);
            case ShaderType.RoadGrey:
                return new RoadGrayShader(allMaterials);
            default:
                Debug.Log("不存在该shader:" + shaderType);
                return null;
        }
    }

    /// <summary>
    /// Bypasses priority, so it replaces even a priority-50 body colour. The outgoing effect is
    /// reset so its next Start reapplies its shader.
    /// </summary>
    public void SwitchDefault() {
        if(!shaders.ContainsKey(ShaderType.Normal)) {
            shaders.Add(ShaderType.Normal, Transfer(ShaderType.Normal));
        }
        if(curentType != ShaderType.Normal && currentShader != null) {
            currentShader.Reset();
        }
        
        currentShader = shaders[ShaderType.Normal];
        curentType = ShaderType.Normal;
        currentShader.Start(float.MaxValue);
    }

    /// <summary>
    /// Arguments are applied only when the switch is accepted; the base CusShader.SetArgs does
    /// nothing.
    /// </summary>
    public void SwitchShaderEx(ShaderType shaderType, float[] args, float shaderTime = float.MaxValue) {
        if(SwitchShader(shaderType, shaderTime)) {
            currentShader.SetArgs(args);
        }
    }

    /// <summary>
    /// Returns false and changes nothing when another effect is active, so stopping a refused or
    /// replaced effect cannot clear the current one.
    /// </summary>
    public bool StopShader(ShaderType shaderType) {
        if(curentType == shaderType) {
            SwitchDefault();
            return true;
        }else {
            return false;
        }
    }

    /// <summary>
    /// Example: while YellowBody (priority 50) runs, RedBody (50) is accepted, YellowBody is reset
    /// and RedBody starts. A SwitchShader call for Normal (priority 0) is refused, so only
    /// SwitchDefault, StopShader or expiry returns to Normal.
    /// </summary>
    public bool SwitchShader(ShaderType shaderType, float shaderTime = float.MaxValue) {
        if (!shaders.ContainsKey(shaderType)) {
            shaders.Add(shaderType, Transfer(shaderType));
        }
        CusShader newShader = shaders[shaderType];
        // Transfer gives null for an unsupported type: refused.
        if(newShader == null) {
            Debug.Log(shaderType);
            return false;
        }

        if(currentShader != null) {
            if(newShader.GetPrio() >= currentShader.GetPrio()) {
                if(newShader != currentShader) {
                    currentShader.Reset();
                }
                currentShader = newShader;
                curentType = shaderType;
                currentShader.Start(shaderTime);
                return true;
            }else {
                return false;
            }
        } else {
            currentShader = newShader;
            curentType = shaderType;
            currentShader.Start(shaderTime);
            return true;
        }
    }

    /// <summary>
    /// After a fallback to Normal, the new shader's Update still runs in this same frame.
    /// </summary>
    void Update() {
        if (currentShader == null) {
            return;
        }
        if (currentShader.IsFinished(Time.time)) {
            SwitchDefault();
        }
        if(currentShader != null) {
            currentShader.Update();
        }
    }
}
