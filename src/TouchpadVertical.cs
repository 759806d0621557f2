/*
 * Turns pointer drags into a vertical value: OnDrag stores the y movement times speed, Update
 * zeroes it when no drag arrived since the previous Update, and release zeroes it too.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchpadVertical : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    public float speed = 1;
    private bool isPressed;
    private float verticalValue;
    private bool isDragged;

    public float VerticalValue { get => verticalValue; }
    public bool IsPressed { get => isPressed; }

    private void Update()
    {
        if(!isDragged)
        {
            verticalValue = 0;
        }
        // Reset each frame, so the value only lasts while drag events keep arriving; a still
        // finger reads 0 while IsPressed stays true.
        isDragged = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        isDragged = true;
        verticalValue = eventData.delta.y * speed;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPressed = false;
        verticalValue = 0;
    }
}
