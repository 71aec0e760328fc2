/*
 * Loading panel that caches its progress bar and two labels and starts them at 10% with a fixed
 * loading message; afterwards Update only counts frames.
 */
using UnityEngine.UI;

public class PanelLoading : SingletonMonoBehaviour<PanelLoading>
{
	protected override void InitComponent()
	{
		this._progressBar = base.transform.Find("ProgressBar/frontImg").GetComponent<Image>();
		this._labPercent = base.transform.Find("ProgressBar/Text").GetComponent<Text>();
		this._labDesc = base.transform.Find("ProgressBar/LabDesc").GetComponent<Text>();
		// fillAmount 0.1 matches the "10%" label.
		this._progressBar.fillAmount = 0.1f;
		this._labPercent.text = "10%";
		this._labDesc.text = "加载资源中..";
	}

	private void Start()
	{
	}

	private void Update()
	{
		this._frameCount++;
	}

	public void SetPercent()
	{
	}

	private Image _progressBar;

	private Text _labPercent;

	private Text _labDesc;

	private int _frameCount;
}
