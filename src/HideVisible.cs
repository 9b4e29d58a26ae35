/*
 * Cycles through the child objects every two seconds, each step activating the child after
 * currentIndex and deactivating the one before it, with wrap-around.
 */
using UnityEngine;

public class HideVisible : MonoBehaviour
{
    private float Timer = 2f;
    private int currentIndex = 0;
    private int childCount;
    private bool ischange;
    // Start is called before the first frame update
    void Start()
    {
        childCount = transform.childCount; 
    }

    // Update is called once per frame
    void Update()
    {
        Timer-= Time.deltaTime;
        if(Timer <= 0f)
        {
            ischange= false;
            Timer = 2f;
        }
        // ischange starts false, so the first Update switches at once; after that a switch happens
        // only when the two-second timer runs out.
        if (!ischange)
            ChangePlatform();
    }
    private void ChangePlatform()
    {
        ischange = true;
        // Example with 3 children: steps give index 1 (show 2, hide 0), then 2 (show 0, hide 1),
        // then 0 (show 1, hide 2), so the hidden child rotates.
        currentIndex = (currentIndex + 1) % childCount;
        if(currentIndex == 0)
        {
            transform.GetChild(currentIndex + 1).gameObject.SetActive(true);
            transform.GetChild(childCount - 1).gameObject.SetActive(false);
        }else if(currentIndex== childCount - 1)
        {
            transform.GetChild(0).gameObject.SetActive(true);
            transform.GetChild(currentIndex - 1).gameObject.SetActive(false);
        }
        else
        {
            transform.GetChild(currentIndex + 1).gameObject.SetActive(true);
            transform.GetChild(currentIndex - 1).gameObject.SetActive(false);
        }
    }
}
