/*
 * A ScrollRect whose drag can be cut off mid-gesture: after StopDrag, the next drag event ends the
 * drag instead of moving the content, until a new drag begins.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StoppableScroll : ScrollRect
{
    private bool dragStop;

    public void StopDrag()
    {
        dragStop = true;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        dragStop = false;

        base.OnBeginDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (dragStop)
        {
            // Clearing dragging and calling OnEndDrag ends the scroll rect's own drag state too.
            eventData.dragging = false;
            OnEndDrag(eventData);
        }
        else
        {
            base.OnDrag(eventData);
        }
    }
}
