/*
 * Takes over a block when it touches this object's trigger: camera_tumble.xform is pointed at the
 * block, the block is moved to the origin, made kinematic and has its colliders switched off, then
 * Update and FixedUpdate steer it toward object_destination while let_down is true. After 0.6
 * seconds make_it_f snaps it onto the next block_place waypoint and advances the waypoint index.
 * After the last waypoint, Show_menu shows the lose screen. Turn order and per-player counters
 * live in menu_scr and camera_tumble, which Start and OnTriggerEnter dereference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BlockStacker : MonoBehaviour
{

    public GameObject[] blocks_free;
    public CameraTumble camera_tumble;
    public menu_script menu_scr;
    /// <summary>
    /// True from pickup until make_it_f runs; it gates both the movement in Update and the steering
    /// in FixedUpdate.
    /// </summary>
    public bool let_down = false;
    
    //headings
    protected Vector3 currentHeading;
    protected Vector3 targetHeading;
    /// <summary>
    /// Lerp rate used in FixedUpdate, where Time.deltaTime is the fixed step: with the default 10
    /// and a 0.02 s step, each physics tick moves currentHeading 20% of the way to targetHeading.
    /// </summary>
    public float bounce = 10;
    public Transform object_destination;
    public float Speed;
    private int placed;

    // Use this for initialization
    void Start()
    {

        // Until a block is picked up, xform is this object, so the first heading is its forward
        // axis.
        camera_tumble.xform = transform;
        currentHeading = camera_tumble.xform.forward;
    }

    // Update is called once per frame
    void Update()
    {
        if (let_down == true)
        {
            // currentHeading is not normalized and is steered toward the full offset to the
            // destination, so the block slows as it nears object_destination. The rotation is
            // forced every frame, so the carried block keeps one orientation.
            camera_tumble.xform.position += currentHeading * Time.deltaTime * Speed ;
            camera_tumble.xform.rotation = Quaternion.Euler(90f, 0, 90f);
        }
        
    }
    void FixedUpdate()
    {
        if (let_down == true)
        {
            targetHeading = object_destination.position - camera_tumble.xform.position;
            currentHeading = Vector3.Lerp(currentHeading, targetHeading, bounce * Time.deltaTime);
        }

        
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "block" | other.tag == "green" | other.tag == "red" | other.tag == "blue" )
        {

            // From here xform is the touched block, not this object, and everything below acts on
            // it.
            camera_tumble.y_axises_parent = Camera.main.transform.position.y;
            camera_tumble.xform = other.transform;
            camera_tumble.xform.position = new Vector3(0, 0, 0);

            // Only objects still tagged "block" are listed. Their first two children, plus the
            // third outside casino_game, go to layer 2 (Ignore Raycast).
            blocks_free = GameObject.FindGameObjectsWithTag("block");
            for (int i = 0; i < blocks_free.Length; ++i)
            {
                blocks_free[i].transform.GetChild(0).gameObject.layer = 2;
                blocks_free[i].transform.GetChild(1).gameObject.layer = 2;
                if (SceneManager.GetActiveScene().name != "casino_game")
                {
                    blocks_free[i].transform.GetChild(2).gameObject.layer = 2;
                }

            }
            // In the colour scenes the current player's group has its first three children
            // retagged "Finish": index 2 uses green_block, 1 blue_block and 0 red_block.
            if (SceneManager.GetActiveScene().name == "color_game" | SceneManager.GetActiveScene().name == "color_game_2p" )
            {
                if (menu_scr.Player_number == 2)
                {
                    for (int c = 0; c < camera_tumble.green_block.Length; ++c)
                    {
                        camera_tumble.green_block[c].transform.GetChild(0).tag = "Finish";
                        camera_tumble.green_block[c].transform.GetChild(1).tag = "Finish";
                        camera_tumble.green_block[c].transform.GetChild(2).tag = "Finish";
                    }
                }
                if (menu_scr.Player_number == 1)
                {
                    for (int d = 0; d < camera_tumble.blue_block.Length; ++d)
                    {
                        camera_tumble.blue_block[d].transform.GetChild(0).tag = "Finish";
                        camera_tumble.blue_block[d].transform.GetChild(1).tag = "Finish";
                        camera_tumble.blue_block[d].transform.GetChild(2).tag = "Finish";
                    }
                }
                if (menu_scr.Player_number == 0)
                {
                    for (int d = 0; d < camera_tumble.red_block.Length; ++d)
                    {
                        camera_tumble.red_block[d].transform.GetChild(0).tag = "Finish";
                        camera_tumble.red_block[d].transform.GetChild(1).tag = "Finish";
                        camera_tumble.red_block[d].transform.GetChild(2).tag = "Finish";
                    }
                }
            }

            // other and xform are the same object here. Its colliders are turned off and its
            // Rigidbody made kinematic, so Update can move it without physics interfering. Outside
            // casino_game, child 3's Animator and Renderer are also switched off.
            other.GetComponent<Collider>().enabled = false;
            camera_tumble.xform.GetChild(0).GetComponent<Collider>().enabled = false;
            camera_tumble.xform.GetChild(1).GetComponent<Collider>().enabled = false;
            if (SceneManager.GetActiveScene().name != "casino_game")
            {
                camera_tumble.xform.GetChild(2).GetComponent<Collider>().enabled = false;
            }
            camera_tumble.xform.GetComponent<Rigidbody>().isKinematic = true;
            if (SceneManager.GetActiveScene().name != "casino_game")
            {
                camera_tumble.xform.GetChild(3).GetComponent<Animator>().enabled = false;
                camera_tumble.xform.GetChild(3).GetComponent<Renderer>().enabled = false;
            }

            let_down = true;
            camera_tumble.Putting_block_down = true;
            // The player who just placed the block gets one added to their counter and becomes
            // loser_player, so whoever places the last block is named on the lose screen.
            if(menu_scr.Player_number == 0)
            {
                camera_tumble.p1_trasn = camera_tumble.p1_trasn + 1;
            }
            if (menu_scr.Player_number == 1)
            {
                camera_tumble.p2_trasn = camera_tumble.p2_trasn + 1;
            }
            if (menu_scr.Player_number == 2)
            {
                camera_tumble.p3_trasn = camera_tumble.p3_trasn + 1;
            }
            camera_tumble.loser_player = menu_scr.Player_number;
            // number_of_players is the last player index, so turns wrap after it. With 2 the order
            // is 0, 1, 2, 0; with 0 it stays 0.
            if (menu_scr.Player_number < menu_scr.number_of_players)
            {
                menu_scr.Player_number = menu_scr.Player_number + 1;
            }
            else
            {
                menu_scr.Player_number = 0;
            }
            
            foreach (GameObject wall in GameObject.FindGameObjectsWithTag("Trigger_wall"))
            {
                wall.GetComponent<Collider>().enabled = false;
            }



            // The glide lasts 0.6 seconds of scaled time.
            Invoke("make_it_f", .6f);


        }

    }
    void make_it_f()
    {
        let_down = false;
        camera_tumble.xform.position = camera_tumble.block_place[camera_tumble.targetwaypoint].position;
        camera_tumble.xform.rotation = camera_tumble.block_place[camera_tumble.targetwaypoint].rotation;
        // dont_touch works as a ring of six slots. tmp_d_touch cycles 0 to 5, so the seventh block
        // overwrites slot 0.
        camera_tumble.dont_touch[camera_tumble.tmp_d_touch] = camera_tumble.xform;
        if (camera_tumble.tmp_d_touch < 5)
        {
            camera_tumble.tmp_d_touch = camera_tumble.tmp_d_touch + 1;
        }
        else
        {
            camera_tumble.tmp_d_touch = 0;
        }

        // Only the block's own collider comes back; its child colliders stay off.
        camera_tumble.xform.GetComponent<Collider>().enabled = true;
        
        // Waypoints 0 to 53 are filled in turn. The block placed on 53 leaves the index there and
        // starts Show_menu.
        if (camera_tumble.targetwaypoint < 53)
        {
            camera_tumble.targetwaypoint = camera_tumble.targetwaypoint + 1;
        }
        else
        {
            StartCoroutine(Show_menu());
        }


    }
    public IEnumerator Show_menu()
    {
        // Gravity and time scale are global and outlast this scene. At timeScale 2, the 0.5 s wait
        // (scaled time) takes about 0.25 s of real time.
        Physics.gravity = new Vector3(0f, -9.88f, 0f);
        Time.timeScale = 2.0f;
        yield return new WaitForSeconds(0.5f);
        if (SceneManager.GetActiveScene().name == "casino_game")
        {
            GameObject.Find("Casino_Machine").GetComponent<CanvasGroup>().alpha = 0;
            GameObject.Find("Casino_Machine").GetComponent<CanvasGroup>().interactable = false;
            GameObject.Find("Casino_Machine").GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        // Panels are hidden by alpha and also made non-interactable and non-blocking, so hidden
        // buttons take no clicks. Lose_menu gets the reverse.
        GameObject.Find("Pause").GetComponent<CanvasGroup>().alpha = 0;
        GameObject.Find("Pause").GetComponent<CanvasGroup>().interactable = false;
        GameObject.Find("Pause").GetComponent<CanvasGroup>().blocksRaycasts = false;
        GameObject.Find("Timer").GetComponent<CanvasGroup>().alpha = 0;
        GameObject.Find("Timer").GetComponent<CanvasGroup>().interactable = false;
        GameObject.Find("Timer").GetComponent<CanvasGroup>().blocksRaycasts = false;

        GameObject.Find("Lose_menu").GetComponent<CanvasGroup>().alpha = 1;
        GameObject.Find("Lose_menu").GetComponent<CanvasGroup>().interactable = true;
        GameObject.Find("Lose_menu").GetComponent<CanvasGroup>().blocksRaycasts = true;
        
        
        GameObject.Find("Player_1").GetComponent<CanvasGroup>().alpha = 0;
        GameObject.Find("Player_2").GetComponent<CanvasGroup>().alpha = 0;
        GameObject.Find("Player_3").GetComponent<CanvasGroup>().alpha = 0;
        GameObject.Find("Pause").GetComponent<CanvasGroup>().alpha = 0;
        GameObject.Find("Timer").GetComponent<CanvasGroup>().alpha = 0;
        GameObject[] block_list;
        block_list = GameObject.FindGameObjectsWithTag("block");
        foreach (var block in block_list)
        {
            block.layer = 2;
        }
        
        GameObject.Find("p1_end").GetComponent<Text>().text = menu_scr.p1;
        GameObject.Find("p2_end").GetComponent<Text>().text = menu_scr.p2;
        GameObject.Find("p3_end").GetComponent<Text>().text = menu_scr.p3;
        GameObject.Find("p1_end_num").GetComponent<Text>().text = camera_tumble.p1_trasn.ToString();
        GameObject.Find("p2_end_num").GetComponent<Text>().text = camera_tumble.p2_trasn.ToString();
        GameObject.Find("p3_end_num").GetComponent<Text>().text = camera_tumble.p3_trasn.ToString();
        // Index 2 writes p3 only when number_of_players is 2. Otherwise the loser_player label
        // keeps its scene text.
        if (camera_tumble.loser_player == 0)
        {
            GameObject.Find("loser_player").GetComponent<Text>().text = menu_scr.p1;
        }
        if (camera_tumble.loser_player == 1)
        {
            GameObject.Find("loser_player").GetComponent<Text>().text = menu_scr.p2;
        }
        if ((menu_scr.number_of_players == 2) && (camera_tumble.loser_player == 2))
        {
            GameObject.Find("loser_player").GetComponent<Text>().text = menu_scr.p3;
        }
    }
}
