/*
 * Holds GameController.CanRotate true for as long as a pointer is pressed on this UI element, and
 * sets it false on release.
 */
using Patterns;
using UnityEngine;
using UnityEngine.EventSystems;

public class AvoidRotate : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        Singleton<GameController>.Instance.CanRotate = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Singleton<GameController>.Instance.CanRotate = false;
    }
}
