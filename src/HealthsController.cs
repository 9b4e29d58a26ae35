/*
 * Shows health by keeping the first n child hearts active and hiding the rest; a drop death hides
 * them all.
 */
using UnityEngine;

public class HealthsController : MonoBehaviour
{
    /// <summary>
    /// 显示前 healths 个红心，其余隐藏
    /// </summary>
    public void UpdateHealth(int healths)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i < healths);
        }
    }
    /// <summary>
    /// 掉落死亡，隐藏全部红心
    /// </summary>
    public void DropDie()
    {
        UpdateHealth(0);
    }
}
