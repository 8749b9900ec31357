/*
 * Drives the main menu through Play without entering a match. The tests check menu_script's mode
 * and count fields, which input fields and count buttons are interactable, what Start_game saves
 * to PlayerPrefs and which scene it loads, and how the sound toggle mutes sources in this scene
 * and the next. The player count is zero-based in both menu_script and the saved num_of_players,
 * so 0 means one player.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MenuTests
{
    [Fact]
    public void MainMenuOpensWithSavedSoundAndNames()
    {
        // With no commands, Play starts on the main menu.
        var play = new Play();
        Assert.True(Get<Image>("snd_on").enabled);
        Assert.False(Get<AudioSource>("btn").mute);
        // The prefs are written after start-up, so Main_menu reloads the menu to read them.
        PlayerPrefs.SetInt("sound", 1);
        PlayerPrefs.SetString("p1", "Ann");
        PlayerPrefs.SetString("p3", "Cy");
        play.Run("button Main_menu", "wait 0.1");
        Assert.False(Get<Image>("snd_on").enabled);
        Assert.True(Get<Image>("snd_off").enabled);
        Assert.True(Get<AudioSource>("btn").mute && Get<AudioSource>("btn_1").mute);
        // An unsaved p2 shows an empty string.
        Assert.Equal(new[] { "Ann", "", "Cy" }, new[] { Text("Place_1"), Text("Place_2"), Text("Place_3") });
        Assert.Equal(0, Menu.number_of_players);
        Assert.True(Get<InputField>("player1_in").interactable);
        Assert.False(Get<InputField>("player2_in").interactable || Get<InputField>("player3_in").interactable);
    }

    [Fact]
    public void PickingAModeSwapsTheCountTexts()
    {
        // Colour mode sets model 1 and raises the count index to 1, because it needs two players.
        new Play("button color_game");
        Assert.Equal(1, Menu.model);
        Assert.Equal(1, Menu.number_of_players);
        Assert.True(Get<Text>("number_of_players_2p").enabled);
        Assert.False(Get<Text>("number_of_players").enabled);
        Assert.True(Get<InputField>("player2_in").interactable && Get<CanvasGroup>("p-").interactable);
        // Switching to casino sets model 0 and restores the plain count text; regular mode is
        // model 2.
        new Play("button color_game", "button casino_game");
        Assert.Equal(0, Menu.model);
        Assert.True(Get<Text>("number_of_players").enabled);
        Assert.False(Get<Text>("number_of_players_2p").enabled);
        new Play("button regular_game");
        Assert.Equal(2, Menu.model);
    }

    [Fact]
    public void PlayerCountStaysBetweenOneAndThree()
    {
        // Three presses from index 0 stop at 2 (three players), after which p+ is locked.
        var play = new Play("button regular_game", "button Player_pluse", "button Player_pluse", "button Player_pluse");
        Assert.Equal(2, Menu.number_of_players);
        Assert.False(Get<CanvasGroup>("p+").interactable);
        Assert.True(Get<InputField>("player3_in").interactable);
        play.Run("button Player_mines");
        Assert.Equal(1, Menu.number_of_players);
        Assert.True(Get<CanvasGroup>("p+").interactable);
        Assert.False(Get<InputField>("player3_in").interactable);
        // Two further presses stop at index 0, locking player 2's field and p-.
        play.Run("button Player_mines", "button Player_mines");
        Assert.Equal(0, Menu.number_of_players);
        Assert.False(Get<InputField>("player2_in").interactable || Get<CanvasGroup>("p-").interactable);
    }

    [Fact]
    public void ColourModeKeepsAtLeastTwoPlayers()
    {
        // In colour mode, presses of minus cannot go below index 1.
        new Play("button color_game", "button Player_mines", "button Player_mines");
        Assert.Equal(1, Menu.number_of_players);
        Assert.True(Get<InputField>("player2_in").interactable);
    }

    [Fact]
    public void StartGameSavesNamesAndCountAndLoadsTheMode()
    {
        // A name with a space is kept whole. Typing into player 3's field while only two players
        // are set saves nothing for p3 and writes "not editable" to the output.
        var play = new Play("button regular_game", "button Player_pluse", "type player1_in Ann Lee", "type player2_in Bob",
            "type player3_in Cy", "button Start_game", "wait 0.1");
        Assert.Equal("regular_game", Scene);
        Assert.Equal(new[] { "Ann Lee", "Bob", "" }, new[] { PlayerPrefs.GetString("p1"), PlayerPrefs.GetString("p2"), PlayerPrefs.GetString("p3") });
        Assert.Equal(1, PlayerPrefs.GetInt("num_of_players"));
        Assert.Contains("not editable", play.Output.ToString());
        // Back in the menu, empty fields keep the saved names.
        play.Run("button Main_menu", "wait 0.1", "button regular_game", "button Player_pluse", "type player2_in Bo", "button Start_game", "wait 0.1");
        Assert.Equal(new[] { "Ann Lee", "Bo" }, new[] { PlayerPrefs.GetString("p1"), PlayerPrefs.GetString("p2") });
    }

    [Theory]
    [InlineData("casino_game", 1, "casino_game")]
    [InlineData("regular_game", 3, "regular_game")]
    [InlineData("color_game", 2, "color_game_2p")]
    [InlineData("color_game", 3, "color_game")]
    public void StartGameLoadsTheSceneForModeAndCount(string mode, int players, string scene)
    {
        // Two colour players load color_game_2p, and the saved count is players - 1.
        Match(mode, players, false);
        Assert.Equal(scene, Scene);
        Assert.Equal(players - 1, PlayerPrefs.GetInt("num_of_players"));
    }

    [Fact]
    public void SoundSettingIsSavedAndReachesTheNextScene()
    {
        // The toggle in the menu mutes both button sources at once.
        var play = new Play("button sound_on_off");
        Assert.True(Get<Image>("snd_off").enabled && !Get<Image>("snd_on").enabled);
        Assert.True(Get<AudioSource>("btn").mute && Get<AudioSource>("btn_1").mute);
        play.Run("button casino_game", "button Start_game", "wait 0.1");
        // The saved sound value 1 reaches the casino scene, where every listed source starts
        // muted.
        Assert.Equal(1, Menu.sound);
        Assert.True(Get<Image>("snd_off").enabled);
        foreach (var source in new[] { "block_out", "block_drp_sfx", "block_knock", "btn", "block_select_sfx", "Casino_Machine", "body" })
            Assert.True(Get<AudioSource>(source).mute, source);
        // Toggling back saves 0 and unmutes.
        play.Run("button sound_on_off");
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        Assert.True(Get<Image>("snd_on").enabled && !Get<Image>("snd_off").enabled);
        Assert.False(Get<AudioSource>("block_knock").mute);
    }

    [Fact]
    public void EscapeQuitsFromTheMenuAndExitGameQuits()
    {
        // Escape on the menu quits, and exit_game quits from inside a match.
        Assert.True(new Play("key Escape").Game.Quit);
        Assert.True(Match("regular_game", 1).Run("button exit_game").Game.Quit);
    }
}
