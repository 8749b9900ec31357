/*
 * Plays the three game modes end to end through Play. Each test enters a scene with Match from the
 * main menu, which makes a new Game and seeds Random with 7. It then feeds command lines such as
 * press, move, release, wait, button, enter, hit and key. Afterwards it asserts on canvas-group
 * alphas, texts, transforms, colliders, audio play counts and the fields of CameraTumble and
 * menu_script. Some tests write those fields or Random's seed directly to force a case that input
 * alone would not reach.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using Xunit;
using static Play;

public class GameTests
{
    /// <summary>
    /// GameObject.Find matches only objects active in the hierarchy, so a hidden or missing name
    /// gives null, and .transform then throws.
    /// </summary>
    static Transform T(string name) => GameObject.Find(name).transform;
    /// <summary>
    /// A block counts as pickable when both of its first two children carry the Drag_Block tag; a
    /// block with fewer than two children makes GetChild throw.
    /// </summary>
    static bool Pickable(GameObject block) => block.transform.GetChild(0).tag == "Drag_Block" && block.transform.GetChild(1).tag == "Drag_Block";

    [Fact]
    public void GameSceneStartsAndTutorialCloses()
    {
        // The tutorial stays open here so its delayed appearance can be observed.
        var play = Match("regular_game", 3, false);
        Assert.Equal(new[] { 1, 0.3f, 0.3f, 1, 1 }, new[] { "Player_1", "Player_2", "Player_3", "p2_place", "p3_place" }.Select(Alpha));
        Assert.Equal(0, Alpha("page"));
        Assert.True(Get<PanCamera>("Main Camera").enabled);
        // After 0.95 seconds the tutorial page is shown and camera panning is switched off until
        // it closes.
        play.Run("wait 0.95");
        Assert.Equal(1, Alpha("page"));
        Assert.False(Get<PanCamera>("Main Camera").enabled);
        play.Run("button close_tutorial");
        Assert.Equal(0, Alpha("block_tut"));
        Assert.Null(GameObject.Find("tuto_block"));
        Assert.True(Alpha("Pause") == 1 && Alpha("Timer") == 1 && Get<PanCamera>("Main Camera").enabled);
        Assert.True(Tumble.Start_game_value);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void EmptyNamesShowColourNamesByCount(int players)
    {
        var names = new[] { "Player_red", "Player_blue", "Player_green" };
        Match("casino_game", players, false);
        // With players = 2, p1 and p2 expect Player_red and Player_blue, and p3 expects an empty
        // string.
        for (int i = 0; i < 3; i++)
            Assert.Equal(i < players ? names[i] : "", Text($"p{i + 1}_name"));
        // This is a second, fresh match: a typed name replaces the colour default for that slot.
        Match("casino_game", players, false, "Ann");
        Assert.Equal("Ann", Text("p1_name"));
    }

    [Fact]
    public void ClockCountsAndRollsIntoMinutes()
    {
        // After 2.7 seconds of waiting the clock shows 2, so whole seconds are displayed.
        var play = Match("regular_game", 1).Run("wait 2.7");
        Assert.Equal(("2", "0"), (Text("sec"), Text("min")));
        string sec = "";
        // This steps in half-second waits, at most 120 of them (60 s), while the minute text is
        // still 0, and keeps the last seconds text seen before the roll-over.
        for (int i = 0; i < 120 && Text("min") == "0"; i++, play.Run("wait 0.5")) sec = Text("sec");
        Assert.Equal(("59", "0", "1"), (sec, Text("sec"), Text("min")));
    }

    [Fact]
    public void DragSidewaysOrbitsAndUpDownPans()
    {
        // Pressing at 400,590 and dragging 100 px sideways is expected to orbit the camera pivot,
        // not to move a block.
        var play = Match("regular_game", 1).Run("press 400 590", "move 100 0");
        Assert.DoesNotContain("Exception", play.Output.ToString());
        // A yaw of θ gives a quaternion y of sin(θ/2), so sin(15°) means 100 px produced 30° of
        // orbit.
        Assert.Equal(MathF.Sin(15 * MathF.PI / 180), T("camParent").rotation.y, 3);
        Assert.Equal(5.4f, T("Main Camera").position.y, 3);
        play.Run("move 0 100");
        // A vertical drag pans the camera height by pixels times mouseSensitivity.
        Assert.Equal(5.4f + 100 * Get<PanCamera>("Main Camera").mouseSensitivity, T("Main Camera").position.y, 3);
        // Huge drags check the clamps: the height stops at 42 going up and at -18 going down.
        play.Run("move 0 100000");
        Assert.Equal(42, T("Main Camera").position.y);
        play.Run("move 0 -200000");
        Assert.Equal(-18, T("Main Camera").position.y, 3);
    }

    [Fact]
    public void NoOrbitBeforeTutorialCloses()
    {
        Match("regular_game", 1, false).Run("press 400 590", "move 100 0");
        Assert.Equal(0, T("camParent").rotation.y);
    }

    [Fact]
    public void FingerZeroOrbitsLikeTheMouse()
    {
        Match("regular_game", 1);
        // Finger 0 begins at x 100 and moves to 200, and finger 1 then moves to 400; the same 30°
        // as the mouse shows that only finger 0's 100 px counted. Engine.Frame runs one frame per
        // touch set.
        foreach (var (finger, phase, x) in new[] { (0, TouchPhase.Began, 100), (0, TouchPhase.Moved, 200), (1, TouchPhase.Moved, 400) })
        {
            Input.touches = new[] { new Touch { fingerId = finger, phase = phase, position = new Vector2(x, 100) } };
            Engine.Frame();
        }
        Assert.Equal(MathF.Sin(15 * MathF.PI / 180), T("camParent").rotation.y, 3);
    }

    [Fact]
    public void KnockOpensTheFrameAndAnotherPressClosesIt()
    {
        // Pressing and releasing block 21 counts as a knock.
        var play = Match("regular_game", 1).Run("press 21", "release");
        Assert.Equal("frame", Get<Animator>("21_visual").state);
        Assert.True(Get<Renderer>("21_visual").enabled);
        Assert.False(Get<Collider>("21_frame").enabled);
        Assert.Equal(1, Get<AudioSource>("block_knock").plays);
        // Pressing any other block closes the open frame again.
        play.Run("press 25_d1");
        Assert.Equal("frame_back", Get<Animator>("21_visual").state);
        Assert.False(Get<Renderer>("21_visual").enabled);
        Assert.True(Get<Collider>("21_frame").enabled);
    }

    [Fact]
    public void TapPushesABlockAndDragDoesNot()
    {
        var start = T("25").position;
        // A 2 px drag followed by a release is treated as a drag, not a tap: no select sound and
        // no movement.
        var play = Match("regular_game", 1).Run("press 25_d1", "move 0 -2", "release", "wait 0.5");
        Assert.Equal(0, Get<AudioSource>("block_select_sfx").plays);
        Assert.Equal(start, T("25").position);
        Assert.False(Tumble.if_came_not_moving);
        // A clean tap pushes the block between 0.5 and 1.5 units, and it stays put during the next
        // half second.
        play.Run("press 25_d1", "release", "wait 0.5");
        Assert.Equal(1, Get<AudioSource>("block_select_sfx").plays);
        var pushed = T("25").position;
        Assert.InRange((pushed - start).magnitude, 0.5f, 1.5f);
        play.Run("wait 0.5");
        Assert.Equal(pushed, T("25").position);
    }

    [Fact]
    public void DragMovesTheBlockOnTheCameraPlane()
    {
        // Grabbing a block plays block_out and turns both drag colliders into triggers so they
        // pass through neighbours.
        var play = Match("regular_game", 1).Run("press 25_d1");
        Assert.Equal(1, Get<AudioSource>("block_out").plays);
        Assert.True(Get<Collider>("25_d0").isTrigger && Get<Collider>("25_d1").isTrigger);
        play.Run("move 100 0");
        // A drag of 100 px to the right moves the piece along x while z stays on the camera plane
        // at -1.45, and the camera does not orbit.
        Assert.InRange(T("25_d1").position.x, 5, 10);
        Assert.Equal(-1.45f, T("25_d1").position.z, 3);
        Assert.Equal(0, T("camParent").rotation.y);
        // The velocity is set by hand so the release can be seen to zero it.
        Get<Rigidbody>("25_d1").velocity = Vector3.up;
        play.Run("release");
        Assert.Equal(Vector3.zero, Get<Rigidbody>("25_d1").velocity);
        Assert.Null(Get<touch_pers>("touch").gObj);
    }

    [Fact]
    public void PlacingAndDroppingABlockPassesTheTurn()
    {
        // Block 25 entering the stacker trigger counts as a placement by player 1: the counter
        // becomes 1 and the turn index moves to 1.
        var play = Match("regular_game", 2).Run("press 25_d1", "release", "enter BlockStacker 25");
        Assert.Equal(2, GameObject.Find("24_d0").layer);
        Assert.True(Tumble.Putting_block_down);
        Assert.Equal((1, 1), (Tumble.p1_trasn, Menu.Player_number));
        // After 0.6 s the block sits on slot_0, the waypoint advances by one, and the camera
        // rises.
        play.Run("wait 0.6");
        Assert.Equal(T("slot_0").position, T("25").position);
        Assert.Equal(1, Tumble.targetwaypoint);
        Assert.InRange(T("Main Camera").position.y, 6, 14.6f);
        play.Run("press 400 590", "release", "press 25");
        Assert.DoesNotContain("Exception", play.Output.ToString());
        Assert.True(Get<Rigidbody>("24").isKinematic && !Get<Rigidbody>("25").isKinematic);
        // Pressing the placed block leaves it physical while the block below stays kinematic,
        // under normal gravity.
        Assert.Equal(-9.88f, Physics.gravity.y);
        Assert.Equal("grey", Get<Renderer>("25").material.name);
        // The warning is forced on so that the end of the turn can be seen to reset it.
        Get<CanvasGroup>("warn").alpha = 1;
        play.Run("wait 1.1");
        // After 1.1 s the turn ends: gravity eases to -2, the block below is released, player 2's
        // panel lights, and the placed block is tagged Finish.
        Assert.Equal((0, -2f), (Alpha("warn"), Physics.gravity.y));
        Assert.False(Get<Rigidbody>("24").isKinematic);
        Assert.Equal((0.1f, 1f), (Alpha("Player_1"), Alpha("Player_2")));
        Assert.Equal("turn_p2", Get<Animator>("player_2_turn").state);
        Assert.Equal((0, "Finish"), (GameObject.Find("24_d0").layer, T("25").tag));
        play.Run("wait 1.2");
        // After a further 1.2 s the turn animation has moved on, the colliders are solid again,
        // and the camera has come back down.
        Assert.Equal("turn_p2_b", Get<Animator>("player_2_turn").state);
        Assert.False(Get<Collider>("25_d0").isTrigger);
        Assert.InRange(T("Main Camera").position.y, 5.4f, 6);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void TurnsWrapAndTheLastPlacerLosesAtTheLastSlot(int players)
    {
        // With placements = players + 2, starting the waypoint at 54 - placements makes the last
        // placement land on waypoint 54; for three players that means 5 placements from 49.
        var play = Match("regular_game", players, true, "Ann", "Bob", "Cy");
        int placements = players + 2;
        Tumble.targetwaypoint = 54 - placements;
        for (int i = 0; i < placements; i++)
        {
            play.Run($"enter BlockStacker {24 + i}");
            // The turn index wraps modulo the count; for two players it reads 1, 0, 1, 0.
            Assert.Equal((i + 1) % players, Menu.Player_number);
            play.Run("wait 0.6");
        }
        play.Run("wait 0.3");
        // Each player's total is the number of placement indices i with i % players == p; two
        // players with four placements give {2, 2, 0}.
        var totals = Enumerable.Range(0, 3).Select(p => Enumerable.Range(0, placements).Count(i => i % players == p)).ToArray();
        Assert.Equal(totals, new[] { Tumble.p1_trasn, Tumble.p2_trasn, Tumble.p3_trasn });
        Assert.Equal(1, Alpha("Lose_menu"));
        // The loser is whoever placed last, index (placements - 1) % players; for two players that
        // is 3 % 2 = 1, Bob.
        Assert.Equal(new[] { "Ann", "Bob", "Cy" }[(placements - 1) % players], Text("loser_player"));
        Assert.Equal(totals[1].ToString(), Text("p2_end_num"));
    }

    [Fact]
    public void ColourSetUpShufflesThenOnlyRedIsPickable()
    {
        // Three colour players keep the color_game scene, with a loading overlay for the first
        // second.
        var play = Match("color_game", 3);
        Assert.Equal("color_game", Scene);
        Assert.Equal(1, Alpha("loading"));
        play.Run("wait 1");
        Assert.Equal(0, Alpha("loading"));
        play.Run("wait 1");
        var blocks = Tumble.Reserve_blocks_color;
        Assert.Equal(54, blocks.Length);
        Assert.All(blocks, b => Assert.Contains(b.GetComponent<Renderer>().material.name, new[] { "red", "blue", "green" }));
        // Blocks outside dont_touch are pickable exactly when they are red, the first player's
        // colour.
        Assert.All(blocks.Where(b => !Tumble.dont_touch.Contains(b.transform)), b => Assert.Equal(b.GetComponent<Renderer>().material.name == "red", Pickable(b)));
        Assert.Contains(blocks, b => b.GetComponent<Renderer>().material.name == "green");
        Assert.Equal("turn_p1", Get<Animator>("player_1_turn").state);
    }

    [Fact]
    public void TwoColourSetUpEndsEven()
    {
        // Two colour players load color_game_2p, with only red and blue blocks, split within one
        // of even.
        Match("color_game", 2).Run("wait 2");
        Assert.Equal("color_game_2p", Scene);
        var colours = Tumble.Reserve_blocks_color.Select(b => b.GetComponent<Renderer>().material.name).ToList();
        Assert.All(colours, c => Assert.Contains(c, new[] { "red", "blue" }));
        Assert.InRange(colours.Count(c => c == "red") - colours.Count(c => c == "blue"), -1, 1);
        Assert.All(GameObject.FindGameObjectsWithTag("red"), b => Assert.True(Pickable(b)));
    }

    [Fact]
    public void CasinoSpinPicksOneBlockAndComesBackAfterItsDrop()
    {
        var play = Match("casino_game", 1);
        // The reseed after Match makes the spin result depend on seed 1, which draws block 38.
        Random.InitState(1);
        play.Run("button machine_on");
        // While spinning, the machine stops catching raycasts.
        Assert.False(Get<CanvasGroup>("Casino_Machine").blocksRaycasts);
        play.Run("wait 1");
        Assert.Equal(("handle", "roling_number"), (Get<Animator>("handle").state, Get<Animator>("num_machine_1").state));
        Assert.True(Tumble.animation_play);
        play.Run("wait 1.45");
        Assert.Equal("38", Text("num_target"));
        Assert.Equal((1, "38"), (Alpha("num_machine_fix_1"), Text("num_machine_fix_1") + Text("num_machine_fix_2")));
        // The drawn block and its two drag parts move to layer 0 as triggers, and no other
        // block-tagged object is on layer 0.
        Assert.Equal(new[] { 0, 0, 0 }, new[] { "38", "38_d0", "38_d1" }.Select(n => GameObject.Find(n).layer));
        Assert.True(Get<Collider>("38_d0").isTrigger && Get<Collider>("38_d1").isTrigger);
        Assert.Equal(1, GameObject.FindGameObjectsWithTag("block").Count(b => b.layer == 0));
        play.Run("wait 0.5");
        Assert.Equal(0, Alpha("Casino_Machine"));
        Assert.Equal("num_circle", Get<Animator>("number_circle").state);
        Assert.NotEqual(new Color(0.8f, 0.6f, 0.4f), Get<Renderer>("38").material.color);
        // Placing block 38, then pressing it and waiting out the turn, brings the machine back and
        // makes it usable again.
        play.Run("enter BlockStacker 38", "wait 0.6", "press 38", "wait 1.1");
        Assert.Equal(1, Alpha("Casino_Machine"));
        Assert.True(Get<CanvasGroup>("Casino_Machine").interactable);
    }

    [Theory]
    [InlineData(56, "49", false)]
    [InlineData(1, "38", true)]
    public void CasinoRefusesTopBlocksAndTheLastThreeTargets(int seed, string number, bool lastTarget)
    {
        var play = Match("casino_game", 1);
        // Storing 38 as a saved earlier target makes seed 1's draw refused; seed 56 draws 49,
        // which is refused as a top block.
        if (lastTarget) Tumble.desire_number_saver[2] = number;
        Random.InitState(seed);
        play.Run("button machine_on", "wait 2.45");
        Assert.Equal(number, Text("num_machine_fix_1") + Text("num_machine_fix_2"));
        Assert.True(Tumble.animation_play);
        // A refused number leaves its block on layer 2.
        Assert.Equal(2, GameObject.Find(number).layer);
        // After five more seconds the spin has ended on another number, which is not in
        // dont_touch.
        play.Run("wait 5");
        Assert.False(Tumble.animation_play);
        Assert.NotEqual(number, Text("num_target"));
        Assert.DoesNotContain(Text("num_target"), Tumble.dont_touch.Select(t => t.name));
    }

    [Fact]
    public void FallenBlocksShowTheLoseMenuOnce()
    {
        // Six blocks reach the show_losers trigger, with names 00 to 05 from the two-digit format.
        var play = Match("regular_game", 2, true, "Ann", "Bob");
        for (int i = 0; i < 6; i++) play.Run($"enter show_losers {i:00}");
        play.Run("wait 0.3");
        Assert.Equal((1, 0, 0, 0), (Alpha("Lose_menu"), Alpha("Pause"), Alpha("Timer"), Alpha("Player_1")));
        Assert.Equal((2f, -9.88f), (Time.timeScale, Physics.gravity.y));
        Assert.Equal(("Ann", "Bob", "0"), (Text("p1_end"), Text("p2_end"), Text("p1_end_num")));
        // After the loss, time runs at double speed, gravity is normal, and the end screen lists
        // the names with a count of 0.
        Assert.Equal(2, GameObject.Find("30").layer);
        // With timeScale reset and three more falls, a timeScale still at 1 shows the lose
        // sequence did not run again.
        Time.timeScale = 1;
        for (int i = 6; i < 9; i++) play.Run($"enter show_losers {i:00}");
        play.Run("wait 0.5");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void FallingWarningShowsAndItsCountResets()
    {
        var play = Match("regular_game", 1);
        // Five falling blocks leave the warning hidden, and the sixth shows it.
        for (int i = 0; i < 5; i++) play.Run($"enter play_lose_sfx {i:00}");
        Assert.Equal(0, Alpha("warn"));
        play.Run("enter play_lose_sfx 05");
        Assert.Equal(1, Alpha("warn"));
        // The count holds 6 at 3 s and is back to 0 by 3.2 s.
        play.Run("wait 3");
        Assert.Equal(6, Tumble.block_count_warn);
        play.Run("wait 0.2");
        Assert.Equal(0, Tumble.block_count_warn);
    }

    [Fact]
    public void KnockSoundsOnlyWhileABlockIsPlaced()
    {
        // Before any placement, a hit makes no sound.
        var play = Match("regular_game", 1).Run("hit 10 5");
        Assert.Equal(0, Get<AudioSource>("10").plays);
        // After a placement, a hit of 5 gives crashsoft at volume 1 with a pitch from 0.75 to 1.5,
        // and a hit of 10 gives crashhard at volume 2.
        play.Run("enter BlockStacker 25", "hit 10 5", "hit 11 10");
        var soft = Get<AudioSource>("10");
        Assert.Equal(("crashsoft", 1f), (soft.played, soft.playedVolume));
        Assert.InRange(soft.pitch, 0.75f, 1.5f);
        Assert.Equal(("crashhard", 2f), (Get<AudioSource>("11").played, Get<AudioSource>("11").playedVolume));
    }

    [Fact]
    public void PauseStopsTapsAndCloseRestoresTheHud()
    {
        // Pausing raises the menu's raycast flag and hides the HUD, so the tap below must not
        // select a block.
        var play = Match("regular_game", 3).Run("button pause");
        Assert.True(Menu.raycast);
        Assert.All(new[] { "Player_1", "Player_2", "Player_3", "Pause", "Timer" }, n => Assert.Equal(0, Alpha(n)));
        play.Run("press 25_d1", "release");
        Assert.Equal(0, Get<AudioSource>("block_select_sfx").plays);
        play.Run("button close");
        Assert.Equal(new[] { 1, 0.3f, 0.3f, 1, 1 }, new[] { "Player_1", "Player_2", "Player_3", "Pause", "Timer" }.Select(Alpha));
    }

    [Theory]
    [InlineData(2, 1, new[] { 0.3f, 1, 0 })]
    [InlineData(3, 2, new[] { 0.3f, 0.3f, 1 })]
    [InlineData(1, 0, new[] { 1f, 0, 0 })]
    public void CloseShowsThePanelsForTurnAndCount(int players, int turn, float[] alphas)
    {
        var play = Match("casino_game", players).Run("button pause");
        // The turn is set directly while paused; on close, the current player shows 1, the other
        // present players 0.3 and absent slots 0.
        Menu.Player_number = turn;
        play.Run("button close");
        Assert.Equal(alphas, new[] { "Player_1", "Player_2", "Player_3" }.Select(Alpha));
        Assert.True(Get<CanvasGroup>("Casino_Machine").blocksRaycasts);
    }

    [Fact]
    public void EscapeMainMenuAndTryAgain()
    {
        // Escape during a match opens the exit menu and lets it take clicks.
        var play = Match("regular_game", 1).Run("key Escape");
        Assert.Equal(1, Alpha("exit_menu"));
        Assert.True(Get<CanvasGroup>("exit_menu").blocksRaycasts);
        for (int i = 0; i < 6; i++) play.Run($"enter show_losers {i:00}");
        // try_again reloads regular_game with timeScale 1.3 and the lose menu hidden; Main_menu
        // returns to main_menu.
        play.Run("wait 0.3", "button try_again");
        Assert.Equal(("regular_game", 1.3f, 0f), (Scene, Time.timeScale, Alpha("Lose_menu")));
        play.Run("button Main_menu");
        Assert.Equal("main_menu", Scene);
    }
}
