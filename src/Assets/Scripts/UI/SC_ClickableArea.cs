using System;
using UnityEngine;
using UnityEngine.EventSystems;

/*      SC_ClickableArea
 * 
 * Simple class that raises an event when you click on it.
 * 
 */
public class SC_ClickableArea : MonoBehaviour, IPointerClickHandler
{
    /// <summary> Event arguments containing the pointer data of the click. </summary>
    public class SC_ClickEvent : EventArgs
    {
        public PointerEventData ClickData { get; protected set; }

        public SC_ClickEvent(PointerEventData ped)
        {
            ClickData = ped;
        }
    }

    public delegate void ClickMeHandler(object source, SC_ClickEvent args);

    /// <summary> Raised when this area is clicked. </summary>
    public event ClickMeHandler Clicked;

    /// <summary>
    /// Does nothing when no handler is attached. Subclasses can override it to change how clicks
    /// are raised.
    /// </summary>
    protected virtual void OnAreaClicked(PointerEventData click)
    {
        if (Clicked != null)
        {
            Clicked(this, new SC_ClickEvent(click));
        }
    }

    /// <summary>
    /// Called by the EventSystem, so this object needs a raycast target to receive clicks.
    /// </summary>
    public virtual void OnPointerClick(PointerEventData ped)
    {
        OnAreaClicked(ped);
    }
}
