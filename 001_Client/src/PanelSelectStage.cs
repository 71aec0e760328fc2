/*
 * Stage-select panel. Start finds the scroll view and return button, then loads the button prefab
 * asynchronously and builds one button per configured stage once it arrives. Buttons are sorted by
 * zero-padded index and named with the stage id, which a click parses to start a fight.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PanelSelectStage : MonoBehaviour
{
	private ScrollRect _scrollRect;
	public GameObject _content;
	private List<GameObject> _btnList = new List<GameObject>();

	private GameObject _btnPrefab;

	private GameObject _btnReturn;

    // Use this for initialization
    void Start()
    {
        Transform panel = transform.Find("StageList");
        _scrollRect = transform.Find("Scroll View").GetComponent<ScrollRect>();
        _content = transform.Find("Scroll View/Viewport/Content").gameObject;
		_btnReturn = transform.Find("BtnReturn").gameObject;
		UIEventListener.Get(_btnReturn).onClick =  OnReturn;
		LoadBtnPrefab();
    }

    // Update is called once per frame
    void Update()
    {
    }

	private void LoadBtnPrefab()
	{
		// InitStageData runs from this load callback, so no buttons exist until the asset arrives.
		SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/UI/Stage/StageBtn",delegate(Object o){
			_btnPrefab = o as GameObject;
			InitStageData();
		},false, false);
	}

	private void InitStageData()
	{
		if(_btnPrefab == null)
		{
			Log.Warn("_btnPrefab == null");
			return;
		}
		Dictionary<string,ConfigStageData> dicStageData = Singleton<StageDatamanager>.Instance.GetConfigData();
		List<LocalData> lData = new List<LocalData>();
		int count = dicStageData.Count;
		GameObject instanceBtn = null;
		int len = 0;
		foreach(ConfigStageData item in dicStageData.Values)
		{
			LocalData data = new LocalData();
			data.StageNameCn = item.StageNameCn;
			len = item.Index.Length;
			string strIndex = item.Index;
			// Pads indices to five characters so that string sorting matches numeric order, e.g.
			// "7" becomes "00007" and "12" becomes "00012". Indices that are empty or five or more
			// characters long are left unchanged.
			if(item.Index.Length < 5)
			{
				switch(len)
				{
				case 1:
					strIndex = "0000" + strIndex;
					break;
				case 2:
					strIndex = "000" + strIndex;
					break;
				case 3:
					strIndex = "00" + strIndex;
					break;
				case 4:
					strIndex = "0" + strIndex;
					break;
				}
			}
			data.index = strIndex;
			data.key = item.StageID;
			lData.Add(data);
		}
		SortUtil.Sort<LocalData>(lData,new string[] { "index" });
		for(int i = 0; i < count;i++)
		{
			// Hides stages whose index contains "-1", such as "-1" padded to "000-1".
			if(lData[i].index.IndexOf("-1") != -1)
				continue;
			instanceBtn = Util.AddChild(_content,_btnPrefab,true);
			// OnBtnClick later parses this name with int.Parse, so StageID must be numeric.
			instanceBtn.name = lData[i].key;
			Text txt = instanceBtn.transform.Find("Text").GetComponent<Text>();
			txt.fontSize = 26;
			txt.color = Color.black;
			txt.text = lData[i].StageNameCn;
			UIEventListener.Get(instanceBtn).onClick = OnBtnClick;
			_btnList.Add(instanceBtn);
		}
		// Height counts every stage, skipped ones included: 12 stages give 12/5 + 1 = 3 rows, so
		// 300 units.
		count = count/5 + 1;
		RectTransform rect = _content.GetComponent<RectTransform>();
		rect.sizeDelta = new Vector2(rect.sizeDelta.x,count * 100);
	}

	private void OnBtnClick(GameObject go)
	{
		string id = go.name;
		SingletonMonoBehaviour<StageSceneManager>.Instance.SetSinglePlayer(null);
		SingletonMonoBehaviour<SingleMatchModel>.Instance.TosStarFight(int.Parse(id));
	}

	private void OnReturn(GameObject go)
	{
		SingletonMonoBehaviour<UILayerManager>.Instance.OnReturn();
	}
}
