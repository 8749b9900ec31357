/*
 * Builds each scene's objects in code: Register gives the engine one builder for main_menu and one
 * for each entry of Games. Each builder creates named objects with the components that the scripts
 * and Game's commands look up. Game lays out a tower of 54 blocks in 18 crossing layers of three
 * and a matching set of 54 empty slots above it. It also places a camera level with the tower's
 * middle and trigger zones wired to the shared menu, touch and camera scripts. The casino scene
 * adds a slot machine and leaves out each block's frame and visual parts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes, built in code in their plainest working form: the objects and components the scripts look up,
/// joined as a scene's author joins them in the editor.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Every name here gets the same Game builder; only casino_game and the names starting with
    /// color change what it builds.
    /// </summary>
    public static readonly string[] Games = { "regular_game", "color_game", "color_game_2p", "casino_game" };
    const float BlockHeight = 0.6f;

    public static void Register()
    {
        Engine.AddScene("main_menu", MainMenu);
        foreach (var name in Games)
            Engine.AddScene(name, () => Game(name));
    }

    static GameObject Obj(string name, Vector3 position = default, string tag = "Untagged", int layer = 0)
    {
        var o = new GameObject(name) { tag = tag, layer = layer };
        o.transform.position = position;
        return o;
    }

    static T Add<T>(string name) where T : Component, new() => Obj(name).AddComponent<T>();

    static GameObject Panel(string name, float alpha)
    {
        var group = Add<CanvasGroup>(name);
        group.alpha = alpha;
        // A visible panel (alpha 1) takes clicks and blocks raycasts; a hidden one (alpha 0) does
        // neither.
        group.interactable = group.blocksRaycasts = alpha > 0;
        return group.gameObject;
    }

    static void MainMenu()
    {
        Add<menu_script>("menu");
        for (int i = 1; i <= 3; i++)
        {
            Add<Text>("Place_" + i);
            var field = Add<InputField>($"player{i}_in");
            // This Text becomes child 0 of its field, which is where Game's type command writes.
            Add<Text>($"p{i}_txt").transform.parent = field.transform;
        }
        Add<Text>("number_of_players");
        Add<Text>("number_of_players_2p").enabled = false;
        Add<CanvasGroup>("p+");
        Add<CanvasGroup>("p-").interactable = false;
        foreach (var name in new[] { "snd_on", "snd_off" }) Add<Image>(name);
        foreach (var name in new[] { "btn", "btn_1" }) Add<AudioSource>(name);
    }

    static void Game(string scene)
    {
        bool casino = scene == "casino_game";
        // Color scenes tag their blocks Respawn and the others tag them block, which changes what
        // Game's find command reports for each tag.
        string blockTag = scene.StartsWith("color") ? "Respawn" : "block";

        foreach (var name in new[] { "snd_on", "snd_off" }) Add<Image>(name);
        foreach (var name in new[] { "block_out", "block_drp_sfx", "block_knock", "btn", "block_select_sfx" }) Add<AudioSource>(name);
        foreach (var name in new[] { "p1_name", "p2_name", "p3_name", "p1_end", "p2_end", "p3_end", "p1_end_num", "p2_end_num",
                     "p3_end_num", "loser_player", "turn_p_1_txt", "turn_p_2_txt", "turn_p_3_txt", "sec", "min" })
            Add<Text>(name);
        foreach (var name in new[] { "Player_1", "Player_2", "Player_3", "block_tut" }) Panel(name, 1);
        foreach (var name in new[] { "p2_place", "p3_place", "page", "exit_menu", "Pause", "Timer", "Lose_menu", "loading", "warn" }) Panel(name, 0);
        foreach (var name in new[] { "tuto_block", "player_1_turn", "player_2_turn", "player_3_turn", "loading_txt" }) Add<Animator>(name);
        if (casino)
        {
            Panel("Casino_Machine", 1).AddComponent<AudioSource>();
            Add<AudioSource>("body");
            for (int i = 1; i <= 2; i++)
            {
                var digit = Panel("num_machine_" + i, 0);
                digit.AddComponent<Text>();
                digit.AddComponent<Animator>();
                Panel("num_machine_fix_" + i, 0).AddComponent<Text>();
            }
            Add<Animator>("handle");
            Add<Text>("num_target");
            Add<Animator>("number_circle");
        }

        var menu = Add<menu_script>("menu");
        var touch = Add<touch_pers>("touch");
        // 18 * 0.6 / 2 = 5.4 is half the height of the 18-layer tower, so the camera and the pivot
        // sit level with its middle, with the camera 40 units back along z.
        var cam = Obj("Main Camera", new Vector3(0, 18 * BlockHeight / 2, -40), "MainCamera");
        cam.AddComponent<Camera>();
        cam.AddComponent<PanCamera>().mouseSensitivity = 0.05f;
        var tumble = cam.AddComponent<CameraTumble>();
        tumble.tch_pres = touch;
        tumble.menu_scr = menu;
        tumble.pivotPoint = Obj("pivot", new Vector3(0, 18 * BlockHeight / 2, 0)).transform;
        tumble.colors = new[] { Paint("red", 1, 0, 0), Paint("blue", 0, 0, 1), Paint("green", 0, 1, 0) };
        tumble.deaf = Paint("grey", 0.5f, 0.5f, 0.5f);
        tumble.StartColor = new Color32(255, 255, 255, 255);
        tumble.EndColor = new Color32(255, 200, 0, 255);

        var crashhard = new AudioClip { name = "crashhard" };
        var crashsoft = new AudioClip { name = "crashsoft" };
        var blocks = new List<Transform>();
        // Blocks are named 00 to 53 in stacking order; each gets its own wood material from Paint,
        // so tinting one leaves the others unchanged.
        for (int n = 0; n < 54; n++)
        {
            var block = Obj(n.ToString("00"), Slot(n), blockTag);
            block.transform.rotation = Turn(n);
            block.AddComponent<BoxCollider>().size = new Vector3(1, BlockHeight, 3);
            block.AddComponent<Rigidbody>();
            block.AddComponent<Renderer>().material = Paint("wood", 0.8f, 0.6f, 0.4f);
            block.AddComponent<AudioSource>();
            var sfx = block.AddComponent<block_sfx>();
            sfx.camera_tumble = tumble;
            sfx.crashhard = crashhard;
            sfx.crashsoft = crashsoft;
            // The two Drag_Block ends sit at ±1.45 along the block's 3-unit length, just inside
            // its ends, and each has a rigidbody of its own.
            Part(block, "_d0", "Drag_Block", new Vector3(0, 0, 1.45f), new Vector3(1.1f, 0.66f, 0.2f)).AddComponent<Rigidbody>();
            Part(block, "_d1", "Drag_Block", new Vector3(0, 0, -1.45f), new Vector3(1.1f, 0.66f, 0.2f)).AddComponent<Rigidbody>();
            if (!casino)
            {
                Part(block, "_frame", "frame", Vector3.zero, new Vector3(1.1f, 0.66f, 1.6f));
                // A zero size makes Part skip the collider, so no ray can hit the visual part.
                var visual = Part(block, "_visual", "Untagged", Vector3.zero, Vector3.zero);
                visual.AddComponent<Animator>();
                visual.AddComponent<Renderer>().enabled = false;
            }
            blocks.Add(block.transform);
        }
        // Blocks 48 to 53 are the top two layers, 16 and 17.
        tumble.dont_touch = blocks.GetRange(48, 6).ToArray();
        tumble.block_place = new Transform[54];
        for (int n = 0; n < 54; n++)
        {
            // Slot(54 + n) puts slot n 18 layers above block n; 54 / 3 is even, so Turn(n) matches
            // that layer's direction. Example: slot_0 is at (-1, 11.1, 0) with no turn.
            tumble.block_place[n] = Obj("slot_" + n, Slot(54 + n)).transform;
            tumble.block_place[n].rotation = Turn(n);
        }

        var stacker = Zone("BlockStacker", new Vector3(8, 5, 0), new Vector3(3, 3, 3)).AddComponent<BlockStacker>();
        stacker.camera_tumble = tumble;
        stacker.menu_scr = menu;
        stacker.object_destination = Obj("destination", new Vector3(0, 25, 0)).transform;
        stacker.Speed = 20;
        // show_losers spans y -2.5 to -1.5 and play_lose_sfx spans y -1.5 to -0.5, both 30 wide,
        // below the bottom layer, which starts at y 0.
        var losers = Zone("show_losers", new Vector3(0, -2, 0), new Vector3(30, 1, 30)).AddComponent<show_losers>();
        losers.camera_tumble = tumble;
        losers.menu_scr = menu;
        Zone("play_lose_sfx", new Vector3(0, -1, 0), new Vector3(30, 1, 30)).AddComponent<play_lose_sfx>().camera_tumble = tumble;
    }

    /// <summary>Slot n of a stack of layers of three, each layer crossing the one below.</summary>
    static Vector3 Slot(int n)
    {
        // Example n = 4: layer 4 / 3 = 1, across = 4 % 3 - 1 = 0, y = 1.5 * 0.6 = 0.9; layer 1 is
        // odd, so the block is at (0, 0.9, 0), offset along z instead of x.
        float y = (n / 3 + 0.5f) * BlockHeight, across = n % 3 - 1;
        return n / 3 % 2 == 0 ? new Vector3(across, y, 0) : new Vector3(0, y, across);
    }

    /// <summary>
    /// Even layers keep 0°, and odd layers turn 90° about y, matching the axis along which Slot
    /// offsets them.
    /// </summary>
    static Quaternion Turn(int n) => Quaternion.Euler(0, n / 3 % 2 == 0 ? 0 : 90, 0);

    static Material Paint(string name, float r, float g, float b) => new Material { name = name, color = new Color(r, g, b) };

    static GameObject Part(GameObject block, string suffix, string tag, Vector3 local, Vector3 size)
    {
        var part = Obj(block.name + suffix, default, tag);
        part.transform.parent = block.transform;
        part.transform.localPosition = local;
        part.transform.localRotation = Quaternion.identity;
        if (size.x > 0) part.AddComponent<BoxCollider>().size = size;
        return part;
    }

    /// <summary>A trigger zone, on layer 2 so that clicks pass through it.</summary>
    static GameObject Zone(string name, Vector3 position, Vector3 size)
    {
        var zone = Obj(name, position, "Untagged", 2);
        var box = zone.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = true;
        return zone;
    }
}
