/*
 * Flags archive true when any collider enters this trigger; nothing here clears it.
 */
using UnityEngine;

public class Archive : MonoBehaviour
{
    public bool archive;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        archive = true;
    }
}
