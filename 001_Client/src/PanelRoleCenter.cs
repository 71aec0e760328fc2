/*
 * Shows the player's hero as a 3D model rendered into a RawImage. Start caches the image, and
 * InitRole loads the hero prefab chosen by sex. Its callback calls Init3DRoleView, which loads the
 * camera, parents the hero under it, and gives the camera's target texture to the image. OnEnable
 * and OnDisable show and hide the camera and hero, since they are not children of this panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelRoleCenter : SingletonMonoBehaviour<PanelRoleCenter>
{

    private GameObject _cacheGo;
    private Transform _cacheTfm;
    private RawImage _roleImg;


    private GameObject _camera3D;
    private GameObject _role3D;
    private GameObject _role3Dprefab;


    private float _speed;
    private int _flag;

    void Start()
    {
        _cacheGo = gameObject;
        _cacheTfm = transform;
        _roleImg = _cacheTfm.Find("Center/RoleBody").GetComponent<RawImage>();
        //init
        InitEvents();

        InitRole();
    }

    void InitEvents()
    {

    }

    void OnEnable()
    {
        if (_role3D != null)
        {
            _role3D.SetActive(true);
        }

        if (_camera3D != null)
        {
            _camera3D.SetActive(true);
        }

    }
    void OnDisable()
    {
        if (_role3D != null)
        {
            _role3D.SetActive(false);
        }

        if (_camera3D != null)
        {
            _camera3D.SetActive(false);
        }
    }

    void Update()
    {

    }

    void Init3DRoleView()
    {
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/UI/PanelRole/RoleCamera", delegate(UnityEngine.Object o)
        {
            // A reload destroys the previous camera, and the hero under it, before a new one is
            // instantiated.
            if (_camera3D != null)
                GameObject.DestroyImmediate(_camera3D);

            GameObject prefab = o as GameObject;
            _camera3D = Util.AddChild(null, prefab, true);



            // _role3Dprefab must already be set. This holds because only InitRole's load callback
            // calls this method.
            _role3D = Util.AddChild(_camera3D, _role3Dprefab, true);
            Transform roleTfm = _role3D.transform;
            Util.SetLayer(roleTfm, LayerMask.NameToLayer("Role3DImg"));  //设置渲染层
            roleTfm.transform.localPosition = new Vector3(0.06f, -0.46f, 0);
            roleTfm.transform.localRotation = Quaternion.Euler(0f, 150f, 0f);//加入偏移
            Camera cam = _camera3D.GetComponent<Camera>();
            _roleImg.texture = cam.targetTexture;       //让rawImage显示出render的string.image效果
            _roleImg.gameObject.SetActive(true);
            SpinWithMouse sp= _roleImg.gameObject.AddComponent<SpinWithMouse>();
            sp.SetRotatGo(_role3D);



        }, false, false);
    }

    void InitRole()
    {

        string resourcePath = string.Empty;
        // sex 1 loads Hero10001, and any other value loads Hero10002.
        if (Singleton<Global>.Instance.hero.sex == 1)
            resourcePath = "Prefab/Hero/Hero10001";
        else
            resourcePath = "Prefab/Hero/Hero10002";

        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset(resourcePath, delegate(UnityEngine.Object o)
        {
            if (_role3D != null)
                GameObject.DestroyImmediate(_role3D);

            _role3Dprefab = o as GameObject;

            Init3DRoleView();
        }, false, false);


    }



}
