/*
 * Defines timed shader effects over a shared material list. CusShader stores the shader, a
 * priority, a start time and a duration. Its Start swaps the shader onto every material when the
 * previous run has finished, and otherwise extends the duration. Subclasses set the shader name
 * and priority and may recolour materials on Start or animate them in Update. FadeShaderBase
 * restarts its timing on every Start, and its two roll subclasses drive _FadeColor from the
 * elapsed fraction.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class CusShader {
    protected List<Material> materials;
    protected string shaderType;
    protected float shaderTime;
    protected float shaderStartTime;
    protected Shader shader;
    /// <summary>
    /// Defaults to 0 in classes that do not set it, such as NormalShader and FadeShaderBase.
    /// </summary>
    protected int prio;

    public int GetPrio() {
        return prio;
    }

    public void DebugShow() {

    }

    /// <summary>
    /// Example: Start(5) at t=10 sets start 10 and duration 5, so the effect ends at 15. Start(3)
    /// at t=12 raises the duration to 8, so it ends at 18, and the shader is not reassigned.
    /// </summary>
    public virtual void Start(float shaderTime) {
        if (IsFinished(Time.time)) {
            this.shaderStartTime = Time.time;
            this.shaderTime = shaderTime;
            
            foreach (Material mt in materials) {
                mt.shader = shader;
            }
        }else {
            this.shaderTime += shaderTime;
        }
    }
    public virtual void Update() {
        
    }
    public virtual void SetArgs(float[] args) {
    }
    /// <summary>
    /// A fresh instance has start and duration 0, so it counts as finished at any t of 0 or more.
    /// </summary>
    public virtual bool IsFinished(float t) {
        return t >= shaderStartTime + shaderTime;
    }
    /// <summary>
    /// Zeroing the duration makes IsFinished true from then on, so the next Start reapplies the
    /// shader and restarts the timer. The materials keep their current shader until some Start
    /// assigns another.
    /// </summary>
    public virtual void Reset() {
        shaderTime = 0.0f;
    }
}

public class NormalShader : CusShader {
    public NormalShader(List<Material> materials) {
        this.materials = materials;
        shaderType = "Custom/CusModelShader";
        shader = Shader.Find(shaderType);
    }
}

/// <summary>
/// Priority 50, and on a fresh start it also sets _Color and _RimColor on every material.
/// </summary>
public class YellowBodyShader : CusShader {
    public YellowBodyShader(List<Material> materials) {
        this.materials = materials;
        shaderType = "Custom/YellowBody";
        shader = Shader.Find(shaderType);
        prio = 50;
    }
    public override void Start(float shaderTime) {
        if (IsFinished(Time.time)) {
            this.shaderStartTime = Time.time;
            this.shaderTime = shaderTime;

            foreach (Material mt in materials) {
                mt.shader = shader;
                mt.SetColor("_Color", new Color(0.678f, 0.627f, 0.243f, 1.0f));
                mt.SetColor("_RimColor", new Color(0.56f, 0.466f, 0.274f, 0.8f));
            }
        } else {
            this.shaderTime += shaderTime;
        }
    }
}

/// <summary>
/// Loads the same shader name as YellowBodyShader and differs only in the colour values it sets.
/// </summary>
public class RedBodyShader : CusShader {
    public RedBodyShader(List<Material> materials) {
        this.materials = materials;
        shaderType = "Custom/YellowBody";
        shader = Shader.Find(shaderType);
        prio = 50;
    }
    public override void Start(float shaderTime) {
        if (IsFinished(Time.time)) {
            this.shaderStartTime = Time.time;
            this.shaderTime = shaderTime;

            foreach (Material mt in materials) {
                mt.shader = shader;
                mt.SetColor("_Color", new Color(0.737f, 0.466f, 0.466f, 1.0f));
                mt.SetColor("_RimColor", new Color(0.58f, 0.184f, 0.223f, 0.8f));
            }
        }
        else {
            this.shaderTime += shaderTime;
        }
    }
}

/// <summary>
/// Priority 100 outranks the body colours. Start always restarts the timer instead of extending it.
/// Update writes the elapsed fraction to _HLFinalPower with a floor of 0.2: with duration 2, 0.3 s
/// gives 0.15, raised to 0.2, and 1 s gives 0.5. There is no upper cap.
/// </summary>
public class HighltShader : CusShader {
    public HighltShader(List<Material> materials) {
        this.materials = materials;
        shaderType = "Custom/NewHighLight";
        shader = Shader.Find(shaderType);
        prio = 100;
    }

    public override void Update() {
        float t = Time.time - shaderStartTime;
        float q = t / shaderTime;
        if (q < 0.2) {
            q = 0.2f;
        }
        foreach (Material mt in materials) {
            mt.SetFloat("_HLFinalPower", q);
        }
    }

    public override void Start(float shaderTime) {
        this.shaderStartTime = Time.time;
        this.shaderTime = shaderTime;

        foreach (Material mt in materials) {
            mt.shader = shader;
        }
    }
}

public class FadeShaderBase : CusShader {
    protected float mStartTime;
    protected float mTotalTime;
    public FadeShaderBase(List<Material> materials) {
        this.materials = materials;
        shaderType = "Custom/HeroFade";
        shader = Shader.Find(shaderType);
        // Also reset by every Start, which the roll Updates measure from.
        mStartTime = Time.time;
    }
    /// <summary>
    /// Fade timing uses mStartTime and mTotalTime, which restart on every Start. A call made while
    /// the fade is running restarts it with the new duration instead of adding to it.
    /// </summary>
    public override void Start(float shaderTime) {
        mStartTime = Time.time;
        mTotalTime = shaderTime;
        if(IsFinished(Time.time)) {
            this.shaderStartTime = Time.time;
            this.shaderTime = shaderTime;
            foreach(Material mt in materials) {
                mt.shader = shader;
            }
        }
        else {
            this.shaderStartTime = Time.time;
            this.shaderTime = shaderTime;
        }
    }
    public override void Reset() {
        base.Reset();
    }
    /// <summary>
    /// Writes the same _FadeColor to every material.
    /// </summary>
    protected void SetMainColor(Color c) {
        foreach(Material mt in materials) {
            mt.SetColor("_FadeColor", c);
        }
    }
}

public class FashiRollShader : FadeShaderBase {
    public FashiRollShader(List<Material> materials)
        : base(materials) {
    }

    /// <summary>
    /// Across the fade t runs 0 to 1 and height = |0.5 - t|^1.3. At t=0.5, c=0.3, alpha 0.7 and
    /// colour 0.42. At t=0, height is about 0.406, so c is about 0.87, alpha 1.27 and colour 1.22.
    /// The fade is therefore dimmest halfway through.
    /// </summary>
    public override void Update() {
        float t = (Time.time - mStartTime) / mTotalTime;
        float height = Mathf.Pow(Mathf.Abs(0.5f - t), 1.3f);

        float c = (height / 0.5f) * 0.7f + 0.3f;
        float alpha = c + 0.4f;
        float color = c * 1.4f;        //采用的是混合模式

        SetMainColor(new Color(color, color, color, alpha));
    }
}

public class CikeRollShader : FadeShaderBase {
    public CikeRollShader(List<Material> materials)
        : base(materials) {
    }

    /// <summary>
    /// With exponent 0.9, at t=0.5 c=0.2, alpha 0.7 and colour 0.22. At t=0, height is about 0.536,
    /// so c is about 1.06, alpha 1.56 and colour 1.16.
    /// </summary>
    public override void Update() {
        float t = (Time.time - mStartTime) / mTotalTime;
        float height = Mathf.Pow(Mathf.Abs(0.5f - t), 0.9f);

        float c =(height / 0.5f) * 0.8f + 0.2f;
        float alpha = c + 0.5f;
        float color = c * 1.1f;

        SetMainColor(new Color(color, color, color, alpha));
    }
}
