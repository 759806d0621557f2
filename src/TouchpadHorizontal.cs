/*
 * Turns pointer drags into a horizontal value: OnDrag stores the x movement times speed, Update
 * zeroes it when no drag arrived since the previous Update, and release zeroes it too.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchpadHorizontal : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    public float speed = 1;
    private bool isPressed;
    private float horizontalValue;
    private bool isDragged;

    public float HorizontalValue { get => horizontalValue; }
    public bool IsPressed { get => isPressed; }

    private void Update()
    {
        if(!isDragged)
        {
            horizontalValue = 0;
        }
        // Reset each frame, so a finger held still reads 0 at the next Update; with speed 2, a
        // 5-pixel drag gives 10.
        isDragged = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        isDragged = true;
        horizontalValue = eventData.delta.x * speed;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPressed = false;
        horizontalValue = 0;
    }
}
