/*
 * Moves the object up and down around its Awake height at MoveSpeed units per second, reversing
 * when it gets MoveDistance away on either side.
 */
using UnityEngine;

public class PlatformUpDown : MonoBehaviour
{
    [Header("平台上下移动速度")]
    public float MoveSpeed= 2f;
    [Header("平台初始移动方向")]
    public int MoveDir = 1;
    [Header("平台移动距离")]
    public float MoveDistance = 5f;
    private float currentHeight;
    void Awake()
    {
        currentHeight= transform.position.y;
    }

    void FixedUpdate()
    {
        // A positive MoveDir moves up, a non-positive one down.
        if (MoveDir > 0)
        {
            transform.position += Vector3.up * MoveSpeed * Time.deltaTime;
        }else
        {
            transform.position += Vector3.down * MoveSpeed * Time.deltaTime;
        }
        // Min and Max make the range symmetric whatever the sign; e.g. start y = 0, distance 5,
        // MoveDir 1: rises until y >= 5, flips to -1, then sinks until y <= -5.
        if (transform.position.y <= Mathf.Min(currentHeight-MoveDir*MoveDistance,currentHeight+MoveDir*MoveDistance)||
            transform.position.y >= Mathf.Max(currentHeight-MoveDir*MoveDistance,currentHeight+MoveDir*MoveDistance))
        {
            MoveDir = -MoveDir;
        }
    }
}
