/*
 * Marks the player hurt on entry and every physics step it stays; PlayerController applies damage
 * only when not invincible, so staying here repeats damage.
 */
using UnityEngine;

public class Spike : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            collision.GetComponent<PlayerController>().isHurt = true;
        }
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            collision.GetComponent<PlayerController>().isHurt = true;
        }
    }
}
