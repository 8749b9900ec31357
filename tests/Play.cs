using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is global: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A game started as the program starts it, driven by the example's commands.</summary>
public class Play
{
    public readonly StringWriter Output = new StringWriter();
    public readonly Game Game;

    public Play(params string[] lines)
    {
        System.Console.SetOut(Output);
        Game = new Game(Output);
        Random.InitState(7);
        Run(lines);
    }

    public Play Run(params string[] lines)
    {
        foreach (var line in lines) Game.Run(line);
        return this;
    }

    /// <summary>From main_menu: the mode's button, the player count, Start_game, then into the game scene.</summary>
    public static Play Match(string mode, int players, bool closeTutorial = true, params string[] names)
    {
        var play = new Play("button " + mode);
        for (int i = mode == "color_game" ? 2 : 1; i < players; i++) play.Run("button Player_pluse");
        for (int i = 0; i < names.Length; i++) play.Run($"type player{i + 1}_in {names[i]}");
        play.Run("button Start_game", "wait 0.1");
        return closeTutorial ? play.Run("button close_tutorial") : play;
    }

    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    public static float Alpha(string name) => Get<CanvasGroup>(name).alpha;
    public static string Text(string name) => Get<Text>(name).text;
    public static string Scene => SceneManager.GetActiveScene().name;
    public static CameraTumble Tumble => Get<CameraTumble>("Main Camera");
    public static menu_script Menu => Get<menu_script>("menu");
}
