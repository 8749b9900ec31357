/*
 * Holds state shared by the main menu and the game scenes: sound setting, game mode, player count,
 * whose turn it is and the three player names. Sound, names and count are stored in PlayerPrefs,
 * so they carry from the menu into the scene it loads. Start reads those prefs and sets up
 * whichever scene is active. The menu buttons change model and number_of_players, and Start_game
 * saves them before loading the mode's scene. In game scenes, pause and close hide and restore the
 * HUD, while BlockStacker advances Player_number after each placement.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class menu_script : MonoBehaviour
{
    /// <summary>
    /// 0 means sound on and 1 means off, as toggled by sound_on_off.
    /// </summary>
    public int sound;
    /// <summary>
    /// Game mode chosen on the menu: 0 casino, 1 colour, 2 regular. Start_game's switch maps it to
    /// a scene.
    /// </summary>
    public int model = 0;
    /// <summary>
    /// Index of the last player, not a count: 0 means one player, 2 means three. Player_pluse caps
    /// it at 2, and BlockStacker wraps Player_number after it.
    /// </summary>
    public int number_of_players = 0;
    /// <summary>
    /// Zero-based index of the player whose turn it is; close and BlockStacker read it.
    /// </summary>
    public int Player_number = 0;
    
    public string p1;
    public string p2;
    public string p3;
    /// <summary>
    /// Set by pause and cleared by close.
    /// </summary>
    public bool raycast;
   
    // Use this for initialization
    void Start()
    {
        // The saved setting is read as it is; 0 (sound on) when nothing was saved.
        sound = PlayerPrefs.GetInt("sound");
        // PlayerPrefs returns an empty string for a name that was never saved.
        p1 = PlayerPrefs.GetString("p1");
        p2 = PlayerPrefs.GetString("p2");
        p3 = PlayerPrefs.GetString("p3");
        number_of_players = PlayerPrefs.GetInt("num_of_players");
        // Both branches set the same sources and differ only in the mute value. The main menu has
        // just btn and btn_1, game scenes have the five block and button sources, and casino_game
        // adds two more.
        if (sound == 0)
        {
            GameObject.Find("snd_on").GetComponent<Image>().enabled = true;
            GameObject.Find("snd_off").GetComponent<Image>().enabled = false;
            if (SceneManager.GetActiveScene().name != "main_menu"){
                GameObject.Find("block_out").GetComponent<AudioSource>().mute = false;
                GameObject.Find("block_drp_sfx").GetComponent<AudioSource>().mute = false;
                GameObject.Find("block_knock").GetComponent<AudioSource>().mute = false;
                GameObject.Find("btn").GetComponent<AudioSource>().mute = false;
                GameObject.Find("block_select_sfx").GetComponent<AudioSource>().mute = false;
            }
            else {
                GameObject.Find("btn").GetComponent<AudioSource>().mute = false;
                GameObject.Find("btn_1").GetComponent<AudioSource>().mute = false;
            }
            if (SceneManager.GetActiveScene().name == "casino_game")
            {
                GameObject.Find("Casino_Machine").GetComponent<AudioSource>().mute = false;
                GameObject.Find("body").GetComponent<AudioSource>().mute = false;
            }
             

        } 
        else
        {
            GameObject.Find("snd_on").GetComponent<Image>().enabled = false;
            GameObject.Find("snd_off").GetComponent<Image>().enabled = true;
            if (SceneManager.GetActiveScene().name != "main_menu")
            {   
                GameObject.Find("block_out").GetComponent<AudioSource>().mute = true;
                GameObject.Find("block_drp_sfx").GetComponent<AudioSource>().mute = true;
                GameObject.Find("block_knock").GetComponent<AudioSource>().mute = true;
                GameObject.Find("btn").GetComponent<AudioSource>().mute = true;
                GameObject.Find("block_select_sfx").GetComponent<AudioSource>().mute = true;
            }
            else
            {
                GameObject.Find("btn").GetComponent<AudioSource>().mute = true;
                GameObject.Find("btn_1").GetComponent<AudioSource>().mute = true;
            }
            if (SceneManager.GetActiveScene().name == "casino_game")
            {
                GameObject.Find("Casino_Machine").GetComponent<AudioSource>().mute = true;
                GameObject.Find("body").GetComponent<AudioSource>().mute = true;
            }
           
        }
        // Entering the main menu resets the saved count to 0, so each setup starts with one player
        // and only the first name field open.
        if (SceneManager.GetActiveScene().name == "main_menu") {
            GameObject.Find("Place_1").GetComponent<Text>().text = PlayerPrefs.GetString("p1");
            GameObject.Find("Place_2").GetComponent<Text>().text = PlayerPrefs.GetString("p2");
            GameObject.Find("Place_3").GetComponent<Text>().text = PlayerPrefs.GetString("p3");
            number_of_players = 0;
            PlayerPrefs.SetInt("num_of_players", number_of_players);
            GameObject.Find("player1_in").GetComponent<InputField>().interactable = true;
            GameObject.Find("player2_in").GetComponent<InputField>().interactable = false;
            GameObject.Find("player3_in").GetComponent<InputField>().interactable = false;
        }
        else
        {
            GameObject.Find("p1_name").GetComponent<Text>().text = PlayerPrefs.GetString("p1");
            GameObject.Find("p2_name").GetComponent<Text>().text = PlayerPrefs.GetString("p2");
            GameObject.Find("p3_name").GetComponent<Text>().text = PlayerPrefs.GetString("p3");
            // In game scenes the page panel appears 1.3 seconds after load; play_tut only raises
            // its alpha.
            Invoke("play_tut", 1.3f);
            
        }
    }
    void play_tut()
    {
        GameObject.Find("page").GetComponent<CanvasGroup>().alpha = 1;
    }
    // Update is called once per frame
    void Update()
    {
        // Escape quits only from the main menu. Elsewhere it shows exit_menu, setting alpha and
        // blocksRaycasts but not interactable.
        if (Input.GetKeyDown(KeyCode.Escape))  //will quit the game
        {
            if (SceneManager.GetActiveScene().name != "main_menu") {
                GameObject.Find("exit_menu").GetComponent<CanvasGroup>().alpha = 1f;
                GameObject.Find("exit_menu").GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            
            if (SceneManager.GetActiveScene().name == "main_menu")
            {
                Application.Quit();
            }
        }
        // The icons are re-synced from sound every frame, so they follow sound_on_off without that
        // method touching the images.
        if (sound == 0)
        {
            GameObject.Find("snd_off").GetComponent<Image>().enabled = false;
            GameObject.Find("snd_on").GetComponent<Image>().enabled = true;
        }
        else
        {
            GameObject.Find("snd_off").GetComponent<Image>().enabled = true;
            GameObject.Find("snd_on").GetComponent<Image>().enabled = false;
        }
    }
    
    /// <summary>
    /// casino_game and regular_game differ only in model. Both show the number_of_players label,
    /// while color_game shows the 2p one.
    /// </summary>
    public void casino_game()
    {
        model = 0;
        GameObject.Find("number_of_players").GetComponent<Text>().enabled = true;
        GameObject.Find("number_of_players_2p").GetComponent<Text>().enabled = false;
    }
    public void color_game()
    {
        model = 1;
        GameObject.Find("number_of_players_2p").GetComponent<Text>().enabled = true;
        GameObject.Find("number_of_players").GetComponent<Text>().enabled = false;
        GameObject.Find("player1_in").GetComponent<InputField>().interactable = true;
        GameObject.Find("player2_in").GetComponent<InputField>().interactable = true;
        GameObject.Find("p-").GetComponent<CanvasGroup>().interactable = true;
        // Colour mode keeps at least indices 0 and 1, so a count of 0 is raised to 1. Player_mines
        // then holds it there.
        if (number_of_players == 0)
        {
            number_of_players = 1;
        }
    }
    public void regular_game()
    {
        model = 2;
        GameObject.Find("number_of_players").GetComponent<Text>().enabled = true;
        GameObject.Find("number_of_players_2p").GetComponent<Text>().enabled = false;
    }
    public void Start_game()
    {
        // The count is saved before loading, so the new scene's Start reads it. A name field left
        // empty keeps the name saved earlier.
        PlayerPrefs.SetInt("num_of_players", number_of_players);
        if (!string.IsNullOrEmpty(GameObject.Find("p1_txt").GetComponent<Text>().text)){
            p1 = GameObject.Find("p1_txt").GetComponent<Text>().text;
            PlayerPrefs.SetString("p1", p1);
        }
        if (!string.IsNullOrEmpty(GameObject.Find("p2_txt").GetComponent<Text>().text))
        {
            p2 = GameObject.Find("p2_txt").GetComponent<Text>().text;
            PlayerPrefs.SetString("p2", p2);
        }
        if (!string.IsNullOrEmpty(GameObject.Find("p3_txt").GetComponent<Text>().text))
        {
            p3 = GameObject.Find("p3_txt").GetComponent<Text>().text;
            PlayerPrefs.SetString("p3", p3);
        }

        
        switch (model)
        {
            case 0:
                SceneManager.LoadScene("casino_game");
                break;
            // In colour mode a count of 2 (three players) loads color_game, and any other count
            // loads color_game_2p. A model outside 0 to 2 loads nothing.
            case 1:
                if (number_of_players == 2)
                {
                    SceneManager.LoadScene("color_game");
                }
                else
                {
                    SceneManager.LoadScene("color_game_2p");
                }
                    
                break;
            case 2:
                SceneManager.LoadScene("regular_game");
                break;
            default:
                break;
        }
        
    }
    public void pause()
    {
        raycast = true;
        // Panels are hidden by alpha alone. In casino_game the machine also stops blocking
        // raycasts until close restores it.
        GameObject.Find("Player_1").GetComponent<CanvasGroup>().alpha = 0;
        GameObject.Find("Player_2").GetComponent<CanvasGroup>().alpha = 0;
        GameObject.Find("Player_3").GetComponent<CanvasGroup>().alpha = 0;
        GameObject.Find("Pause").GetComponent<CanvasGroup>().alpha = 0;
        GameObject.Find("Timer").GetComponent<CanvasGroup>().alpha = 0;
        if (SceneManager.GetActiveScene().name == "casino_game")
        {
            GameObject.Find("Casino_Machine").GetComponent<CanvasGroup>().blocksRaycasts = false;
        }   
    }
    public void close() { 
        raycast = false;
        // The current player's panel gets alpha 1 and the others 0.3. With count 1, Player_3 is
        // set to 0; with count 0, only Player_1 is raised and the others keep the 0 that pause
        // gave them. Example: count 1 with Player_number 1 gives 0.3, 1, 0.
        if (number_of_players == 2)
        {
            if (Player_number == 0)
            {
                GameObject.Find("Player_1").GetComponent<CanvasGroup>().alpha = 1;
                GameObject.Find("Player_2").GetComponent<CanvasGroup>().alpha = 0.3f;
                GameObject.Find("Player_3").GetComponent<CanvasGroup>().alpha = 0.3f;
            }
            if (Player_number == 1)
            {
                GameObject.Find("Player_1").GetComponent<CanvasGroup>().alpha = 0.3f;
                GameObject.Find("Player_2").GetComponent<CanvasGroup>().alpha = 1;
                GameObject.Find("Player_3").GetComponent<CanvasGroup>().alpha = 0.3f;

            }
            if (Player_number == 2)
            {
                GameObject.Find("Player_1").GetComponent<CanvasGroup>().alpha = 0.3f;
                GameObject.Find("Player_2").GetComponent<CanvasGroup>().alpha = 0.3f;
                GameObject.Find("Player_3").GetComponent<CanvasGroup>().alpha = 1;
            }
        }

        if (number_of_players == 1)
        {
            if (Player_number == 0)
            {
                GameObject.Find("Player_1").GetComponent<CanvasGroup>().alpha = 1;
                GameObject.Find("Player_2").GetComponent<CanvasGroup>().alpha = 0.3f;
                GameObject.Find("Player_3").GetComponent<CanvasGroup>().alpha = 0f;
            }
            if (Player_number == 1)
            {
                GameObject.Find("Player_1").GetComponent<CanvasGroup>().alpha = 0.3f;
                GameObject.Find("Player_2").GetComponent<CanvasGroup>().alpha = 1;
                GameObject.Find("Player_3").GetComponent<CanvasGroup>().alpha = 0f;

            }

        }

            if (number_of_players == 0)
        {
            GameObject.Find("Player_1").GetComponent<CanvasGroup>().alpha = 1;
        }



        GameObject.Find("Pause").GetComponent<CanvasGroup>().alpha = 1;
        GameObject.Find("Timer").GetComponent<CanvasGroup>().alpha = 1;
        if (SceneManager.GetActiveScene().name == "casino_game")
        {
            GameObject.Find("Casino_Machine").GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
    }
    public void Main_menu()
    {
        SceneManager.LoadScene("main_menu");
    }
    public void exit_game()
    {
        Application.Quit();
    }
    public void try_again()
    {
        // timeScale is global and survives the load, so the 1.3 set after this call also holds in
        // the reloaded scene, replacing the 2.0 set by Show_menu.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        Time.timeScale = 1.3f;
        
    }
    /// <summary>
    /// Adds a player up to index 2 and opens the next name field. At 2 the p+ button is made
    /// non-interactable, and p- is made interactable on every call.
    /// </summary>
    public void Player_pluse()
    {
        if (number_of_players < 2)
        {
            number_of_players = number_of_players + 1;
        }
        GameObject.Find("p-").GetComponent<CanvasGroup>().interactable = true;
        if (number_of_players == 1)
        {
            GameObject.Find("player2_in").GetComponent<InputField>().interactable = true;
        }
        if (number_of_players == 2)
        {
            GameObject.Find("p+").GetComponent<CanvasGroup>().interactable = false;
            GameObject.Find("player3_in").GetComponent<InputField>().interactable = true;
        }

    }
    /// <summary>
    /// The count floors at 0, or at 1 in colour mode. Example: model 1 with count 1 stays at 1, so
    /// only player3_in is closed and p- stays interactable.
    /// </summary>
    public void Player_mines()
    {
        if ((model != 1) && (number_of_players > 0))
        {
            number_of_players = number_of_players - 1;
        }
        if ((model == 1) && (number_of_players > 1))
        {
            number_of_players = number_of_players - 1;
        }
        GameObject.Find("p+").GetComponent<CanvasGroup>().interactable = true;
        if (number_of_players == 1)
        {
            GameObject.Find("player3_in").GetComponent<InputField>().interactable = false;
        }
        if (number_of_players == 0)
        {
            GameObject.Find("player2_in").GetComponent<InputField>().interactable = false;
            GameObject.Find("p-").GetComponent<CanvasGroup>().interactable = false;
        }
    }
    /// <summary>
    /// Flips sound between 0 and 1 and mutes or unmutes this scene's sources, the casino ones too.
    /// </summary>
    public void sound_on_off()
    {
        // The new value is written to PlayerPrefs at once, so the next scene's Start applies it.
        if (sound == 0)
        {
            sound = 1;
            PlayerPrefs.SetInt("sound", sound);
            if (SceneManager.GetActiveScene().name != "main_menu"){
                GameObject.Find("block_out").GetComponent<AudioSource>().mute = true;
                GameObject.Find("block_drp_sfx").GetComponent<AudioSource>().mute = true;
                GameObject.Find("block_knock").GetComponent<AudioSource>().mute = true;
                GameObject.Find("btn").GetComponent<AudioSource>().mute = true;
                GameObject.Find("block_select_sfx").GetComponent<AudioSource>().mute = true;
            }
            else
            {
                GameObject.Find("btn").GetComponent<AudioSource>().mute = true;
                GameObject.Find("btn_1").GetComponent<AudioSource>().mute = true;
            }
            if (SceneManager.GetActiveScene().name == "casino_game")
            {
                GameObject.Find("Casino_Machine").GetComponent<AudioSource>().mute = true;
                GameObject.Find("body").GetComponent<AudioSource>().mute = true;
            }
        }
        else
        {
            sound = 0;
            PlayerPrefs.SetInt("sound", sound);
            if (SceneManager.GetActiveScene().name != "main_menu") {
                GameObject.Find("block_out").GetComponent<AudioSource>().mute = false;
                GameObject.Find("block_drp_sfx").GetComponent<AudioSource>().mute = false;
                GameObject.Find("block_knock").GetComponent<AudioSource>().mute = false;
                GameObject.Find("btn").GetComponent<AudioSource>().mute = false;
                GameObject.Find("block_select_sfx").GetComponent<AudioSource>().mute = false;
            }
            else
            {
                GameObject.Find("btn").GetComponent<AudioSource>().mute = false;
                GameObject.Find("btn_1").GetComponent<AudioSource>().mute = false;
            }
            if (SceneManager.GetActiveScene().name == "casino_game")
            {
                GameObject.Find("Casino_Machine").GetComponent<AudioSource>().mute = false;
                GameObject.Find("body").GetComponent<AudioSource>().mute = false;
            }
        }
    }
}
