/*
 * Starts the boss encounter when the player enters this trigger: it activates the first child
 * object and swaps music, turning off the background source found by the back tag at Start and
 * enabling this object's own source and the assigned boss track.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossAirWall : MonoBehaviour
{
    [Header("BOSS战音乐")]
    public AudioSource audioSource;

    private AudioSource backAudioSource;
    // Start is called before the first frame update
    void Start()
    {
        backAudioSource = GameObject.FindGameObjectWithTag("back").GetComponent<AudioSource>();   
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            //Boss进出
            transform.GetChild(0).gameObject.SetActive(true);
            //切换音乐playing to boss
            backAudioSource.enabled = false;
            GetComponent<AudioSource>().enabled = true;
            audioSource.enabled = true;
        }
    }
}
