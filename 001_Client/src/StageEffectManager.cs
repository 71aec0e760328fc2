/*
 * Spawns, positions and hides visual effects for a stage. These are landing effects at the
 * player's role position, a finish-line effect, effects attached to a role, and screen-level
 * game-state effects under the stage panel. Most effects are loaded asynchronously through
 * ResourceManager on first use and then cached in fields or a path-keyed dictionary, so later
 * calls only reposition and reactivate them. Landing effects hide through TimerManager and
 * game-state effects through a coroutine. Game-state effects react to string events registered in
 * Start and unregistered in OnDestroy, and CleanStageEffect destroys the finish line and every
 * cached game-state effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageEffectManager : SingletonMonoBehaviour<StageEffectManager>
{
	/// <summary>
	/// Seconds the four coloured landing effects stay active before their hide callback runs; the
	/// white landing effect uses 0.3 s instead.
	/// </summary>
	private const float LandEffectTime = 0.9f;
	/// <summary>
	/// Parent created in Start for landing effects, so they sit in scene space rather than under a
	/// role; it must exist before any landing effect finishes loading.
	/// </summary>
	GameObject _container;

	public GameObject LeidianEffectGo;

	public GameObject OnLandEffectGo;
	public GameObject OnLandBigRedEffect;
	public GameObject OnLandBigYellowEffect;
	public GameObject OnLandSmallRedEffect;
	public GameObject OnLandSmallYellowEffect;
	public GameObject OnTransformYellowEffect;
	public GameObject OnTransformRedEffect;
	public GameObject OnSpeedEffect;

	public GameObject FinishLineEffect;
	/// <summary>
	/// Game-state effects keyed by asset path, at most one instance per path so repeated shows
	/// reuse it; entries leave only through RemoveShowGameStateEffect.
	/// </summary>
	Dictionary<string,GameObject> _gameStateEffectDict = new Dictionary<string, GameObject>();
	/// <summary>
	/// True while the effect whose path contains fx_daoshu10 is showing; set on show, cleared on
	/// hide or when its delayed hide fires.
	/// </summary>
	bool _isInFinishTimeCount = false;

	void Start () 
	{
		_container = new GameObject("StageEffectContainer");	
		EventManager.Regist(EventIdx.CamTriggerUIShow, ShowGameEffectEvent, true);
	}

	/// <summary>
	/// Only the finish line and the dictionary's effects are destroyed; landing effects and
	/// role-attached effects are left in place.
	/// </summary>
	public void CleanStageEffect()
	{
		if(FinishLineEffect != null)
		{
			GameObject.Destroy(FinishLineEffect);
		}
		FinishLineEffect = null;
		RemoveAllGameStateEffect();
	}

	public void ShowFinishLineEffect(GameObject parent, Vector3 pos)
	{
		// The field is set inside the load callback, so FinishLineEffect keeps its previous value
		// until loading completes.
		SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/Effect/fx_zhongdian",o=>{
			GameObject finishLineGo = o as GameObject;
			FinishLineEffect = Util.AddChild(parent,finishLineGo);	
			FinishLineEffect.transform.localPosition = pos;
			FinishLineEffect.name = "FinishLineEffect";
		});
	}

	public void ShowLandWhiteEffect()
	{
		var pos = StageSceneManager.Instance.GetMyRolePos();
		// Depth -1.5 places this effect in front of the coloured landing effects, which use -1.
		pos.z = -1.5f;
		// The first call loads and creates the effect; later calls reuse the cached instance.
		if(OnLandEffectGo == null){
			SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/Effect/smoke_luodi",o=>{
				GameObject effectGo = o as GameObject;
				OnLandEffectGo = Util.AddChild(_container, effectGo);
				OnLandEffectGo.transform.localPosition = pos;
				SetLandEffectOut();
			});
		}
		else{
			OnLandEffectGo.transform.localPosition = pos;
			OnLandEffectGo.SetActive(true);
			SetLandEffectOut();
		}
	}

	void SetLandEffectOut(){
		// Dropping the pending hide before scheduling a new one lets a second landing within 0.3 s
		// restart the countdown instead of being cut short by the earlier timer.
		TimerManager.Instance.RemoveAction(HideLandEffect);
		TimerManager.Instance.SetTimeOut(HideLandEffect, 0.3f);
	}

	void HideLandEffect(){
		// Guards a timer that fires after the object was destroyed or before it was ever created.
		if(OnLandEffectGo == null){
			return;
		}
		OnLandEffectGo.SetActive(false);
	}

	public void ShowLandEffect(int type)//Type:1 CountRed 2 CountYellow 3 NormalRed 4NormalYellow
	{
		var pos = StageSceneManager.Instance.GetMyRolePos();
		pos.z = -1f;
		string path = string.Empty;
		GameObject effectGo = null;
		// Types 1–4 each pick a prefab path and a cached field; for example, type 3 uses the small
		// path and OnLandSmallRedEffect, which then hides after LandEffectTime (0.9 s).
		switch(type)
		{
		case 1:
			path = "Prefab/Effect/fx_shikuo_big_yellow";
			effectGo = OnLandBigRedEffect;
			break;
		case 2:
			path = "Prefab/Effect/fx_shikuo_big_red";
			effectGo = OnLandBigYellowEffect;
			break;
		case 3:
			path = "Prefab/Effect/fx_shikuo_small_yellow";
			effectGo = OnLandSmallRedEffect;
			break;
		case 4:
			path = "Prefab/Effect/fx_shikuo_small_red";
			effectGo = OnLandSmallYellowEffect;
			break;
		}
		// A null cache means this type has no instance yet, so the callback creates one and stores
		// it in the matching field; the inner switch repeats the outer one because the callback
		// only receives the asset.
		if(effectGo == null){
			SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset(path,o=>{
				GameObject effectPrefab = o as GameObject;
				switch(type)
				{
				case 1:
				{
					OnLandBigRedEffect = Util.AddChild(_container, effectPrefab);
					OnLandBigRedEffect.transform.localPosition = pos;
					SetBigRedEffectOut();
					break;
				}
				case 2:
				{
					OnLandBigYellowEffect = Util.AddChild(_container, effectPrefab);
					OnLandBigYellowEffect.transform.localPosition = pos;
					SetBigYellowEffectOut();
					break;
				}
				case 3:
				{
					OnLandSmallRedEffect = Util.AddChild(_container, effectPrefab);
					OnLandSmallRedEffect.transform.localPosition = pos;
					SetSmallRedEffectOut();
					break;
				}
				case 4:
				{
					OnLandSmallYellowEffect = Util.AddChild(_container, effectPrefab);
					OnLandSmallYellowEffect.transform.localPosition = pos;
					SetSmallYellowEffectOut();
					break;
				}
				}
			});
		}
		else{
			switch(type)
			{
			case 1:
			{
				OnLandBigRedEffect.transform.localPosition = pos;
				OnLandBigRedEffect.SetActive(true);
				SetBigRedEffectOut();
				break;
			}
			case 2:
			{
				OnLandBigYellowEffect.transform.localPosition = pos;
				OnLandBigYellowEffect.SetActive(true);
				SetBigYellowEffectOut();
				break;
			}
			case 3:
			{
				OnLandSmallRedEffect.transform.localPosition = pos;
				OnLandSmallRedEffect.SetActive(true);
				SetSmallRedEffectOut();
				break;
			}
			case 4:
			{
				OnLandSmallYellowEffect.transform.localPosition = pos;
				OnLandSmallYellowEffect.SetActive(true);
				SetSmallYellowEffectOut();
				break;
			}
			}
		}
	}

	void SetBigRedEffectOut(){
		TimerManager.Instance.RemoveAction(HideBigRedEffect);
		TimerManager.Instance.SetTimeOut(HideBigRedEffect, LandEffectTime);
	}
	void SetSmallRedEffectOut(){
		TimerManager.Instance.RemoveAction(HideSmallRedEffect);
		TimerManager.Instance.SetTimeOut(HideSmallRedEffect, LandEffectTime);
	}
	void SetBigYellowEffectOut(){
		TimerManager.Instance.RemoveAction(HideBigYellowEffect);
		TimerManager.Instance.SetTimeOut(HideBigYellowEffect, LandEffectTime);
	}
	void SetSmallYellowEffectOut(){
		TimerManager.Instance.RemoveAction(HideSmallYellowEffect);
		TimerManager.Instance.SetTimeOut(HideSmallYellowEffect, LandEffectTime);
	}

	void HideBigRedEffect(){
		if(OnLandBigRedEffect == null){
			return;
		}
		OnLandBigRedEffect.SetActive(false);
	}
	void HideBigYellowEffect(){
		if(OnLandBigYellowEffect == null){
			return;
		}
		OnLandBigYellowEffect.SetActive(false);
	}
	void HideSmallRedEffect(){
		if(OnLandSmallRedEffect == null){
			return;
		}
		OnLandSmallRedEffect.SetActive(false);
	}
	void HideSmallYellowEffect(){
		if(OnLandSmallYellowEffect == null){
			return;
		}
		OnLandSmallYellowEffect.SetActive(false);
	}

	public void InitBodyEffect(GameObject roleGo)
	{
		var rc = roleGo.GetComponent<RoleControl>();
		// Reads assets synchronously, so all three objects are attached to the role at once; each
		// starts inactive and is handed to RoleControl to show later.
		GameObject assetGo = SingletonSpawningMonoBehaviour<ResourceManager>.Instance.GetExistsAsset("Prefab/Effect/fx_bianse_yellow") as GameObject;
		GameObject effectGo = Util.AddChild(roleGo, assetGo);
		effectGo.name = "Effect_bianse_yellow";
		effectGo.transform.localPosition = new Vector3(0.2f, 0.6f, -0.5f);
		rc.TransformYellowEffect = effectGo;
		effectGo.SetActive(false);

		assetGo = SingletonSpawningMonoBehaviour<ResourceManager>.Instance.GetExistsAsset("Prefab/Effect/fx_bianse_red") as GameObject;
		effectGo = Util.AddChild(roleGo, assetGo);
		effectGo.name = "Effect_bianse_red";
		effectGo.transform.localPosition = new Vector3(0.2f, 0.6f, -0.5f);
		rc.TransformRedEffect = effectGo;
		effectGo.SetActive(false);

		assetGo = SingletonSpawningMonoBehaviour<ResourceManager>.Instance.GetExistsAsset("Prefab/Effect/fx_jiasu") as GameObject;
		effectGo = Util.AddChild(roleGo, assetGo);
		effectGo.name = "Effect_fx_jiasu";
		effectGo.transform.localPosition = new Vector3(0, 0.6f, -0.5f);
		rc.SpeedEffect = effectGo;
		effectGo.SetActive(false);
	}
	/// <summary>
	/// Unregisters the handler added in Start so events raised after this object is gone do not
	/// call into it.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		EventManager.UnRegist(EventIdx.CamTriggerUIShow, ShowGameEffectEvent);
	}

	//道具使用方式变了、特效太多，需要指定显示到哪里、指定消失时间或者手动消失
	public void ShowGameStateEffect(bool isShow,string path,Vector3 pos,float disActiveTime = -1)
	{
		// The fx_daoshu10 effect also drives _isInFinishTimeCount, so it is detected once here for
		// both the show and hide branches.
		bool isFinishTime = path.Contains("fx_daoshu10");
		GameObject gameEffectGo = null;
		if (_gameStateEffectDict.ContainsKey (path)) {
			gameEffectGo = _gameStateEffectDict [path];
		} 
		if (isShow) 
		{
			if (gameEffectGo == null) 
			{
				// If PanelStage is not active when loading completes, nothing is created or
				// cached, so a later show loads again.
				SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset (path, o => {
					if(PanelStage.Active == true)
					{
						GameObject rootUIGo = PanelStage.Instance.gameObject;
						Transform centerTran = rootUIGo.transform.FindChild("Center");
						gameEffectGo = Util.AddChild(centerTran.gameObject, o as GameObject);
						int childCount = gameEffectGo.transform.childCount;
						for(int i = 0; i < childCount; i ++)
						{
							// Only descendants are relayered, taking the layer of gameEffectGo,
							// which sits under the panel's Center child.
							ChangeChildLayer(gameEffectGo.transform.GetChild(i));
						}
						_gameStateEffectDict.Add(path, gameEffectGo);
						gameEffectGo.SetActive(true);
						gameEffectGo.transform.position = pos;
					}
				}, false, false);
			} 
			else 
			{
				gameEffectGo.SetActive (true);
				gameEffectGo.transform.position = pos;
				// Reused instances restart the ParticleSystem on their child named root; freshly
				// loaded ones skip this step.
				gameEffectGo.transform.FindChild ("root").GetComponent<ParticleSystem> ().Play ();
			}

			if (disActiveTime > 0) 
			{
				// The lambda shares the local gameEffectGo with the load callback. If loading
				// finished before the delay ends, it hides the new instance; otherwise the null
				// check skips the hide.
				StartCoroutine (DelayToDo (disActiveTime, () => {
					if(gameEffectGo != null)
					{
						gameEffectGo.SetActive(false);
					}
					if(isFinishTime)
					{
						_isInFinishTimeCount = false;
					}
				}));
			}

			// Raised after the delay is scheduled; for example, ShowEndGameTimeCount raises it and
			// the 11 s delayed hide clears it.
			if(isFinishTime)
			{
				_isInFinishTimeCount = true;
			}
		}
		else 
		{
			if(isFinishTime)
			{
				_isInFinishTimeCount = false;
			}
			// Hiding only deactivates the effect; the instance stays cached for reuse.
			if (gameEffectGo != null)
			{
				gameEffectGo.SetActive (false);
			}
		}
	}

	void RemoveShowGameStateEffect(string path)
	{
		if (_gameStateEffectDict.ContainsKey (path)) 
		{
			GameObject.Destroy (_gameStateEffectDict [path]);
			_gameStateEffectDict.Remove (path);
		}
	}

	void RemoveAllGameStateEffect()
	{
		// Keys are copied first because removing entries while enumerating the dictionary's Keys
		// would throw.
		List<string> tempKeyList = new List<string> (_gameStateEffectDict.Keys);
		for(int i = 0; i < tempKeyList.Count; i ++)
		{
			RemoveShowGameStateEffect(tempKeyList[i]);
		}
	}

	public void ShowGameEffectEvent(object obj)
	{
		// Non-string payloads become null and match none of the branches.
		var eventParam = obj as string;
		if(eventParam == "ShowStartGameTimeCount")
		{
			ShowGameStateEffect(true, "Prefab/Effect/fx_daojishi", Vector3.zero, 5f);
		}
		else if(eventParam == "ShowEndGameTimeCount")
		{
			if(PanelStage.Active == true)
			{
				PanelStage.Instance.DisShowRedBlood();
			}
			ShowGameStateEffect(true, "Prefab/Effect/fx_daoshu10", Vector3.zero, 11f);
		}
		else if(eventParam == "ShowPlayerRank")
		{
			// Hides whichever completion effect ShowResult shows, before showing the rank effect.
			ShowGameStateEffect(false, StageSceneManager.Instance.IsRoleFinishGame ? "Prefab/Effect/fx_wancheng": "Prefab/Effect/fx_weiwancheng", Vector3.zero, -1);
			int rank = StageSceneManager.Instance.GetCurRoleRank();
			string path = "Prefab/Effect/fx_first";
			// Ranks outside 1–6, such as 0 or 7, keep the default fx_first path.
			switch(rank)
			{
			case 1:
				path = "Prefab/Effect/fx_first";
				break;
			case 2:
				path = "Prefab/Effect/fx_second";
				break;
			case 3:
				path = "Prefab/Effect/fx_third";
				break;
			case 4:
				path = "Prefab/Effect/fx_fourth";
				break;
			case 5:
				path = "Prefab/Effect/fx_fifth";
				break;
			case 6:
				path = "Prefab/Effect/fx_sixth";
				break;
			}
			ShowGameStateEffect(true, path, Vector3.zero, -1);
		}
		else if(eventParam == "ShowResult")
		{
			var pos = Vector3.zero;
			var isRoleFinish = StageSceneManager.Instance.IsRoleFinishGame;
			ShowGameStateEffect(true, isRoleFinish ? "Prefab/Effect/fx_wancheng" : "Prefab/Effect/fx_weiwancheng", pos, -1);
		}
	}

	public void DisShowGameStateEffect(string path)
	{
		ShowGameStateEffect(false, path, Vector3.zero, -1);
	}

	void ChangeChildLayer(Transform childTran)
	{
		// Each node takes its parent's layer before recursing, so every grandchild copies the
		// updated value and the whole subtree ends on one layer.
		childTran.gameObject.layer = childTran.parent.gameObject.layer;
		int childCount = childTran.childCount;
		for (int i = 0; i < childCount; i++)
		{
			ChangeChildLayer(childTran.GetChild(i));
		}
	}

	public IEnumerator DelayToDo(float time, System.Action action)
	{
		// WaitForSeconds uses scaled time, so the delay stretches when Time.timeScale is lowered.
		yield return new WaitForSeconds(time);
		if(action != null)
		{
			action();
		}
	}

	/// <summary>
	/// Read-only view of whether the fx_daoshu10 effect is currently counted as showing.
	/// </summary>
	bool IsInGameFinishTimeCount
	{
		get
		{
			return _isInFinishTimeCount;
		}
	}
}
