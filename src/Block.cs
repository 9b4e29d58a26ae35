/*
 * Destroys the block once it falls below y = -10, and sets its gravity scale to 1 after any
 * collision.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    void FixedUpdate()
    {
        if (transform.position.y < -10)
        {
            Destroy(gameObject);
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        GetComponent<Rigidbody2D>().gravityScale = 1f;
    }
}
