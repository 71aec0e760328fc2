/*
 * Rotates an assigned object about its own Y axis while the pointer is dragged across this object,
 * driven by horizontal mouse movement between drag events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 拖拽转动物体
/// </summary>
public class SpinWithMouse : MonoBehaviour
{
    private float _lastMouseX;
    private GameObject _rotateGo;
    void Awake()
    {
        UGUIDragHandler.Get(gameObject).onBeginDrag += OnStartDrag;
        UGUIDragHandler.Get(gameObject).onDrag += OnDraging;
    }
    void Update()
    {
    }

    public void SetRotatGo(GameObject go) 
    {
        _rotateGo = go;
    }


    private void OnStartDrag(GameObject go, PointerEventData evtData)
    {
        _lastMouseX = Input.mousePosition.x;
    }
    private void OnDraging(GameObject go, PointerEventData evtData)
    {
        // Drags do nothing until SetRotatGo has supplied a target.
        if (_rotateGo == null)
        {
            return;
        }
        float currentValue = Input.mousePosition.x;
        var dragValue = currentValue - _lastMouseX;
        // Half a degree per pixel, reversed: moving 20 pixels right turns the target -10 degrees.
        _rotateGo.transform.Rotate(0, -dragValue * 0.5f, 0, Space.Self);
        // Resetting the baseline makes each event apply only its own movement.
        _lastMouseX = Input.mousePosition.x;
    }
    
}
