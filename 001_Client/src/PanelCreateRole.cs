/*
 * Runs the create-role screen. It picks a random sex, shows a generated name, loads the matching
 * hero prefab and renders it through a separate camera into a RawImage that can be spun with the
 * mouse. _sex drives everything: 1 uses hero 10001 and the _role3DGirl fields, and 2 uses hero
 * 10002 and the _role3DBoy fields. Switching sex reuses an existing model or loads one through
 * InitRole, which then rebuilds the camera rig in Init3DRoleView. Entering sends LoginModel a
 * create request with the chosen hero id, name and sex.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelCreateRole : MonoBehaviour
{

    private GameObject _cacheGo;
    private Transform _cacheTfm;
    private GameObject _buttonEnter;
    private GameObject _buttonRadom;
    private GameObject _buttonReturn;
    private GameObject _buttonBoy;
    private GameObject _buttonGirl;
    private InputField _inputName;
    private GameObject _labTip;
    private RawImage _roleImg;
    private GameObject _role3DBoy;
    private GameObject _role3DGirl;
    private GameObject _camera3D;
    private GameObject _role3DprefabBoy;
    private GameObject _role3DprefabGirl;
    private Image _boyBtnImg;
    private Image _girlBtnImg;
    private Text _labDesc;
    /// <summary>
    /// OnEnterGame overwrites this from _sex before the request is sent, so this starting value is
    /// never sent as is.
    /// </summary>
    private int _heroType = 10002;
    /// <summary>
    /// 1 selects the 10001 hero and the girl fields, and 2 selects the 10002 hero and the boy
    /// fields. InitComponent replaces this default at random.
    /// </summary>
    private int _sex = 1;

    void Start()
    {
        _cacheGo = gameObject;
        _cacheTfm = transform;

        // InitComponent must run first: it fills the button fields that the listeners attach to,
        // and it picks _sex, which InitRole reads.
        InitComponent();

        UIEventListener.Get(_buttonEnter).onClick = OnEnterGame;
        UIEventListener.Get(_buttonRadom).onClick = OnRadomName;
        UIEventListener.Get(_buttonReturn).onClick = OnReturn;
        UIEventListener.Get(_buttonBoy).onClick = OnSelectBoy;
        UIEventListener.Get(_buttonGirl).onClick = OnSelectGirl;

        _inputName.onValueChanged.AddListener(OnValueChanged);

        InitRole();

        // Setting the text raises onValueChanged, so the generated name also goes through the
        // length limit in OnValueChanged.
        OnRadomName(null);
    }

    void Update()
    {

    }

    private void InitComponent()
    {
        _buttonEnter = _cacheTfm.Find("RightInfo/BtnEnter").gameObject;
        _buttonRadom = _cacheTfm.Find("BottomCenter/NameInput/BtnRadom").gameObject;
        _buttonReturn = _cacheTfm.Find("BtnReturn").gameObject;
        _buttonBoy = _cacheTfm.Find("RightInfo/Sex/ButtonBoy").gameObject;
        _buttonGirl = _cacheTfm.Find("RightInfo/Sex/ButtonGirl").gameObject;

        _boyBtnImg = _buttonBoy.GetComponent<Image>();
        _girlBtnImg = _buttonGirl.GetComponent<Image>();

        _labTip = _cacheTfm.Find("RightInfo/LabTip").gameObject;

        _inputName = _cacheTfm.Find("BottomCenter/NameInput/InputField").GetComponent<InputField>();

        _roleImg = _cacheTfm.Find("BottomCenter/RawImage").GetComponent<RawImage>();
        _labDesc = _cacheTfm.Find("RightInfo/LabDesc").GetComponent<Text>();

        // The integer overload excludes the upper bound, so this yields 1 or 2 with equal chance.
        _sex = UnityEngine.Random.Range(1, 3);

        if (_sex == 1)
        {
            _boyBtnImg.transform.FindChild("SelectImage").gameObject.SetActive(false);
            _girlBtnImg.transform.FindChild("SelectImage").gameObject.SetActive(true);
        }
        else
        {
            _boyBtnImg.transform.FindChild("SelectImage").gameObject.SetActive(true);
            _girlBtnImg.transform.FindChild("SelectImage").gameObject.SetActive(false);
        }

    }

    private void OnEnterGame(GameObject go)
    {
        if (string.IsNullOrEmpty(_inputName.text))
        {
            _labTip.SetActive(true);
            return;
        }

        else if (WordFilter.GetWeatherHave(_inputName.text, 1))
        {
            // A name caught by the word filter is replaced with its filtered form and creation
            // stops. The player sees the change and has to press enter again.
            _inputName.text = WordFilter.GetStringAfterFilt(_inputName.text);//过滤用户名
            return;
        }
        _labTip.SetActive(false);
        if (_sex == 1)
        {
            _heroType = 10001;
        }
        else
        {
            _heroType = 10002;
        }
        LoginModel.Instance.TosClientCreateRole(_heroType, _inputName.text, _sex);
        // Disabling the button stops repeated clicks from sending more create requests. Nothing in
        // this class enables it again.
        _buttonEnter.GetComponent<Button>().enabled = false;
    }

    /// <summary>
    /// The camera rig is created with no parent object and the models are built on it, so they do
    /// not follow this panel's active state. They are shown here and hidden in OnDisable.
    /// </summary>
    void OnEnable()
    {
        if (_sex == 1)
        {
            if (_role3DGirl != null)
                _role3DGirl.SetActive(true);
        }
        else
        {
            if (_role3DBoy != null)
                _role3DBoy.SetActive(true);
        }
    }

    void OnDisable()
    {
        if (_role3DBoy != null)
            _role3DBoy.SetActive(false);

        if (_role3DGirl != null)
            _role3DGirl.SetActive(false);
    }

    private void Init3DRoleView()
    {
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/UI/PanelRole/RoleCamera", delegate(UnityEngine.Object o)
        {
            // Each load replaces the whole rig: the previous camera object is destroyed before a
            // new one is created.
            if (_camera3D != null)
                Component.DestroyImmediate(_camera3D);

            GameObject objTemp = o as GameObject;
            _camera3D = Util.AddChild(null, objTemp);

            GameObject role3Dtemp;

            if (_sex == 1)
            {
                _role3DGirl = Util.AddChild(_camera3D, _role3DprefabGirl);
                role3Dtemp = _role3DGirl;
            }
            else
            {
                _role3DBoy = Util.AddChild(_camera3D, _role3DprefabBoy);
                role3Dtemp = _role3DBoy;
            }

            Transform role3Dtfm = role3Dtemp.transform;
            // The model is moved to the Role3DImg layer, given a fixed local offset and turned 150
            // degrees about the vertical axis. The RawImage shows the camera's target texture, so
            // the model appears inside the UI.
            Util.SetLayer(role3Dtfm, LayerMask.NameToLayer("Role3DImg"));
            role3Dtfm.transform.localPosition = new Vector3(0.06f, -0.46f, 0f);
            role3Dtfm.transform.localRotation = Quaternion.Euler(0f, 150f, 0f);
            Camera cameraTemp = _camera3D.GetComponent<Camera>();
            _roleImg.texture = cameraTemp.targetTexture;
            _roleImg.gameObject.SetActive(true);
            // SpinWithMouse is added only once and afterwards just retargeted to the current
            // model.
            SpinWithMouse spinWidthMouse = _roleImg.gameObject.GetComponent<SpinWithMouse>();
            if (spinWidthMouse == null)
            {
                spinWidthMouse = _roleImg.gameObject.AddComponent<SpinWithMouse>();
            }
            spinWidthMouse.SetRotatGo(role3Dtemp);
        });
    }


    private void InitRole()
    {
        // The description is set at once from the config, while the model arrives later in the
        // load callback. That callback destroys any existing model of the same sex before
        // rebuilding it.
        if (_sex == 1)
        {
            SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/Hero/Hero10001", delegate(UnityEngine.Object o)
            {
                if (_role3DGirl != null)
                    Component.DestroyImmediate(_role3DGirl);
                _role3DprefabGirl = o as GameObject;
                Init3DRoleView();
            });
            ConfigCharactor cCache = Singleton<ConfigManager>.Instance.GetConfig<ConfigCharactor>(10001);
            _labDesc.text = cCache.Desc;
        }
        else
        {
            SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/Hero/Hero10002", delegate(UnityEngine.Object o)
            {
                if (_role3DBoy != null)
                    Component.DestroyImmediate(_role3DBoy);
                _role3DprefabBoy = o as GameObject;
                Init3DRoleView();
            });
            ConfigCharactor cCache = Singleton<ConfigManager>.Instance.GetConfig<ConfigCharactor>(10002);
            _labDesc.text = cCache.Desc;
        }

    }

    private void OnInputSelect(GameObject go)
    {
        _labTip.SetActive(false);
    }

    private void OnRadomName(GameObject go)
    {
        _inputName.text = RoleNameMaker.Instance.OnAutoName();
    }

    private void OnValueChanged(string str)
    {
        // The limit is recomputed from the current text on every change. With a limit of 6 and an
        // 8-character name, only the first 6 characters are kept, and the change this assignment
        // raises runs the check again on the shorter text.
        _inputName.characterLimit = AgencyManager.GetNameLenLimit(_inputName.text);
        if (_inputName.text.Length > _inputName.characterLimit)
        {
            _inputName.text = _inputName.text.Substring(0, _inputName.characterLimit);
        }
    }

    private void OnSelectBoy(GameObject go)
    {
        // An existing boy model is reused and its description shown. Otherwise InitRole loads the
        // model, and it sets the description as well.
        _sex = 2;
        if (_role3DBoy != null)
        {
            _role3DBoy.SetActive(true);
            ConfigCharactor cCache = Singleton<ConfigManager>.Instance.GetConfig<ConfigCharactor>(10002);
            _labDesc.text = cCache.Desc;
        }
        else
        {
            InitRole();
        }

        // The other model is hidden, and the selection marks are swapped to match the new sex.
        if (_role3DGirl != null)
        {
            _role3DGirl.SetActive(false);
        }

        _boyBtnImg.transform.FindChild("SelectImage").gameObject.SetActive(true);
        _girlBtnImg.transform.FindChild("SelectImage").gameObject.SetActive(false);
    }

    private void OnSelectGirl(GameObject go)
    {
        _sex = 1;
        if (_role3DGirl != null)
        {
            _role3DGirl.SetActive(true);
            ConfigCharactor cCache = Singleton<ConfigManager>.Instance.GetConfig<ConfigCharactor>(10001);
            _labDesc.text = cCache.Desc;
        }
        else
        {
            InitRole();
        }
        if (_role3DBoy != null)
        {
            _role3DBoy.SetActive(false);
        }
        _boyBtnImg.transform.FindChild("SelectImage").gameObject.SetActive(false);
        _girlBtnImg.transform.FindChild("SelectImage").gameObject.SetActive(true);
    }
    private void OnReturn(GameObject go)
    {
        // Login state is reset before stepping back to the previous panel.
        LoginManager.Instance.LoginReset(true);
        LoginUIControler.Instance.OnReturn();
    }
}
