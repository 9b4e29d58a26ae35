/*
 * Lever for a horizontal moving platform: each player entry flips Left, swaps which of its first
 * two child sprites is visible, and enables or disables the PlatformLeftRight on the parent's
 * first child.
 */
using UnityEngine;

public class CrankLeftAndRight : MonoBehaviour
{
    private Transform CrankLeft;
    private Transform CrankRight;
    private PlatformLeftRight platformMove;

    private bool Left = true;
    void Awake()
    {
        CrankLeft= transform.GetChild(0);
        CrankRight= transform.GetChild(1);
        platformMove = transform.parent.GetChild(0).GetComponent<PlatformLeftRight>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            // Left starts true, so the first touch shows the right sprite and enables the
            // platform, and the second disables it; the platform's anchor was set in its Awake, so
            // it keeps the same range.
            Left = !Left;
            if (Left)
            {
                CrankLeft.GetComponent<SpriteRenderer>().enabled = true;
                CrankRight.GetComponent<SpriteRenderer>().enabled= false;
                platformMove.enabled = false;
            }else
            {
                CrankLeft.GetComponent<SpriteRenderer>().enabled = false;
                CrankRight.GetComponent<SpriteRenderer>().enabled = true;
                platformMove.enabled = true;
            }
        }
    }
}
