/*
 * Latches a flag when the jump button is pressed; nothing here resets it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class JumpButton : MonoBehaviour, IPointerDownHandler
{
    [Header("跳跃键是否被按下")]
    public bool jumpButtonPressed;

    //按下跳跃键
    public void OnPointerDown(PointerEventData eventData)
    {
        jumpButtonPressed = true;
    }
}
