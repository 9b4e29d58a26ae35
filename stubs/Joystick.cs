// Stands in for the joystick of the Joystick Pack, a Unity asset that no registry serves.
// Written from its caller, PlayerController, and compiled with the game's scripts.
using UnityEngine;
using UnityEngine.EventSystems;

public class Joystick : MonoBehaviour, IDragHandler, IPointerUpHandler
{
    [Header("手柄移动范围")]
    public float HandleRange = 1f;

    private Vector2 input = Vector2.zero;

    public float Horizontal { get { return input.x; } }
    public float Vertical { get { return input.y; } }

    //触摸点相对摇杆的偏移，长度不超过1
    public void OnDrag(PointerEventData eventData)
    {
        input = (eventData.position - (Vector2)transform.position) / HandleRange;
        if (input.magnitude > 1)
        {
            input = input.normalized;
        }
    }

    //手指离开，摇杆回中
    public void OnPointerUp(PointerEventData eventData)
    {
        input = Vector2.zero;
    }
}
