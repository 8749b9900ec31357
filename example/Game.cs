/*
 * Drives the game from text commands: the constructor clears the engine's global state, registers
 * the scene builders and asks for main_menu. Run then parses one line, acts on the current scene
 * the way a player would or prints what it finds, and advances the engine by one or more frames. A
 * failing command is reported on the output with its line, and the frames still run. Quit follows
 * Application.quitting and ends both Run's frame loop and Program's reading loop.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host: loads main_menu, then takes the player's input one command a line and runs one frame after each
/// (wait: its frames).
/// </summary>
public class Game
{
    readonly TextWriter output;
    public bool Quit { get; private set; }

    public Game(TextWriter output)
    {
        this.output = output;
        Engine.Reset();
        Scenes.Register();
        // Engine.Reset has just dropped any earlier quitting handlers, so this Game's handler is
        // the only one.
        Application.quitting += () => Quit = true;
        SceneManager.LoadScene("main_menu");
        // A scene waiting in Engine.pendingScene is built only at the end of a frame, and its
        // scripts start in the next one, hence two frames before any command.
        Engine.Frame();
        Engine.Frame();
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static GameObject Named(string name) => GameObject.Find(name) ?? throw new ArgumentException($"no active object named {name}");

    public void Run(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with # are skipped without running a frame.
        if (line.Length == 0 || line.StartsWith("#")) return;
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        try
        {
            switch (words[0])
            {
                case "button": Button(words[1]); break;
                case "type":
                    var field = Named(words[1]);
                    if (!field.GetComponent<InputField>().interactable) throw new ArgumentException($"{words[1]} is not editable");
                    // Writes the Text that MainMenu puts as the field's first child; the rest of
                    // the words are rejoined with single spaces.
                    field.transform.GetChild(0).GetComponent<Text>().text = string.Join(" ", words.Skip(2));
                    break;
                case "key": Input.PressKey(Enum.Parse<KeyCode>(words[1])); break;
                case "press":
                    // Two numbers give screen coordinates; one name gives that object's position
                    // projected through the main camera.
                    Input.mousePosition = words.Length > 2
                        ? new Vector3(Number(words[1]), Number(words[2]))
                        : (Camera.main ?? throw new ArgumentException("no camera in this scene")).WorldToScreenPoint(Named(words[1]).transform.position);
                    Input.SetMouseButton(true);
                    break;
                case "move": Input.mousePosition += new Vector3(Number(words[1]), Number(words[2])); break;
                case "release": Input.SetMouseButton(false); break;
                case "enter": Named(words[1]).SendMessage("OnTriggerEnter", Named(words[2]).GetComponent<Collider>()); break;
                case "hit": Named(words[1]).SendMessage("OnCollisionEnter", new Collision(new Vector3(0, Number(words[2]), 0))); break;
                // Seconds become whole frames: wait 0.5 gives 0.5 / (1/60) = 30 frames, and wait 0
                // or a negative time runs none.
                case "wait": frames = (int)Math.Round(Number(words[1]) / Engine.step); break;
                case "show": Show(string.Join(" ", words.Skip(1))); break;
                case "find": output.WriteLine(string.Join(" ", GameObject.FindGameObjectsWithTag(words[1]).Select(o => o.name))); break;
                default: throw new ArgumentException($"unknown command {words[0]}");
            }
        }
        catch (Exception e)
        {
            // A missing word or an unparsable number gets one generic message; other exceptions,
            // such as Enum.Parse rejecting a key name, print their own.
            output.WriteLine($"{line}: {(e is IndexOutOfRangeException or FormatException ? "missing or wrong value" : e.Message)}");
        }
        for (int i = 0; i < frames && !Quit; i++) Engine.Frame();
    }

    /// <summary>A UI button wired to the public method of that name of this scene's scripts.</summary>
    static void Button(string method)
    {
        // Takes the first script, in object order, on an active object whose type has a public
        // parameterless instance method of that name; the script's own enabled flag is not
        // checked.
        var script = Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>())
            .FirstOrDefault(s => s.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes) != null);
        if (script == null) throw new ArgumentException($"no button {method} in {SceneManager.GetActiveScene().name}");
        Engine.Call(script, method);
    }

    void Show(string name)
    {
        // Searches all objects, inactive ones included, unlike Named.
        var o = Engine.Objects.FirstOrDefault(x => x.name == name) ?? throw new ArgumentException($"no object named {name}");
        output.WriteLine($"{o.name}: tag {o.tag}, layer {o.layer}, active {o.activeInHierarchy}, position {o.transform.position}, rotation {o.transform.rotation}");
        foreach (var c in o.GetComponents<Component>())
        {
            // The first matching case wins; components that match no case print nothing.
            string state = c switch
            {
                Text t => $"\"{t.text}\" enabled {t.enabled}",
                CanvasGroup g => $"alpha {g.alpha}, interactable {g.interactable}, blocksRaycasts {g.blocksRaycasts}",
                Image i => $"enabled {i.enabled}",
                InputField f => $"interactable {f.interactable}",
                AudioSource a => $"mute {a.mute}, played {a.played ?? "nothing"} {a.plays} times, last volume {a.playedVolume}",
                Animator a => $"enabled {a.enabled}, state {a.state ?? "none"}",
                Renderer r => $"enabled {r.enabled}, material {r.material?.name} {r.material?.color}",
                Rigidbody r => $"kinematic {r.isKinematic}, velocity {r.velocity}",
                BoxCollider b => $"enabled {b.enabled}, trigger {b.isTrigger}",
                Behaviour b => $"enabled {b.enabled}",
                _ => null
            };
            if (state != null) output.WriteLine($"  {c.GetType().Name}: {state}");
        }
    }
}
