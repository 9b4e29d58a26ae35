/*
 * Parents the player to this object on contact if the player's ground check passes, so it is
 * carried with a moving platform; contact ending unparents it.
 */
using UnityEngine;

public class SetChildPlayer : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.tag == "Player"&&collision.collider.GetComponent<PlayerController>().IsOnGround())
        {
            collision.transform.SetParent(transform);
        }
        
    }
    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.collider.tag == "Player")
        {
            collision.transform.SetParent(null);
        }
    }
}
