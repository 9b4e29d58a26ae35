/*
 * Moves the object back and forth along x around its Awake position at MoveSpeed units per second,
 * reversing when it gets MoveDistance away on either side.
 */
using UnityEngine;

public class PlatformLeftRight : MonoBehaviour
{
    [Header("平台左右移动速度")]
    public float MoveSpeed= 2f;
    [Header("平台初始移动方向")]
    public int MoveDir = 1;
    [Header("平台移动距离")]
    public float MoveDistance = 3f;
    private float currentPosX;
    void Awake()
    {
        currentPosX= transform.position.x;
    }
    void FixedUpdate()
    {
        // A positive MoveDir moves left, a non-positive one right.
        if (MoveDir > 0)
        {
            transform.position += Vector3.left * MoveSpeed * Time.deltaTime ;
        }else
        {
            transform.position += Vector3.right * MoveSpeed * Time.deltaTime;
        }
        // Min and Max make the range symmetric whatever the sign; e.g. start x = 0, distance 3,
        // MoveDir 1: moves left until x <= -3, flips to -1, then right until x >= 3.
        if (transform.position.x <= Mathf.Min(currentPosX-MoveDir*MoveDistance,currentPosX+MoveDir*MoveDistance)||
            transform.position.x >= Mathf.Max(currentPosX-MoveDir*MoveDistance,currentPosX+MoveDir*MoveDistance))
        {
            MoveDir = -MoveDir;
        }
    }
}
