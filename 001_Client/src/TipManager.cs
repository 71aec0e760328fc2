/*
 * Shows short text tips inside a TipContainer child, either as one immediate tip reused on every
 * call or as queued tips released over time. Queued messages wait in _tipsDataList. Every seventh
 * frame, CreateTips releases the head once more than 0.8 seconds of real time have passed: it
 * creates a new tip while fewer than five exist and otherwise reuses an idle one from _tipGoList.
 * RecycalTipsGo moves a finished tip from the tweening list to the idle list. Start reads the
 * prefab from the ResourceManager cache, so it must already be loaded there.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TipManager : SingletonMonoBehaviour<TipManager>
{
	private const int MaxTipNum = 5;				// 提示tips最大个数(只有MaxTipNum个tips可以同时在飘浮)
	private GameObject _tipPrefab;					// tip预设
	private GameObject _parent;						// tips出现父容器
	private GameObject _tipGo;						// 立即创建的tips
	private Image _tipGoBg;
	private Text _tipGoTxt;
	private int _frameCount = 0;							// 在update中计数
	private float _preTime = 0;						// 记录上次tips出现的时间
	private List<TipData> _tipsDataList = new List<TipData>();				// 需要出现的Tips队列
	private List<GameObject> _tipGoList = new List<GameObject>();			// tipGo列表
	private List<GameObject> _tweeningTipGoList = new List<GameObject>();	// 正在Tween的tipGo列表

	private float _timeInterval = 0.8f;				//每次出现Tips的间隔时间
	
	private void Start()
	{
		_parent = transform.Find("TipContainer").gameObject;
		_tipPrefab = SingletonSpawningMonoBehaviour<ResourceManager>.Instance.GetExistsAsset("Prefab/UI/LabTipPrefab") as GameObject;		// 加载FuncTip预设
	}

	void Update()
	{
		++_frameCount;
		// Throttles CreateTips to every seventh frame. The 0.8 second gap between tips is enforced
		// inside CreateTips.
		if(_frameCount == 7)
		{
			CreateTips();
			_frameCount = 0;
		}
	}

	public GameObject GetContainer()
	{
		return _parent;
	}

	private GameObject CreateTip(string msg, ColorEnum colorEnum, int yPos = 30)
	{
		GameObject tipGo				= Util.AddChild(_parent, _tipPrefab, true);
		Util.SetLayer(tipGo.transform, _parent.layer);
		tipGo.transform.localScale		= _tipPrefab.transform.localScale;
		Vector3 pos						= tipGo.transform.localPosition;
		pos.y = yPos;
		tipGo.transform.localPosition	= pos;
		SetTipData(tipGo, msg, colorEnum);
		return tipGo;
	}

	private void SetTipData(GameObject tipGo, string msg, ColorEnum colorEnum)
	{
		Text			tipText		= tipGo.GetComponentInChildren<Text>();
		Image			tipBg		= tipGo.GetComponentInChildren<Image>();
		
		Color tipColor = new Color(1f, 1f, 1f, 1f);
		if(tipText != null)
		{
			tipText.color = tipColor;
			tipText.text = ColorUtil.GetStringWithColor(msg, colorEnum);
		}
		if (tipBg != null)
		{
			tipBg.color = tipColor;
		}
	}

	public void ShowTip(string msg, ColorEnum colorEnum=ColorEnum.White, bool isImmediate = true)
	{
		// Nothing is shown or queued if the prefab was missing from the cache or msg is empty.
		if(_tipPrefab && !string.IsNullOrEmpty(msg))
		{
			if(isImmediate)         // 立即显示的Tip
			{
				if(_tipGo == null) 		// FuncTip不存在则创建之
				{
					_tipGo = CreateTip(msg, colorEnum, 30);
					_tipGo.AddComponent<Tips>();
				}
				else		// 复用之 <过程:SetActive(false) -> 设置值 -> SetActive(true)>
				{
					SetTipData(_tipGo, msg, colorEnum);
					if(_tipGo.activeSelf)
					{
						Tips tips = _tipGo.GetComponent<Tips>();
						tips.ReShowTip();
					}
					else
						_tipGo.SetActive(true);
				}
			}
			else
			{
				TipData tipData = new TipData();
				tipData.tip = msg;
				tipData.color = colorEnum;
				_tipsDataList.Add(tipData);
			}
		}
	}

	private void CreateTips()
	{
		if(_tipsDataList.Count > 0 && Time.realtimeSinceStartup - _preTime > _timeInterval)
		{
			// The limit counts idle and tweening tips together, so at most five queued tips ever
			// exist. The immediate tip is not counted.
			if(_tipGoList.Count + _tweeningTipGoList.Count < MaxTipNum)
			{
				_preTime = Time.realtimeSinceStartup;
				TipData tipData = _tipsDataList[0];
				GameObject tipGo = CreateTip(tipData.tip, tipData.color);
				tipGo.AddComponent<Tips>();
				_tweeningTipGoList.Add(tipGo);
				_tipsDataList.RemoveAt(0);
			}
			else if(_tipGoList.Count > 0)
			{
				_preTime = Time.realtimeSinceStartup;
				TipData tipData = _tipsDataList[0];
				GameObject tipGo = _tipGoList[0];
				SetTipData(tipGo, tipData.tip, tipData.color);
				_tipGoList.RemoveAt(0);
				_tipsDataList.RemoveAt(0);
				tipGo.SetActive(true);
				_tweeningTipGoList.Add(tipGo);
			}
		}
	}

	public void RecycalTipsGo(GameObject go)
	{
		// Moves a finished queued tip to the idle list so CreateTips can reuse it; the immediate
		// tip stays ShowTip's own.
		if(go == _tipGo) return;
		_tweeningTipGoList.Remove(go);
		_tipGoList.Add(go);
	}
}


public class TipData
{
	public string tip;
	public ColorEnum color;
}
