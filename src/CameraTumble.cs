/*
 * Runs the camera, block picking, turn handover and casino number roll for a block-tower game that
 * has four scenes: regular_game, casino_game, color_game and color_game_2p. Start puts the camera
 * under a pivot object, so a horizontal drag in Update orbits the tower, and Update also turns
 * taps and clicks into selecting, pushing or dropping blocks. In the colour scenes, close_tutorial
 * starts a per-frame shuffle that recolours blocks; show_things then evens out the colours and
 * unlocks the first player's colour. Turn state lives mostly in tags, shared across methods:
 * "Finish" locks a block, while "Drag_Block" and "frame" on its children make it usable. A drop
 * starts when the player clicks xform while Putting_block_down is set, and look_off ends it 1.3 s
 * later by restoring physics and retagging blocks for menu_scr.Player_number. In casino_game,
 * machine_on starts the random_num coroutine, which rolls a two-digit number, rolls again on
 * repeats, and unlocks the block with that name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Unity calls Awake, then Start, then Update and LateUpdate once per frame; Invoke and
/// WaitForSeconds delays below all run on scaled time.
/// </summary>
public class CameraTumble : MonoBehaviour
{
    /// <summary>
    /// Six blocks that Start, show_things and look_off always retag "Finish", so they never pass
    /// the selection test in Update; random_num also rejects a rolled number that equals one of
    /// their names.
    /// </summary>
    public Transform[] dont_touch = new Transform[6];
    /// <summary>
    /// Heights the camera eases toward while a block is being put down; LateUpdate reads only the
    /// entry at targetwaypoint, and only while that index is below the array length.
    /// </summary>
    public Transform[] block_place = new Transform[54];
    /// <summary>
    /// Camera rotation is allowed only while this object's gObj is null.
    /// </summary>
    public touch_pers tch_pres;
    public menu_script menu_scr;
    public bool naturalMotion = true;

    /// <summary>
    /// Pivot created in Start at pivotPoint; rotating it about the world up axis orbits the child
    /// camera.
    /// </summary>
    private GameObject camParent;
    /// <summary>
    /// Refilled with every object tagged "block" when a drop starts and again when it ends, then
    /// used to freeze or release their rigidbodies.
    /// </summary>
    public GameObject[] blocks_free;
    /// <summary>
    /// The three colour arrays are filled by tag in show_things and then reused by the drop code
    /// and by look_off to freeze bodies and to retag blocks on each turn.
    /// </summary>
    public GameObject[] green_block;
    public GameObject[] red_block;
    public GameObject[] blue_block;
    /// <summary>
    /// Every "Respawn"-tagged object found in Start; the shuffle in Update reorders this array and
    /// recolours its entries.
    /// </summary>
    public GameObject[] Reserve_blocks_color;
    /// <summary>
    /// Filled only in regular_game; look_off makes all of these selectable again after every drop.
    /// </summary>
    public GameObject[] Reserve_blocks_reg;
    /// <summary>
    /// Indexed 0 = red, 1 = blue, 2 = green, the same order as block_tag.
    /// </summary>
    public Material[] colors = new Material[3];
    /// <summary>
    /// Block that is being placed; while Putting_block_down is set, clicking it or either of its
    /// first two children starts the drop.
    /// </summary>
    public Transform xform;
    public Transform Selected_Block;
    public Transform Dragable_part_of_block;
    public Transform pivotPoint;
    public Transform block_name;
    /// <summary>
    /// Last pointer position, shared by the touch and mouse paths; each frame's rotation uses the
    /// difference from it.
    /// </summary>
    private Vector2 oldInputPosition;
    /// <summary>
    /// Degrees of orbit per pixel of horizontal drag: a 10-pixel drag at 0.3 turns the pivot by 3
    /// degrees.
    /// </summary>
    public float tumbleSensitivity = 0.3f;
    /// <summary>
    /// Height that LateUpdate brings the camera back to after a drop.
    /// </summary>
    public float y_axises_parent;
    /// <summary>
    /// The down and up values are snapshots taken at mouse press and release; mouse-up compares
    /// them to tell a tap from a drag.
    /// </summary>
    public float Y_Axies_down;
    public float Y_Axies_up;
    /// <summary>
    /// These hold the y component of the pivot's rotation quaternion, not an angle in degrees.
    /// </summary>
    public float YR_Axies_left;
    public float YR_Axies_right;
    public int targetwaypoint;
    /// <summary>
    /// First rolled digit, from Random.Range(0, 5), so 0 to 4; the second digit runs 0 to 9.
    /// </summary>
    public int rnd_machine_1;
    public int rnd_machine_2;
    public int tmp_d_touch;
    /// <summary>
    /// Seconds and minutes shown by Timer.
    /// </summary>
    private int sec;
    private int minte;
    public int count_blocks;
    /// <summary>
    /// Index into block_tag chosen by the shuffle: 0 to 2 in color_game, 0 to 1 in color_game_2p.
    /// </summary>
    private int random_color;
    public int red_count;
    public int blue_count;
    public int green_count;
    /// <summary>
    /// Used only in Start, as a countdown that fills Blocks_list.
    /// </summary>
    private int block_count;
    private Vector3 direction;
    /// <summary>
    /// Set while the player is placing a block; look_off clears it when the drop ends.
    /// </summary>
    public bool Putting_block_down;
    /// <summary>
    /// While true, LateUpdate eases the camera back to y_axises_parent.
    /// </summary>
    public bool back_to_defult_view;
    public bool can_move;
    /// <summary>
    /// While true, Update draws new digits every frame so the casino display appears to spin.
    /// </summary>
    public bool animation_play;
    /// <summary>
    /// Allows the colour ping-pong on the target block once random_num accepts a number.
    /// </summary>
    public bool Allow_to_ping;
    /// <summary>
    /// Set by close_tutorial; rotation and the Timer tick wait for it.
    /// </summary>
    public bool Start_game_value;
    /// <summary>
    /// While true, Update runs one shuffle step per frame.
    /// </summary>
    public bool index_control;
    public bool off_show;
    /// <summary>
    /// While true, Update moves Selected_Block along direction; anim_block_off clears it.
    /// </summary>
    public bool anim_block;
    /// <summary>
    /// Result of the tap-versus-drag test made on mouse-up.
    /// </summary>
    public bool if_came_not_moving;
    /// <summary>
    /// Ends of the colour pulse drawn on the target block.
    /// </summary>
    public Color32 StartColor;
    public Color32 EndColor;
    /// <summary>
    /// Two-digit string such as "37", also used as an object name in GameObject.Find.
    /// </summary>
    public string desire_number;
    /// <summary>
    /// Last three accepted casino numbers, written round-robin with save_casino_num as the index.
    /// </summary>
    public string[] desire_number_saver = new string[3];
    /// <summary>
    /// Tag names in the same order as colors, so one index picks both a tag and its material.
    /// </summary>
    public string[] block_tag = { "blue", "red", "green" };
    private Quaternion rotation;

    /// <summary>
    /// Write index into desire_number_saver, cycling 0, 1, 2, 0.
    /// </summary>
    private int save_casino_num;
    public int p1_trasn;
    public int p2_trasn;
    public int p3_trasn;
    /// <summary>
    /// Material given to the dropped block in casino_game and regular_game.
    /// </summary>
    public Material deaf;
    public int loser_player;
    /// <summary>
    /// Reset to zero when a drop ends.
    /// </summary>
    public int block_count_warn;

    public Color lerpedColor;

    /// <summary>
    /// Indices that the shuffle has not consumed yet; each shuffle frame removes one of them.
    /// </summary>
    private List<int> Blocks_list = new List<int>();

    /// <summary>
    /// Throws IndexOutOfRangeException on an empty string; its callers pass tags that were just set
    /// from block_tag.
    /// </summary>
    char first_letter(string word)
    {
        return word[0];
    }

    /// <summary>
    /// Start calls this after 1 s to stop PanCamera; close_tutorial turns it back on.
    /// </summary>
    void freez_Camera()
    {
        Camera.main.GetComponent<PanCamera>().enabled = false;
    }

    /// <summary>
    /// Sets up physics, the camera pivot and the player panels; it needs pivotPoint, all six
    /// dont_touch entries and the named UI objects in the scene.
    /// </summary>
    void Start()
    {
        // Low idle gravity; a drop raises it to -9.88 and look_off brings it back to this value.
        Physics.gravity = new Vector3(0, -2, 0); // --normal-g

        // Invoke uses scaled time, so with a timeScale of 1.3 this call fires after about 0.77 s
        // of real time.
        Invoke("freez_Camera", 1f);

        // create the parent object:
        Transform desiredParent = this.transform.parent;
        // The camera is parented to an object at pivotPoint, so rotating that object orbits the
        // camera around the tower. Assigning .parent keeps the camera's world position. Update
        // later looks this object up by the name "camParent", so the name must stay unique.
        camParent = new GameObject("camParent");

        // position it at the center of the scene:
        camParent.transform.position = pivotPoint.position;

        // our camera becomes its child:
        this.transform.parent = camParent.transform;

        // move the parent to the desired parent:
        camParent.transform.parent = desiredParent;
        // Speeds up physics, Invoke delays and WaitForSeconds by 30 percent for the whole session.
        Time.timeScale = 1.3f;

        Reserve_blocks_color = GameObject.FindGameObjectsWithTag("Respawn");

        if (SceneManager.GetActiveScene().name == "regular_game")
        {
            Reserve_blocks_reg = GameObject.FindGameObjectsWithTag("block");
        }


        // Fills Blocks_list with Length - 1 down to 0; for example, 54 Respawn objects give 53
        // through 0. If there are none, block_count is -1 and the list stays empty.
        block_count = Reserve_blocks_color.Length - 1;
        while (block_count >= 0)
        {
            Blocks_list.Add(block_count);
            block_count--;

        }

        // Stored values 0, 1 and 2 show one, two and three player panels, with the players after
        // the first dimmed to 0.3; any other value leaves the panels as they are in the scene.
        switch (PlayerPrefs.GetInt("num_of_players"))
        {
            case 0:
                GameObject.Find("Player_1").GetComponent<CanvasGroup>().alpha = 1;
                GameObject.Find("Player_2").GetComponent<CanvasGroup>().alpha = 0;
                GameObject.Find("Player_3").GetComponent<CanvasGroup>().alpha = 0;
                GameObject.Find("p1_name").GetComponent<Text>().text = PlayerPrefs.GetString("p1");
                break;
            case 1:
                GameObject.Find("Player_1").GetComponent<CanvasGroup>().alpha = 1;
                GameObject.Find("Player_2").GetComponent<CanvasGroup>().alpha = 0.3f;
                GameObject.Find("Player_3").GetComponent<CanvasGroup>().alpha = 0;
                GameObject.Find("p1_name").GetComponent<Text>().text = PlayerPrefs.GetString("p1");
                GameObject.Find("p2_name").GetComponent<Text>().text = PlayerPrefs.GetString("p2");
                GameObject.Find("p2_place").GetComponent<CanvasGroup>().alpha = 1f;
                break;
            case 2:
                GameObject.Find("Player_1").GetComponent<CanvasGroup>().alpha = 1;
                GameObject.Find("Player_2").GetComponent<CanvasGroup>().alpha = 0.3f;
                GameObject.Find("Player_3").GetComponent<CanvasGroup>().alpha = 0.3f;
                GameObject.Find("p1_name").GetComponent<Text>().text = PlayerPrefs.GetString("p1");
                GameObject.Find("p2_name").GetComponent<Text>().text = PlayerPrefs.GetString("p2");
                GameObject.Find("p3_name").GetComponent<Text>().text = PlayerPrefs.GetString("p3");
                GameObject.Find("p2_place").GetComponent<CanvasGroup>().alpha = 1f;
                GameObject.Find("p3_place").GetComponent<CanvasGroup>().alpha = 1f;
                break;
        }
        // Each player slot that is in use and has no saved name falls back to a colour label.
        if (PlayerPrefs.GetInt("num_of_players") == 2)
        {
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("p1")))
            {
                GameObject.Find("p1_name").GetComponent<Text>().text = "Player_red";
            }
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("p2")))
            {
                GameObject.Find("p2_name").GetComponent<Text>().text = "Player_blue";
            }
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("p3")))
            {
                GameObject.Find("p3_name").GetComponent<Text>().text = "Player_green";
            }
        }

        if (PlayerPrefs.GetInt("num_of_players") == 1)
        {
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("p1")))
            {
                GameObject.Find("p1_name").GetComponent<Text>().text = "Player_red";
            }
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("p2")))
            {
                GameObject.Find("p2_name").GetComponent<Text>().text = "Player_blue";
            }
        }
        if (PlayerPrefs.GetInt("num_of_players") == 0 && (string.IsNullOrEmpty(PlayerPrefs.GetString("p1"))))
        {
            GameObject.Find("p1_name").GetComponent<Text>().text = "Player_red";
        }



        // Locks the six dont_touch blocks; in casino_game their third child is left alone and
        // keeps its tag.
        for (int i = 0; i < dont_touch.Length; i++)
        {
            dont_touch[i].tag = "Finish";
            dont_touch[i].GetChild(0).tag = "Finish";
            dont_touch[i].GetChild(1).tag = "Finish";
            if (SceneManager.GetActiveScene().name != "casino_game")
            {
                dont_touch[i].GetChild(2).tag = "Finish";
            }
        }


    }
    /// <summary>
    /// Runs before Start. In casino_game it moves every block and drag part to layer 2, Unity's
    /// built-in Ignore Raycast layer, so the raycasts in Update miss them until random_num returns
    /// a chosen block to layer 0.
    /// </summary>
    void Awake()
    {
        if (SceneManager.GetActiveScene().name == "casino_game")
        {
            GameObject[] tmp = GameObject.FindGameObjectsWithTag("block");
            GameObject[] tmpD = GameObject.FindGameObjectsWithTag("Drag_Block");
            foreach (GameObject s in tmp)
            {
                s.layer = 2;
                // Puts each block's box collider at the block's local origin.
                s.GetComponent<BoxCollider>().center = Vector3.zero;
            }
            foreach (GameObject s in tmpD)
            {
                s.layer = 2;
            }
        }
    }
    
    /// <summary>
    /// Hides the tutorial and starts play: it enables rotation and the timer through
    /// Start_game_value, starts the colour shuffle in colour scenes, and shows the Pause and Timer
    /// panels.
    /// </summary>
    public void close_tutorial()
    {
        GameObject.Find("block_tut").GetComponent<CanvasGroup>().alpha = 0;
        GameObject.Find("block_tut").GetComponent<CanvasGroup>().interactable = false;
        GameObject.Find("block_tut").GetComponent<CanvasGroup>().blocksRaycasts = false;
        GameObject.Find("tuto_block").GetComponent<Animator>().enabled = false;
        GameObject.Find("tuto_block").SetActive(false);
        Start_game_value = true;
        // The non-short-circuit | compares both scene names, which gives the same result as ||.
        if (SceneManager.GetActiveScene().name == "color_game" | SceneManager.GetActiveScene().name == "color_game_2p")
        {
            index_control = true;
        }
        Camera.main.GetComponent<PanCamera>().enabled = true;

        GameObject.Find("Pause").GetComponent<CanvasGroup>().alpha = 1;
        GameObject.Find("Pause").GetComponent<CanvasGroup>().interactable = true;
        GameObject.Find("Pause").GetComponent<CanvasGroup>().blocksRaycasts = true;
        GameObject.Find("Timer").GetComponent<CanvasGroup>().alpha = 1;
        GameObject.Find("Timer").GetComponent<CanvasGroup>().interactable = true;
        GameObject.Find("Timer").GetComponent<CanvasGroup>().blocksRaycasts = true;
    }
    /// <summary>
    /// Called from Update once the shuffle has used up Blocks_list. It counts blocks by colour,
    /// evens out the colours, and unlocks only red so player 1 starts; it ends by scheduling the
    /// turn banner to close.
    /// </summary>
    public void show_things()
    {
        GameObject.Find("player_1_turn").GetComponent<Animator>().Play("turn_p1");

        GameObject.Find("turn_p_1_txt").GetComponent<Text>().text = PlayerPrefs.GetString("p1");
        if (SceneManager.GetActiveScene().name == "color_game" | SceneManager.GetActiveScene().name == "color_game_2p")
        {
            if (SceneManager.GetActiveScene().name == "color_game")
            {
                green_block = GameObject.FindGameObjectsWithTag("green");
                // This loop leaves the count at Length - 1, so 20 green blocks give green_count
                // 19, and an empty array leaves the old value.
                for (int i = 0; i < green_block.Length; i++)
                {
                    green_count = i;
                }
            }

            blue_block = GameObject.FindGameObjectsWithTag("blue");
            for (int i = 0; i < blue_block.Length; i++)
            {
                blue_count = i;
            }

            red_block = GameObject.FindGameObjectsWithTag("red");
            for (int i = 0; i < red_block.Length; i++)
            {
                red_count = i;
            }
            if (SceneManager.GetActiveScene().name == "color_game")
            {
                // A colour with more than 18 (at least 20 blocks) gives four blocks, at indices 4,
                // 7, 9 and 17, to a colour under 16. The counts are not refreshed between checks,
                // so when two conditions for the same source colour both hold, the later one wins
                // and the same four blocks end up green.
                if (red_count > 18 && blue_count < 16)
                {
                    red_block[4].GetComponent<Renderer>().material = colors[1];
                    red_block[4].tag = "blue";
                    red_block[4].name = "blue_c1";
                    red_block[7].GetComponent<Renderer>().material = colors[1];
                    red_block[7].tag = "blue";
                    red_block[7].name = "blue_c2";
                    red_block[9].GetComponent<Renderer>().material = colors[1];
                    red_block[9].tag = "blue";
                    red_block[9].name = "blue_c3";
                    red_block[17].GetComponent<Renderer>().material = colors[1];
                    red_block[17].tag = "blue";
                    red_block[17].name = "blue_c4";
                }
                if (red_count > 18 && green_count < 16)
                {
                    red_block[4].GetComponent<Renderer>().material = colors[2];
                    red_block[4].tag = "green";
                    red_block[4].name = "green_c1";
                    red_block[7].GetComponent<Renderer>().material = colors[2];
                    red_block[7].tag = "green";
                    red_block[7].name = "green_c2";
                    red_block[9].GetComponent<Renderer>().material = colors[2];
                    red_block[9].tag = "green";
                    red_block[9].name = "green_c3";
                    red_block[17].GetComponent<Renderer>().material = colors[2];
                    red_block[17].tag = "green";
                    red_block[17].name = "green_c4";
                }

                if (blue_count > 18 && red_count < 16)
                {
                    blue_block[4].GetComponent<Renderer>().material = colors[0];
                    blue_block[4].tag = "red";
                    blue_block[4].name = "blue_c1";
                    blue_block[7].GetComponent<Renderer>().material = colors[0];
                    blue_block[7].tag = "red";
                    blue_block[7].name = "blue_c2";
                    blue_block[9].GetComponent<Renderer>().material = colors[0];
                    blue_block[9].tag = "red";
                    blue_block[9].name = "blue_c3";
                    blue_block[17].GetComponent<Renderer>().material = colors[0];
                    blue_block[17].tag = "red";
                    blue_block[17].name = "blue_c3";
                }
                if (blue_count > 18 && green_count < 16)
                {
                    blue_block[4].GetComponent<Renderer>().material = colors[2];
                    blue_block[4].tag = "green";
                    blue_block[4].name = "green_c1";
                    blue_block[7].GetComponent<Renderer>().material = colors[2];
                    blue_block[7].tag = "green";
                    blue_block[7].name = "green_c2";
                    blue_block[9].GetComponent<Renderer>().material = colors[2];
                    blue_block[9].tag = "green";
                    blue_block[9].name = "green_c3";
                    blue_block[17].GetComponent<Renderer>().material = colors[2];
                    blue_block[17].tag = "green";
                    blue_block[17].name = "green_c3";
                }
                if (green_count > 18 && red_count < 16)
                {
                    green_block[4].GetComponent<Renderer>().material = colors[0];
                    green_block[4].tag = "red";
                    green_block[4].name = "red_c1";
                    green_block[7].GetComponent<Renderer>().material = colors[0];
                    green_block[7].tag = "red";
                    green_block[7].name = "red_c2";
                    green_block[9].GetComponent<Renderer>().material = colors[0];
                    green_block[9].tag = "red";
                    green_block[9].name = "red_c3";
                    green_block[17].GetComponent<Renderer>().material = colors[0];
                    green_block[17].tag = "red";
                    green_block[17].name = "red_c4";
                }
                if (green_count > 18 && blue_count < 16)
                {
                    green_block[4].GetComponent<Renderer>().material = colors[1];
                    green_block[4].tag = "blue";
                    green_block[4].name = "blue_c1";
                    green_block[7].GetComponent<Renderer>().material = colors[1];
                    green_block[7].tag = "blue";
                    green_block[7].name = "blue_c2";
                    green_block[9].GetComponent<Renderer>().material = colors[1];
                    green_block[9].tag = "blue";
                    green_block[9].name = "blue_c3";
                    green_block[17].GetComponent<Renderer>().material = colors[1];
                    green_block[17].tag = "blue";
                    green_block[17].name = "blue_c4";
                }
            }
            // Moves blocks from the larger colour to the smaller one. For example, red_count 29
            // and blue_count 19 give bases 5, and j runs from 0 to 4, so 5 red blocks turn blue.
            // When the counts are equal, nothing is recoloured.
            if (SceneManager.GetActiveScene().name == "color_game_2p")
            {
                int bases = 0;
                if (red_count > blue_count)
                {
                    bases = (red_count - blue_count) / 2;
                    for (int j = 0; j < bases; j++)
                    {
                        red_block[j].tag = "blue";
                        red_block[j].GetComponent<Renderer>().material = colors[1];
                        red_block[j].name = "blue_" + j;
                    }
                }
                else
                {
                    bases = (blue_count - red_count) / 2;
                    for (int j = 0; j < bases; j++)
                    {
                        blue_block[j].tag = "red";
                        blue_block[j].GetComponent<Renderer>().material = colors[0];
                        blue_block[j].name = "red_" + j;
                    }
                }
            }

            // Finds blocks by tag again so that recoloured blocks land in the right arrays. Green
            // and blue are found first and locked, so the red search afterwards sees only red
            // blocks, which become selectable for player 1.
            if (SceneManager.GetActiveScene().name == "color_game")
            {
                green_block = GameObject.FindGameObjectsWithTag("green");
                for (int i = 0; i < green_block.Length; i++)
                {
                    green_block[i].tag = "Finish";
                    green_block[i].transform.GetChild(0).tag = "Finish";
                    green_block[i].transform.GetChild(1).tag = "Finish";
                    green_block[i].transform.GetChild(2).tag = "Finish";
                }
            }
            blue_block = GameObject.FindGameObjectsWithTag("blue");
            for (int i = 0; i < blue_block.Length; i++)
            {
                blue_block[i].tag = "Finish";
                blue_block[i].transform.GetChild(0).tag = "Finish";
                blue_block[i].transform.GetChild(1).tag = "Finish";
                blue_block[i].transform.GetChild(2).tag = "Finish";
            }


            red_block = GameObject.FindGameObjectsWithTag("red");
            for (int i = 0; i < red_block.Length; i++)
            {
                red_block[i].tag = "red";
                // Children 0 and 1 become grab handles and child 2 becomes the frame that
                // highlights the block; every block needs at least these three children.
                red_block[i].transform.GetChild(0).tag = "Drag_Block";
                red_block[i].transform.GetChild(1).tag = "Drag_Block";
                red_block[i].transform.GetChild(2).tag = "frame";

            }

            for (int i = 0; i < dont_touch.Length; i++)
            {
                dont_touch[i].tag = "Finish";
                dont_touch[i].GetChild(0).tag = "Finish";
                dont_touch[i].GetChild(1).tag = "Finish";
                dont_touch[i].GetChild(2).tag = "Finish";
            }
        }

        // After 1.2 s the turn banner plays its closing animation.
        Invoke("off_p_turn", 1.2f);
    }
    /// <summary>
    /// Runs after Update, so height changes here act on the camera after the frame's input
    /// rotation.
    /// </summary>
    void LateUpdate()
    {
        if (Putting_block_down && targetwaypoint < block_place.Length)
        {
            // Moves a fixed fraction of the remaining height each frame: at 60 fps, 2.5 × 0.0167 ≈
            // 0.042, so about 4 percent of the gap to 3.5 units above the target slot.
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y, block_place[targetwaypoint].position.y + 3.5f, 2.5f * Time.deltaTime), transform.position.z);
        }
        if (back_to_defult_view)
        {
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y, y_axises_parent, 2.5f * Time.deltaTime), transform.position.z);
            // A new Invoke is queued on every frame of the return, and the first one to fire,
            // about 1.5 s later, clears the flag.
            Invoke("off_def", 1.5f);
        }

        // Keeps the camera height between -18 and 42 whatever the lerps or drags do.
        if (Camera.main.transform.position.y > 42)
        {
            Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, 42, Camera.main.transform.position.z);
        }
        if (Camera.main.transform.position.y < -18)
        {
            Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, -18, Camera.main.transform.position.z);
        }
    }
    void off_def()
    {
        back_to_defult_view = false;
    }
    /// <summary>
    /// Per-frame driver: shuffle step, timer tick, casino digit roll, touch and mouse rotation,
    /// block picking and drops, selected-block push, and the target-block colour pulse.
    /// </summary>
    void Update()
    {

        if (index_control == true)
        {
            GameObject.Find("loading").GetComponent<CanvasGroup>().alpha = 1;
            GameObject.Find("loading_txt").GetComponent<Animator>().Play("loading_txt");
            // Takes one random remaining index per frame, so N Respawn objects take N frames.
            int i = Random.Range(0, Blocks_list.Count);
            var item = Blocks_list[i];
            Blocks_list.RemoveAt(i);


            // On the frame that empties the list, the loop below still runs once more before
            // show_things fires 1 s later.
            if (Blocks_list.Count <= 0)
            {
                GameObject.Find("loading_txt").GetComponent<Animator>().enabled = false;
                GameObject.Find("loading").GetComponent<CanvasGroup>().alpha = 0;
                index_control = false;
                Invoke("show_things", 1);
            }

            // Each pass swaps slot i1 with slot item and then recolours the object now in slot
            // item, so one frame recolours many objects, each with its own random colour. Slot 0
            // is never i1 but can still be item.
            for (int i1 = Reserve_blocks_color.Length - 1; i1 > 0; i1--)
            {

                var temp = Reserve_blocks_color[i1];
                if (SceneManager.GetActiveScene().name == "color_game")
                {
                    // The integer Random.Range leaves out its upper bound: 0..2 covers red, blue
                    // and green, while 0..1 in the two-player scene gives only red or blue.
                    random_color = Random.Range(0, 3);
                }
                else if (SceneManager.GetActiveScene().name == "color_game_2p")
                {
                    random_color = Random.Range(0, 2);
                }
                Reserve_blocks_color[i1] = Reserve_blocks_color[item];
                Reserve_blocks_color[item] = temp;
                Reserve_blocks_color[item].tag = block_tag[random_color];
                // The tag's first letter picks the material and the name, such as "red_12" when
                // item is 12.
                if (first_letter(Reserve_blocks_color[item].tag) == 'r')
                {
                    Reserve_blocks_color[item].GetComponent<Renderer>().material = colors[0];
                    Reserve_blocks_color[item].name = "red_" + item;
                }

                if (first_letter(Reserve_blocks_color[item].tag) == 'b')
                {
                    Reserve_blocks_color[item].GetComponent<Renderer>().material = colors[1];
                    Reserve_blocks_color[item].name = "blue_" + item;
                }

                if (first_letter(Reserve_blocks_color[item].tag) == 'g')
                {
                    Reserve_blocks_color[item].GetComponent<Renderer>().material = colors[2];
                    Reserve_blocks_color[item].name = "green_" + item;
                }

            }
        }

        // A fresh one-second Invoke is queued every frame. When the first one fires, Timer cancels
        // all the others, so the clock advances about once per scaled second.
        if (Start_game_value == true)
        {
            Invoke("Timer", 1);
        }

        if (animation_play == true)
        {
            // Digits 0–4 and 0–9 give numbers from "00" to "49"; random_num freezes the last pair
            // drawn.
            rnd_machine_1 = Random.Range(0, 5);
            rnd_machine_2 = Random.Range(0, 10);

            GameObject.Find("num_machine_1").GetComponent<Text>().text = rnd_machine_1.ToString();
            GameObject.Find("num_machine_2").GetComponent<Text>().text = rnd_machine_2.ToString();
            desire_number = rnd_machine_1.ToString() + rnd_machine_2.ToString();
        }


        if (Input.touchCount > 0)
        {
            // Only fingerId 0 rotates the camera; the position is refreshed on Began and Ended so
            // the first movement does not jump.
            foreach (Touch touch in Input.touches)
            {
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        if (touch.fingerId == 0)
                        {
                            oldInputPosition = touch.position;
                        }
                        break;
                    // A Stationary touch gives a zero change, so it never rotates and only
                    // refreshes the stored position.
                    case TouchPhase.Stationary:
                    case TouchPhase.Moved:
                        if (touch.fingerId == 0)
                        {
                            float xAxisChange = touch.position.x - oldInputPosition.x;
                            if (!naturalMotion)
                            {
                                xAxisChange *= -1;
                            }
                            // Drags rotate only after the tutorial closes and while tch_pres holds
                            // nothing.
                            if ((xAxisChange != 0) && (Start_game_value == true) && (tch_pres.gObj == null))
                            {
                                camParent.transform.Rotate(Vector3.up * xAxisChange * tumbleSensitivity);
                            }
                            oldInputPosition = touch.position;
                        }
                        break;
                    case TouchPhase.Ended:
                        if (touch.fingerId == 0)
                        {
                            oldInputPosition = touch.position;
                        }
                        break;
                }
            }
        }

        // Mouse press records the starting height, the pivot rotation and the position that the
        // mouse-up tap test compares against.
        if (Input.GetMouseButtonDown(0))
        {
            Y_Axies_down = Input.mousePosition.y;
            YR_Axies_left = GameObject.Find("camParent").transform.rotation.y;
            oldInputPosition = Input.mousePosition;
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {

                if (hit.collider != null)
                {
                    if (SceneManager.GetActiveScene().name != "casino_game")
                    {
                        // Clicking anything outside the highlighted block clears the highlight: it
                        // re-enables the block's frame collider (child 2) and hides the animated
                        // frame (child 3).
                        if (!Putting_block_down && block_name != null && hit.collider.transform.parent != null && hit.collider.transform.parent != block_name)
                        {
                            block_name.GetChild(2).GetComponent<Collider>().enabled = true;
                            block_name.GetChild(3).GetComponent<Animator>().enabled = false;
                            block_name.GetChild(3).GetComponent<Animator>().Play("frame_back");
                            block_name.GetChild(3).GetComponent<Renderer>().enabled = false;
                        }
                    }

                }

            }
            // When the raycast misses, hit stays default and hit.transform is null, so this branch
            // is skipped.
            if (hit.transform != null && hit.transform.tag == "Drag_Block")
            {
                Dragable_part_of_block = hit.collider.transform;
                Transform parent_of_draggable = Dragable_part_of_block.parent;

                // Turning both grab colliders into triggers lets the block slide past its
                // neighbours; off_trigger makes them solid again 1 s after the drop ends.
                parent_of_draggable.GetChild(0).GetComponent<Collider>().isTrigger = true;
                parent_of_draggable.GetChild(1).GetComponent<Collider>().isTrigger = true;
            }




            // Uses the non-short-circuit |, so xform and both of its first two children are always
            // evaluated, and xform must be set with at least two children.
            if (
                 Putting_block_down && hit.collider != null
                 && (
                 hit.collider.transform == xform
                 | hit.collider.transform == xform.GetChild(0)
                 | hit.collider.transform == xform.GetChild(1)
                     )
                 )
            {
                count_blocks = 0;
                blocks_free = GameObject.FindGameObjectsWithTag("block");
                // Every block except the one being placed becomes kinematic, so only xform falls
                // while the tower stays still.
                for (int i = 0; i < blocks_free.Length; i++)
                {
                    if (blocks_free[i] != xform.gameObject)
                    {
                        blocks_free[i].GetComponent<Rigidbody>().isKinematic = true;
                    }
                }
                if (SceneManager.GetActiveScene().name == "color_game" | SceneManager.GetActiveScene().name == "color_game_2p")
                {
                    for (int i = 0; i < red_block.Length; i++)
                    {
                        if (red_block[i] != xform.gameObject)
                        {
                            red_block[i].GetComponent<Rigidbody>().isKinematic = true;
                        }
                    }
                    for (int i = 0; i < blue_block.Length; i++)
                    {
                        if (blue_block[i] != xform.gameObject)
                        {
                            blue_block[i].GetComponent<Rigidbody>().isKinematic = true;
                        }
                    }
                    if (SceneManager.GetActiveScene().name == "color_game")
                    {
                        for (int i = 0; i < green_block.Length; i++)
                        {
                            if (green_block[i] != xform.gameObject)
                            {
                                green_block[i].GetComponent<Rigidbody>().isKinematic = true;
                            }
                        }
                    }
                }
                // Gravity goes up to about Earth strength only for the drop; look_off resets it to
                // -2.
                Physics.gravity = new Vector3(0, -9.88f, 0);
                xform.GetComponent<Rigidbody>().isKinematic = false;
                if (SceneManager.GetActiveScene().name == "casino_game" | SceneManager.GetActiveScene().name == "regular_game")
                {
                    xform.GetComponent<Renderer>().material = deaf;
                }

                // The drop always lasts 1.3 scaled seconds; clearing desire_number stops the
                // colour pulse in Update.
                Invoke("look_off", 1.3f);
                desire_number = "";

            }


        }

        // Mouse release decides between a tap and a drag, then handles frame highlighting or
        // pushing a block.
        if (Input.GetMouseButtonUp(0))
        {
            Y_Axies_up = Input.mousePosition.y;
            YR_Axies_right = GameObject.Find("camParent").transform.rotation.y;
            oldInputPosition = Input.mousePosition;

            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {

                if (hit.collider != null)
                {
                    // | binds tighter than &&, so the two rotation comparisons form one group. A
                    // tap means no change in vertical mouse position, no change in the pivot
                    // rotation value, and menu_scr.raycast false.
                    if (
                    Y_Axies_down - Y_Axies_up == 0 && menu_scr.raycast == false &&
                    YR_Axies_left - YR_Axies_right == 0 | YR_Axies_right - YR_Axies_left == 0
                    )
                    {
                        if_came_not_moving = true;

                    }
                    else
                    {
                        if_came_not_moving = false;
                    }

                    // A frame hit highlights that block and disables the frame collider, so it
                    // cannot fire again until a click elsewhere runs the clearing branch on
                    // mouse-down.
                    if (hit.collider.tag == "frame")
                    {
                        if (SceneManager.GetActiveScene().name != "casino_game")
                        {
                            block_name = hit.collider.transform.parent;
                            hit.collider.transform.parent.GetChild(3).GetComponent<Animator>().Rebind();
                            hit.collider.transform.parent.GetChild(3).GetComponent<Renderer>().enabled = true;
                            hit.collider.transform.parent.GetChild(3).GetComponent<Animator>().Play("frame");
                            hit.collider.enabled = false;
                            GameObject.Find("block_knock").GetComponent<AudioSource>().Play();
                        }
                    }
                    // Because == and | bind tighter than &&, this reads: tap, and a tag among
                    // block, green, red, blue or Drag_Block, and no drop in progress.
                    // "Finish"-tagged blocks fail it, which is how turns lock the other colours.
                    if (if_came_not_moving && hit.collider.tag == "block" | hit.collider.tag == "green" | hit.collider.tag == "red" | hit.collider.tag == "blue" | hit.collider.tag == "Drag_Block" && !Putting_block_down)
                    {
                        if (hit.collider.tag == "Drag_Block")
                        {
                            Selected_Block = hit.collider.transform.parent;
                        }
                        else
                        {
                            Selected_Block = hit.collider.transform;
                        }


                        // Uses the block's forward vector with y replaced by plus or minus its
                        // world height, then normalised; forward (0,0,1) at height 5 gives about
                        // (0, 0.98, 0.20).
                        direction = Selected_Block.forward;
                        if (GameObject.Find("camParent").transform.localRotation.y > 0)
                        {
                            direction.y = Selected_Block.position.y;
                        }
                        else
                        {
                            direction.y = -Selected_Block.position.y;
                        }
                        direction.Normalize();
                        anim_block = true;
                        GameObject.Find("block_select_sfx").GetComponent<AudioSource>().Play();
                    }
                }
            }


        }
        // Translate uses the block's local axes by default, moving 3 units per second. The first
        // anim_block_off, queued 0.3 s after the push began, stops it.
        if (anim_block == true)
        {
            if (Selected_Block != null)
            {
                Selected_Block.Translate(direction * 3f * Time.deltaTime);
            }
            // Hides the selected block's animated frame (child 3) while it moves; casino blocks
            // skip this step.
            if (SceneManager.GetActiveScene().name != "casino_game")
            {
                Selected_Block.GetChild(3).GetComponent<Renderer>().enabled = false;
                Selected_Block.GetChild(3).GetComponent<Animator>().enabled = false;
            }
            Invoke("anim_block_off", 0.3f);
        }

        // Mouse-drag rotation, the same rule as the touch path, measured against the position
        // stored on the previous frame.
        if (Input.GetMouseButton(0))
        {
            float xAxisChange = Input.mousePosition.x - oldInputPosition.x;
            if (!naturalMotion)
            {
                xAxisChange *= -1;
            }

            if ((xAxisChange != 0) && (Start_game_value == true) && (tch_pres.gObj == null))
            {
                camParent.transform.Rotate(Vector3.up * xAxisChange * tumbleSensitivity);
            }

            oldInputPosition = Input.mousePosition;
        }
        if (animation_play == false)
        {
            if (!string.IsNullOrEmpty(desire_number) && Allow_to_ping == true)
            {

                // PingPong(Time.time, 1) goes from 0 up to 1 and back over 2 seconds, so the
                // target block cycles between the two colours. It needs an object named exactly
                // desire_number.
                lerpedColor = Color.Lerp(StartColor, EndColor, Mathf.PingPong(Time.time, 1));
                GameObject.Find(desire_number).GetComponent<Renderer>().material.color = lerpedColor;

            }
        }
    }

    void anim_block_off()
    {
        anim_block = false;
    }
    /// <summary>
    /// Makes the grab colliders of the last grabbed block solid again and forgets it; look_off
    /// schedules this 1 s after a drop ends.
    /// </summary>
    void off_trigger()
    {
        if (Dragable_part_of_block != null)
        {
            Dragable_part_of_block.parent.GetChild(1).GetComponent<Collider>().isTrigger = false;
            Dragable_part_of_block.parent.GetChild(0).GetComponent<Collider>().isTrigger = false;
            Dragable_part_of_block = null;
        }
    }
    /// <summary>
    /// Ends a drop 1.3 s after it started. It restores idle physics and UI, then retags blocks so
    /// only the colour of menu_scr.Player_number can be picked, and re-enables the trigger walls
    /// and xform's grab colliders.
    /// </summary>
    void look_off()
    {
        block_count_warn = 0;
        GameObject.Find("warn").GetComponent<CanvasGroup>().alpha = 0;
        Putting_block_down = false;
        Physics.gravity = new Vector3(0, -2, 0); // --normal-g
        blocks_free = GameObject.FindGameObjectsWithTag("block");
        for (int i = 0; i < blocks_free.Length; i++)
        {
            // Releases every frozen body, including xform, so the tower settles under normal idle
            // gravity.
            blocks_free[i].GetComponent<Rigidbody>().isKinematic = false;
        }

        if (SceneManager.GetActiveScene().name == "casino_game")
        {
            GameObject.Find("Casino_Machine").GetComponent<CanvasGroup>().alpha = 1;
            GameObject.Find("Casino_Machine").GetComponent<CanvasGroup>().interactable = true;
            GameObject.Find("Casino_Machine").GetComponent<CanvasGroup>().blocksRaycasts = true;
            GameObject.Find("num_machine_fix_1").GetComponent<CanvasGroup>().alpha = 0;
            GameObject.Find("num_machine_fix_2").GetComponent<CanvasGroup>().alpha = 0;
        }

        // The colour arrays are released as well, since their blocks are not tagged "block" and
        // the search above skips them.
        if (SceneManager.GetActiveScene().name == "color_game" | SceneManager.GetActiveScene().name == "color_game_2p")
        {
            if (SceneManager.GetActiveScene().name == "color_game")
            {
                for (int i = 0; i < green_block.Length; i++)
                {
                    green_block[i].GetComponent<Rigidbody>().isKinematic = false;
                }
            }
            for (int i = 0; i < red_block.Length; i++)
            {
                red_block[i].GetComponent<Rigidbody>().isKinematic = false;
            }
            for (int i = 0; i < blue_block.Length; i++)
            {
                blue_block[i].GetComponent<Rigidbody>().isKinematic = false;
            }
        }
        if (SceneManager.GetActiveScene().name == "regular_game")
        {
            blocks_free = GameObject.FindGameObjectsWithTag("block");
            for (int i = 0; i < blocks_free.Length; i++)
            {
                // In regular_game, all three children of every block go back to layer 0, the
                // Default layer.
                blocks_free[i].transform.GetChild(0).gameObject.layer = 0;
                blocks_free[i].transform.GetChild(1).gameObject.layer = 0;
                blocks_free[i].transform.GetChild(2).gameObject.layer = 0;
            }
        }
        back_to_defult_view = true;
        Invoke("off_trigger", 1f);

        // Player 0 unlocks red, 1 blue and 2 green. A number_of_players of 2 dims three panels and
        // 1 dims two, while case 2 does not check the player count.
        switch (menu_scr.Player_number)
        {
            case 0:
                if (menu_scr.number_of_players == 2)
                {
                    GameObject.Find("Player_1").GetComponent<CanvasGroup>().alpha = 1;
                    GameObject.Find("Player_2").GetComponent<CanvasGroup>().alpha = 0.1f;
                    GameObject.Find("Player_3").GetComponent<CanvasGroup>().alpha = 0.1f;
                    for (int i = 0; i < green_block.Length; i++)
                    {
                        green_block[i].tag = "Finish";
                        green_block[i].transform.GetChild(0).tag = "Finish";
                        green_block[i].transform.GetChild(1).tag = "Finish";
                        green_block[i].transform.GetChild(2).tag = "Finish";
                    }

                    for (int i = 0; i < blue_block.Length; i++)
                    {
                        blue_block[i].tag = "Finish";
                        blue_block[i].transform.GetChild(0).tag = "Finish";
                        blue_block[i].transform.GetChild(1).tag = "Finish";
                        blue_block[i].transform.GetChild(2).tag = "Finish";
                    }
                }
                else if (menu_scr.number_of_players == 1)
                {
                    GameObject.Find("Player_1").GetComponent<CanvasGroup>().alpha = 1;
                    GameObject.Find("Player_2").GetComponent<CanvasGroup>().alpha = 0.1f;
                    for (int i = 0; i < blue_block.Length; i++)
                    {
                        blue_block[i].tag = "Finish";
                        blue_block[i].transform.GetChild(0).tag = "Finish";
                        blue_block[i].transform.GetChild(1).tag = "Finish";
                        blue_block[i].transform.GetChild(2).tag = "Finish";
                    }
                }

                else
                {
                    GameObject.Find("Player_1").GetComponent<CanvasGroup>().alpha = 1;
                }

                for (int i = 0; i < red_block.Length; i++)
                {
                    red_block[i].tag = "red";
                    red_block[i].transform.GetChild(0).tag = "Drag_Block";
                    red_block[i].transform.GetChild(1).tag = "Drag_Block";
                    red_block[i].transform.GetChild(2).tag = "frame";
                }
                GameObject.Find("player_1_turn").GetComponent<Animator>().Play("turn_p1");
                GameObject.Find("turn_p_1_txt").GetComponent<Text>().text = PlayerPrefs.GetString("p1");

                break;
            case 1:
                if (menu_scr.number_of_players == 2)
                {
                    GameObject.Find("Player_1").GetComponent<CanvasGroup>().alpha = 0.1f;
                    GameObject.Find("Player_2").GetComponent<CanvasGroup>().alpha = 1;
                    GameObject.Find("Player_3").GetComponent<CanvasGroup>().alpha = 0.1f;
                    for (int i = 0; i < red_block.Length; i++)
                    {
                        red_block[i].tag = "Finish";
                        red_block[i].transform.GetChild(0).tag = "Finish";
                        red_block[i].transform.GetChild(1).tag = "Finish";
                        red_block[i].transform.GetChild(2).tag = "Finish";
                    }

                    for (int i = 0; i < green_block.Length; i++)
                    {
                        green_block[i].tag = "Finish";
                        green_block[i].transform.GetChild(0).tag = "Finish";
                        green_block[i].transform.GetChild(1).tag = "Finish";
                        green_block[i].transform.GetChild(2).tag = "Finish";
                    }
                }
                else if (menu_scr.number_of_players == 1)
                {
                    GameObject.Find("Player_1").GetComponent<CanvasGroup>().alpha = 0.1f;
                    GameObject.Find("Player_2").GetComponent<CanvasGroup>().alpha = 1;

                    for (int i = 0; i < red_block.Length; i++)
                    {
                        red_block[i].tag = "Finish";
                        red_block[i].transform.GetChild(0).tag = "Finish";
                        red_block[i].transform.GetChild(1).tag = "Finish";
                        red_block[i].transform.GetChild(2).tag = "Finish";
                    }
                }
                for (int i = 0; i < blue_block.Length; i++)
                {
                    blue_block[i].tag = "blue";
                    blue_block[i].transform.GetChild(0).tag = "Drag_Block";
                    blue_block[i].transform.GetChild(1).tag = "Drag_Block";
                    blue_block[i].transform.GetChild(2).tag = "frame";
                }
                GameObject.Find("player_2_turn").GetComponent<Animator>().Play("turn_p2");
                GameObject.Find("turn_p_2_txt").GetComponent<Text>().text = PlayerPrefs.GetString("p2");
                break;
            case 2:
                GameObject.Find("Player_3").GetComponent<CanvasGroup>().alpha = 1;
                GameObject.Find("Player_2").GetComponent<CanvasGroup>().alpha = 0.1f;
                GameObject.Find("Player_1").GetComponent<CanvasGroup>().alpha = 0.1f;
                for (int i = 0; i < green_block.Length; i++)
                {
                    green_block[i].tag = "green";
                    green_block[i].transform.GetChild(0).tag = "Drag_Block";
                    green_block[i].transform.GetChild(1).tag = "Drag_Block";
                    green_block[i].transform.GetChild(2).tag = "frame";
                }

                for (int i = 0; i < blue_block.Length; i++)
                {
                    blue_block[i].tag = "Finish";
                    blue_block[i].transform.GetChild(0).tag = "Finish";
                    blue_block[i].transform.GetChild(1).tag = "Finish";
                    blue_block[i].transform.GetChild(2).tag = "Finish";
                }

                for (int i = 0; i < red_block.Length; i++)
                {
                    red_block[i].tag = "Finish";
                    red_block[i].transform.GetChild(0).tag = "Finish";
                    red_block[i].transform.GetChild(1).tag = "Finish";
                    red_block[i].transform.GetChild(2).tag = "Finish";
                }
                GameObject.Find("player_3_turn").GetComponent<Animator>().Play("turn_p3");
                GameObject.Find("turn_p_3_txt").GetComponent<Text>().text = PlayerPrefs.GetString("p3");
                break;

        }
        // In regular_game, every reserve block becomes selectable again whoever's turn it is.
        if (SceneManager.GetActiveScene().name == ("regular_game"))
        {
            for (int i = 0; i < Reserve_blocks_reg.Length; i++)
            {
                Reserve_blocks_reg[i].tag = "block";
                Reserve_blocks_reg[i].transform.GetChild(0).tag = "Drag_Block";
                Reserve_blocks_reg[i].transform.GetChild(1).tag = "Drag_Block";
                Reserve_blocks_reg[i].transform.GetChild(2).tag = "frame";
            }
        }
        // Runs after the colour retagging so the six dont_touch blocks stay locked even if they
        // sit in one of those arrays.
        for (int i = 0; i < dont_touch.Length; i++)
        {
            dont_touch[i].tag = "Finish";
            dont_touch[i].GetChild(0).tag = "Finish";
            dont_touch[i].GetChild(1).tag = "Finish";
            if (SceneManager.GetActiveScene().name != "casino_game")
            {
                dont_touch[i].GetChild(2).tag = "Finish";
            }
        }

        GameObject[] trg_wall = GameObject.FindGameObjectsWithTag("Trigger_wall");
        foreach (GameObject w in trg_wall)
        {
            w.GetComponent<Collider>().enabled = true;
        }

        xform.GetChild(0).GetComponent<Collider>().enabled = true;
        xform.GetChild(1).GetComponent<Collider>().enabled = true;

        // The turn banner closes 1.5 s after it opened.
        Invoke("off_p_turn", 1.5f);
    }

    /// <summary>
    /// Plays the closing animation of the banner for the current player number; other values do
    /// nothing.
    /// </summary>
    void off_p_turn()
    {
        if (menu_scr.Player_number == 0)
        {
            GameObject.Find("player_1_turn").GetComponent<Animator>().Play("turn_p1_b");
        }
        if (menu_scr.Player_number == 1)
        {
            GameObject.Find("player_2_turn").GetComponent<Animator>().Play("turn_p2_b");
        }
        if (menu_scr.Player_number == 2)
        {
            GameObject.Find("player_3_turn").GetComponent<Animator>().Play("turn_p3_b");
        }
    }


    /// <summary>
    /// Starts a roll and stops clicks on the machine panel until look_off turns them back on;
    /// random_num calls this again to roll once more.
    /// </summary>
    public void machine_on()
    {
        StartCoroutine(random_num());
        GameObject.Find("Casino_Machine").GetComponent<CanvasGroup>().blocksRaycasts = false;
        GameObject.Find("num_machine_1").GetComponent<CanvasGroup>().alpha = 1;
        GameObject.Find("num_machine_2").GetComponent<CanvasGroup>().alpha = 1;
        GameObject.Find("num_machine_1").GetComponent<Animator>().enabled = true;
        GameObject.Find("num_machine_2").GetComponent<Animator>().enabled = true;
    }

    /// <summary>
    /// Timeline in scaled seconds: reset animators, handle at 0.3, digits spin at 0.6 with
    /// animation_play on, sound at 1.1, then at 3.1 the shown digits freeze to the last values
    /// Update drew, about 2.4 s of real time at the 1.3 timeScale.
    /// </summary>
    IEnumerator random_num()
    {
        GameObject.Find("num_machine_1").GetComponent<Animator>().Rebind();
        GameObject.Find("num_machine_2").GetComponent<Animator>().Rebind();
        GameObject.Find("handle").GetComponent<Animator>().Rebind();
        yield return new WaitForSeconds(0.3f);
        GameObject.Find("handle").GetComponent<Animator>().Play("handle");
        yield return new WaitForSeconds(0.3f);
        GameObject.Find("num_machine_1").GetComponent<Animator>().Play("roling_number");
        GameObject.Find("num_machine_2").GetComponent<Animator>().Play("roling_number_1");
        animation_play = true;
        yield return new WaitForSeconds(0.5f);
        GameObject.Find("body").GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(2f);
        GameObject.Find("num_machine_fix_1").GetComponent<CanvasGroup>().alpha = 1;
        GameObject.Find("num_machine_fix_2").GetComponent<CanvasGroup>().alpha = 1;
        GameObject.Find("num_machine_fix_1").GetComponent<Text>().text = rnd_machine_1.ToString();
        GameObject.Find("num_machine_fix_2").GetComponent<Text>().text = rnd_machine_2.ToString();

        GameObject.Find("num_machine_1").GetComponent<CanvasGroup>().alpha = 0;
        GameObject.Find("num_machine_2").GetComponent<CanvasGroup>().alpha = 0;
        GameObject.Find("num_machine_1").GetComponent<Animator>().enabled = false;
        GameObject.Find("num_machine_2").GetComponent<Animator>().enabled = false;
        for (int i = 0; i < dont_touch.Length; i++)
        {
            // The accept branch is taken at the last entry only, once no entry has matched.
            if (dont_touch[i].name == desire_number | (rnd_machine_1 > 5) | desire_number_saver[0] == desire_number | desire_number_saver[1] == desire_number | desire_number_saver[2] == desire_number)
            {
                // Starts a fresh coroutine and ends this one; animation_play stays true, so the
                // digits keep spinning during the new roll.
                machine_on();
                print("Machine must be reset case found the duplicate number...");
                GameObject.Find("num_machine_fix_1").GetComponent<CanvasGroup>().alpha = 0;
                GameObject.Find("num_machine_fix_2").GetComponent<CanvasGroup>().alpha = 0;
                Allow_to_ping = false;
                break;
            }
            else if (i == dont_touch.Length - 1 && dont_touch[i].name != desire_number && rnd_machine_1 <= 5)
            {
                animation_play = false;
                Allow_to_ping = true;
                // After index 2 the index wraps to 0, so the fourth accepted number overwrites the
                // first, and only the last three block a repeat.
                desire_number_saver[save_casino_num] = desire_number;
                if (save_casino_num < 2)
                {
                    save_casino_num++;
                }
                else { save_casino_num = 0; }
                // Unlocks the block named by the number: its tag allows selection, layer 0 undoes
                // Awake's Ignore Raycast so clicks reach it, and trigger colliders let it slide
                // out.
                GameObject.Find(desire_number).tag = "block";
                GameObject.Find(desire_number).transform.GetChild(0).tag = "Drag_Block";
                GameObject.Find(desire_number).transform.GetChild(1).tag = "Drag_Block";
                GameObject.Find(desire_number).layer = 0;
                GameObject.Find(desire_number).transform.GetChild(0).gameObject.layer = 0;
                GameObject.Find(desire_number).transform.GetChild(1).gameObject.layer = 0;
                GameObject.Find(desire_number).transform.GetChild(1).GetComponent<Collider>().isTrigger = true;
                GameObject.Find(desire_number).transform.GetChild(0).GetComponent<Collider>().isTrigger = true;

                GameObject.Find("num_target").GetComponent<Text>().text = desire_number;
                // The panel hides 0.5 s after the target number is shown, and the circle animation
                // reverses 1.5 s later.
                yield return new WaitForSeconds(0.5f);
                GameObject.Find("Casino_Machine").GetComponent<CanvasGroup>().alpha = 0;
                GameObject.Find("Casino_Machine").GetComponent<CanvasGroup>().interactable = false;
                GameObject.Find("number_circle").GetComponent<Animator>().Play("num_circle");
                yield return new WaitForSeconds(1.5f);
                GameObject.Find("number_circle").GetComponent<Animator>().Play("num_circle_back");
                break;
            }


        }

    }

    /// <summary>
    /// Shows the current value before adding one, so the first tick shows 0. When sec reaches 60 it
    /// wraps: after 0 59 the next tick shows 1 0, with no zero padding. It then cancels every
    /// queued Timer call so that only one tick happens per second.
    /// </summary>
    void Timer()
    {
        GameObject.Find("sec").GetComponent<Text>().text = sec.ToString();
        GameObject.Find("min").GetComponent<Text>().text = minte.ToString();
        sec++;
        if (sec == 60)
        {
            sec = 0;
            minte++;
        }
        CancelInvoke("Timer");
    }
}
