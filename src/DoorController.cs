/*
 * Shows the door sprite and plays the opening sound when the player enters the trigger, then hides
 * it and plays the closing sound when the player leaves.
 */
using UnityEngine;

public class DoorController : MonoBehaviour
{
    [Header("开门声")]
    public AudioSource OpenAudio;
    [Header("关门声")]
    public AudioSource CloseAudio;
   
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            GetComponent<SpriteRenderer>().enabled = true;
            OpenAudio.Play();
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            GetComponent<SpriteRenderer>().enabled=false ;
            CloseAudio.Play();
        }
    }
}
