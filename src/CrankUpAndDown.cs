/*
 * Lever for a vertical moving platform: each player entry flips Up, swaps which of its first two
 * child sprites is visible, and enables or disables the PlatformUpDown on the parent's first
 * child.
 */
using UnityEngine;

public class CrankUpAndDown : MonoBehaviour
{
    private Transform CrankUp;
    private Transform CrankDown;
    private PlatformUpDown platformMove;

    private bool Up = true;
    void Awake()
    {
        CrankUp= transform.GetChild(0);
        CrankDown= transform.GetChild(1);
        platformMove = transform.parent.GetChild(0).GetComponent<PlatformUpDown>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            // Up starts true, so the first touch shows the down sprite and enables the platform,
            // and the second disables it; the platform's anchor was set in its Awake, so it keeps
            // the same range.
            Up = !Up;
            if (Up)
            {
                CrankUp.GetComponent<SpriteRenderer>().enabled = true;
                CrankDown.GetComponent<SpriteRenderer>().enabled= false;
                platformMove.enabled = false;
            }else
            {
                CrankUp.GetComponent<SpriteRenderer>().enabled = false;
                CrankDown.GetComponent<SpriteRenderer>().enabled = true;
                platformMove.enabled = true;
            }
        }
    }
}
