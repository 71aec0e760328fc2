using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drag listener of a UI object: Get adds it once, and the object's drag start and each drag
/// step call onBeginDrag and onDrag with the object and the pointer data.
/// </summary>
public class UGUIDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    public delegate void DragDelegate(GameObject go, PointerEventData eventData);

    public DragDelegate onBeginDrag;
    public DragDelegate onDrag;

    public static UGUIDragHandler Get(GameObject go)
    {
        UGUIDragHandler handler = go.GetComponent<UGUIDragHandler>();
        if (handler == null)
        {
            handler = go.AddComponent<UGUIDragHandler>();
        }
        return handler;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (onBeginDrag != null)
        {
            onBeginDrag(gameObject, eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (onDrag != null)
        {
            onDrag(gameObject, eventData);
        }
    }
}
