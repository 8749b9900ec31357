/*
 * Counts block-tagged objects entering this trigger in camera_tumble.block_count_warn. Past five
 * it shows the "warn" panel, and off clears the count four seconds later.
 */
using UnityEngine;

public class play_lose_sfx : MonoBehaviour
{
    public CameraTumble camera_tumble;
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "block" | other.tag == "green" | other.tag == "red" | other.tag == "blue" | other.tag == "Finish" )
        {
            camera_tumble.block_count_warn = camera_tumble.block_count_warn + 1;
        }
        if (camera_tumble.block_count_warn > 5)
        {
            GameObject.Find("warn").GetComponent<CanvasGroup>().alpha = 1f;
            Invoke("off", 4.0f);

        }
    }
    void off()
    {
        camera_tumble.block_count_warn = 0;
    }
}
