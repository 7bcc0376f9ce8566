/*
 * Lets an object be dragged vertically and shrinks it slightly while it is pressed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragableObject : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 v = this.transform.localPosition;
        // Takes the raw mouse y in screen pixels as the local y and keeps x and z; the event's own
        // position is not used.
        v.y = Input.mousePosition.y;
        this.transform.localPosition = v;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        this.transform.localScale = new Vector3(0.95f,0.95f,0.95f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        this.transform.localScale = Vector3.one;
    }
}
