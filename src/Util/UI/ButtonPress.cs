/*
 * A button that fires onClick when the left pointer is released over it, instead of on the usual
 * click.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ButtonPress : Button
    {
        /// <summary>
        /// Left empty so that onClick is not raised twice, once on click and again on release.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            //Call it in OnPointerUp
            //Get rid of continuous execution error when holding down button
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            if (!IsActive() || !IsInteractable())
                return;

            // The release must land on this button. This is checked by resolving the raycast hit
            // to its click handler. Releasing elsewhere after pressing here does nothing.
            if (ExecuteEvents.GetEventHandler<IPointerClickHandler>(eventData.pointerCurrentRaycast.gameObject) != gameObject)
                return;

            onClick.Invoke();
        }
    }
}
