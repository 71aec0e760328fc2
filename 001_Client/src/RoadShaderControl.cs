/*
 * Applies a gray mask texture to every material of the road's child MeshRenderers and switches
 * timed shader effects on those materials. InitSetShader must be called before Start, because
 * Start passes the stored type to StageSceneManager.GetGrayTexture. Effects are CusShader objects
 * created lazily per ShaderType and cached. SwitchShader accepts an effect only at equal or higher
 * priority, and Update falls back to Normal when the current effect's time runs out. No effect is
 * active until SwitchShader or SwitchDefault is first called, so Update does nothing before then.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadShaderControl : MonoBehaviour {

    List<Material> allMaterials = new List<Material>();
    Dictionary<ShaderType, CusShader> shaders = new Dictionary<ShaderType, CusShader>();
    CusShader currentShader;
    ShaderType curentType;

    void Start() {
        Texture toSetMask;
        // A null texture is only logged and is still assigned to the materials below.
        toSetMask = SingletonMonoBehaviour<StageSceneManager>.Instance.GetGrayTexture(_toSetShaderType);
        if (toSetMask == null) {
            Log.Warn("txture == null");
        }

        MeshRenderer[] smrs = GetComponentsInChildren<MeshRenderer>();
        for (int i = 0, max = smrs.Length; i < max; i++) {
            // Reading materials gives each renderer its own copies, so setting the texture does
            // not change shared material assets.
            Material[] materials = smrs[i].materials;
            for (int j = 0; j < materials.Length; j++) {
                materials[j].mainTexture = toSetMask;
                allMaterials.Add(materials[j]);
            }
        }
    }

    // The instanced copies belong to this road.
    void OnDestroy() {
        for (int i = 0; i < allMaterials.Count; i++) {
            Destroy(allMaterials[i]);
        }
    }

    /// <summary>
    /// Normal is created on first use. The outgoing effect is reset only when it is not already
    /// Normal, and starting with float.MaxValue means Normal effectively never finishes. This path
    /// skips the priority check.
    /// </summary>
    public void SwitchDefault() {
        if (!shaders.ContainsKey(ShaderType.Normal)) {
            shaders.Add(ShaderType.Normal, Transfer(ShaderType.Normal));
        }
        if (curentType != ShaderType.Normal && currentShader != null) {
            currentShader.Reset();
        }

        currentShader = shaders[ShaderType.Normal];
        curentType = ShaderType.Normal;
        currentShader.Start(float.MaxValue);
    }

    void Update() {
        if (currentShader == null) {
            return;
        }
        // After a fallback to Normal, the new shader's Update still runs in this same frame.
        if (currentShader.IsFinished(Time.time)) {
            SwitchDefault();
        }
        if (currentShader != null) {
            currentShader.Update();
        }
    }

    /// <summary>
    /// Each effect is bound to the shared allMaterials list. Only Normal and RoadGrey are built
    /// here; other types log and return null, and SwitchShader caches that null too.
    /// </summary>
    CusShader Transfer(ShaderType shaderType) {
        switch (shaderType) {
            case ShaderType.Normal:
                return new NormalShader(allMaterials);
            case ShaderType.RoadGrey:
                return new RoadGrayShader(allMaterials);
            default:
                Log.Debug("不存在该shader:" + shaderType);
                return null;
        }
    }

    /// <summary>
    /// Must be set before Start, which reads it once.
    /// </summary>
    private int _toSetShaderType;
    public void InitSetShader(int shaderType) {
        _toSetShaderType = shaderType;
    }

    /// <summary>
    /// A request succeeds when the new priority is at least the current one, so equal priorities
    /// replace each other. Requesting the running effect again skips Reset and calls Start; the
    /// base CusShader.Start adds the new time while the effect is still running.
    /// </summary>
    public bool SwitchShader(ShaderType shaderType, float shaderTime = float.MaxValue) {
        if (!shaders.ContainsKey(shaderType)) {
            shaders.Add(shaderType, Transfer(shaderType));
        }
        CusShader newShader = shaders[shaderType];
        // Transfer gives null for an unsupported type: refused.
        if (newShader == null) {
            Log.Debug("NewShader == null" + shaderType);
            return false;
        }

        if (currentShader != null) {
            if (newShader.GetPrio() >= currentShader.GetPrio()) {
                if (newShader != currentShader) {
                    currentShader.Reset();
                }
                currentShader = newShader;
                curentType = shaderType;
                currentShader.Start(shaderTime);
                return true;
            }
            else {
                return false;
            }
        }
        else {
            currentShader = newShader;
            curentType = shaderType;
            currentShader.Start(shaderTime);
            return true;
        }
    }
}
