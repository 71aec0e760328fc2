/*
 * Singleton UI behaviour that only caches its own GameObject and Transform in InitComponent; its
 * Start, Update, OnEnable and event methods hold no logic.
 */
using UnityEngine;

public class PanelGuide : SingletonMonoBehaviour<PanelGuide>
{
    private GameObject _cacheGo;
    private Transform _cacheTfm;

    void Start()
    {
        InitEvents();
    }
    void Update()
    {
    }

    private void OnEnable()
    {
    }

    protected override void InitComponent()
    {
        _cacheGo = this.gameObject;
        _cacheTfm = this.transform;

    }

    private void InitEvents()
    {
    }

    private void ShowNext(GameObject go)
    {
    }
}
