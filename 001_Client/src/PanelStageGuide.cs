/*
 * Shows a stage-guide overlay from a ConfigStageGuide: its text, a global time scale, a background
 * mask alpha and one effect per step. SetGuideData stores the config and runs step 0. DoStep turns
 * off all three effects and then shows the one the step names, loading the same effect prefab into
 * its slot on first use. Hide deactivates the panel and any effects. InitComponent caches the
 * child components the other methods rely on, so it must run first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PanelStageGuide : SingletonMonoBehaviour<PanelStageGuide>
{
	protected override void InitComponent()
	{
		this._cacheGo = base.gameObject;
		this._cacheTfm = base.transform;
		this._guideText = this._cacheTfm.Find("CenterBottom/GuideText").GetComponent<Text>();
		this._maskImage = this._cacheTfm.Find("Center/MaskImage").GetComponent<Image>();
	}

	private void Start()
	{
	}

	public void Show()
	{
		this._cacheGo.SetActive(true);
	}

	public void Hide()
	{
		this._cacheGo.SetActive(false);
		if (this._leftClickEffect != null)
		{
			this._leftClickEffect.SetActive(false);
		}
		if (this._rightClickEffect != null)
		{
			this._rightClickEffect.SetActive(false);
		}
		if (this._rightPressEffect != null)
		{
			this._rightPressEffect.SetActive(false);
		}
	}

	/// <summary>
	/// A null config clears _data, so later DoStep calls do nothing, but leaves text, time scale
	/// and mask as they were. "@@" in the text becomes a line break, and SlowRate sets
	/// Time.timeScale for the whole game. An id of 0 runs step 0 and then hides the panel, but
	/// still sets the mask.
	/// </summary>
	public void SetGuideData(ConfigStageGuide cfg)
	{
		this._data = cfg;
		if (cfg == null)
		{
			return;
		}
		this._guideText.text = cfg.Text.Replace("@@", "\r\n");
		Time.timeScale = cfg.SlowRate;
		this.DoStep(0);
		if (cfg.id == 0)
		{
			this.Hide();
		}
		this.SetBgMask(cfg.MaskAlpha);
	}

	private void SetBgMask(float alpha)
	{
		// Alphas below 0.01 hide the mask object, though the alpha is still written; 0.5 shows it
		// at half opacity.
		if (alpha < 0.01)
		{
			this._maskImage.gameObject.SetActive(false);
		}
		else
		{
			this._maskImage.gameObject.SetActive(true);
		}
		Color color = this._maskImage.color;
		color.a = alpha;
		this._maskImage.color = color;
	}

	public void DoStep(int stepsIndex)
	{
		if (this._data == null || this._data.Steps == null)
		{
			return;
		}
		if (this._leftClickEffect != null)
		{
			this._leftClickEffect.SetActive(false);
		}
		if (this._rightClickEffect != null)
		{
			this._rightClickEffect.SetActive(false);
		}
		if (this._rightPressEffect != null)
		{
			this._rightPressEffect.SetActive(false);
		}
		// An index past the last step leaves all effects off; a negative one throws
		// IndexOutOfRangeException.
		if (stepsIndex < this._data.Steps.Length)
		{
			GuideStageStepVo guideStageStepVo = this._data.Steps[stepsIndex];
			if (guideStageStepVo.Effect == "ClickLeft")
			{
				if (this._leftClickEffect == null)
				{
					SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/Effect/fx_button", delegate(UnityEngine.Object o)
					{
						// The load is asynchronous, so a second DoStep before it finishes can
						// start another load; this check keeps the first object and drops the
						// later ones.
						if (this._leftClickEffect != null)
						{
							return;
						}
						GameObject prefab = o as GameObject;
						this._leftClickEffect = Util.AddChild(this._cacheTfm.Find("CenterLeft").gameObject, prefab, true);
						Util.SetLayer(this._leftClickEffect.transform, this._cacheGo.layer);
						this._leftClickEffect.transform.localPosition = new Vector3(240f, 0f, 0f);
					}, false, false);
				}
				else
				{
					this._leftClickEffect.SetActive(true);
				}
			}
			else if (guideStageStepVo.Effect == "ClickRight")
			{
				if (this._rightClickEffect == null)
				{
					SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/Effect/fx_button", delegate(UnityEngine.Object o)
					{
						if (this._rightClickEffect != null)
						{
							return;
						}
						GameObject prefab = o as GameObject;
						this._rightClickEffect = Util.AddChild(this._cacheTfm.Find("CenterRight").gameObject, prefab, true);
						Util.SetLayer(this._rightClickEffect.transform, this._cacheGo.layer);
						this._rightClickEffect.transform.localPosition = new Vector3(-240f, 0f, 0f);
					}, false, false);
				}
				else
				{
					this._rightClickEffect.SetActive(true);
				}
			}
			else if (guideStageStepVo.Effect == "PressRight")
			{
				if (this._rightPressEffect == null)
				{
					SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/Effect/fx_button", delegate(UnityEngine.Object o)
					{
						if (this._rightPressEffect != null)
						{
							return;
						}
						GameObject prefab = o as GameObject;
						// PressRight and ClickRight use the same prefab and position but separate
						// objects, so each is toggled on its own.
						this._rightPressEffect = Util.AddChild(this._cacheTfm.Find("CenterRight").gameObject, prefab, true);
						Util.SetLayer(this._rightPressEffect.transform, this._cacheGo.layer);
						this._rightPressEffect.transform.localPosition = new Vector3(-240f, 0f, 0f);
					}, false, false);
				}
				else
				{
					this._rightPressEffect.SetActive(true);
				}
			}
		}
	}

	private GameObject _cacheGo;

	private Transform _cacheTfm;

	private Text _guideText;

	private ConfigStageGuide _data;

	private GameObject _leftClickEffect;

	private GameObject _rightClickEffect;

	private GameObject _rightPressEffect;

	private Image _maskImage;
}
