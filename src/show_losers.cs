/*
 * A trigger zone counts blocks that fall into it, and once more than five have been counted it
 * runs Show_menu a single time. Show_menu hides the in-game panels, shows the losing panel and
 * fills its name and number fields from menu_scr and camera_tumble. The count and the shown flag
 * live on the shared camera_tumble, not on this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Trigger zone that counts fallen blocks and, once more than five have entered, shows the losing
/// screen.
/// </summary>
public class show_losers : MonoBehaviour
{
    public menu_script menu_scr;
    public CameraTumble camera_tumble;
 
    private void OnTriggerEnter(Collider other)
    {
        // Only these tags add to the count; the check below still runs on every trigger entry,
        // whatever its tag.
        if (other.tag == "block"|| other.tag == "green" || other.tag == "red" || other.tag == "blue" || other.tag == "Finish")
        {

            camera_tumble.count_blocks += 1;
        }
        if (camera_tumble.count_blocks > 5)
        {
            // off_show keeps a later block from starting the coroutine a second time, since the
            // count keeps growing after the threshold.
            if(camera_tumble.off_show == false)
            {
                StartCoroutine(Show_menu());
                camera_tumble.off_show = true;
            }
        }
    }

     public IEnumerator Show_menu()
    {
        // Gravity and time scale are set before the first yield, so they change in the same frame
        // the trigger fires.
        Physics.gravity = new Vector3(0f, -9.88f, 0f);
        Time.timeScale = 2f;
        // WaitForSeconds uses scaled time, so at a time scale of 2 this half second lasts about a
        // quarter of a real second.
        yield return new WaitForSeconds(0.5f);
        Scene activeScene = SceneManager.GetActiveScene();
        // The casino panel is looked up only in the casino_game scene.
        if(activeScene.name == "casino_game")
        {
            GameObject.Find("Casino_Machine").GetComponent<CanvasGroup>().alpha = 0f;
            GameObject.Find("Casino_Machine").GetComponent<CanvasGroup>().interactable = false;
            GameObject.Find("Casino_Machine").GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
        GameObject.Find("Pause").GetComponent<CanvasGroup>().alpha = 0f;
        GameObject.Find("Pause").GetComponent<CanvasGroup>().interactable = false;
        GameObject.Find("Pause").GetComponent<CanvasGroup>().blocksRaycasts = false;
        GameObject.Find("Timer").GetComponent<CanvasGroup>().alpha = 0f;
        GameObject.Find("Timer").GetComponent<CanvasGroup>().interactable = false;
        GameObject.Find("Timer").GetComponent<CanvasGroup>().blocksRaycasts = false;
        GameObject.Find("Lose_menu").GetComponent<CanvasGroup>().alpha = 1f;
        GameObject.Find("Lose_menu").GetComponent<CanvasGroup>().interactable = true;
        GameObject.Find("Lose_menu").GetComponent<CanvasGroup>().blocksRaycasts = true;
        GameObject.Find("Player_1").GetComponent<CanvasGroup>().alpha = 0f;
        GameObject.Find("Player_2").GetComponent<CanvasGroup>().alpha = 0f;
        GameObject.Find("Player_3").GetComponent<CanvasGroup>().alpha = 0f;
        GameObject.Find("Pause").GetComponent<CanvasGroup>().alpha = 0f;
        GameObject.Find("Timer").GetComponent<CanvasGroup>().alpha = 0f;
        GameObject[] blocks_off = GameObject.FindGameObjectsWithTag("block");
        GameObject[] blocks_red_off = GameObject.FindGameObjectsWithTag("red");
        GameObject[] blocks_blue_off = GameObject.FindGameObjectsWithTag("blue");
        GameObject[] blocks_green_off = GameObject.FindGameObjectsWithTag("green");
        
        // Layer 2 is Unity's built-in Ignore Raycast layer, so default raycasts, such as a drag
        // script's pick ray, no longer hit these blocks.
        foreach(GameObject go in blocks_off)
        {
            go.layer = 2;
        }
        foreach(GameObject go in blocks_red_off)
        {
            go.layer = 2;
        }
        foreach(GameObject go in blocks_blue_off)
        {
            go.layer = 2;
        }
        foreach(GameObject go in blocks_green_off)
        {
            go.layer = 2;
        }
        
        // The names come from menu_scr and the numbers from camera_tumble, each turned into text.
        GameObject.Find("p1_end").GetComponent<Text>().text = menu_scr.p1;
        GameObject.Find("p2_end").GetComponent<Text>().text = menu_scr.p2;
        GameObject.Find("p3_end").GetComponent<Text>().text = menu_scr.p3;
        GameObject.Find("p1_end_num").GetComponent<Text>().text = camera_tumble.p1_trasn.ToString();
        GameObject.Find("p2_end_num").GetComponent<Text>().text = camera_tumble.p2_trasn.ToString();
        GameObject.Find("p3_end_num").GetComponent<Text>().text = camera_tumble.p3_trasn.ToString();
    }
    
    
    
}
