/*
 * Keeps PlayerController.bridgeBottom true while the player is inside this trigger;
 * PlayerController reads the flag to pick climbing, gravity and bridge animations.
 */
using UnityEngine;

public class BridgeBottom : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            collision.GetComponent<PlayerController>().bridgeBottom = true;
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            collision.GetComponent<PlayerController>().bridgeBottom = false;
        }
    }
}
