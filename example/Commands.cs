/*
 * Plays the host's part from typed commands: frames, keys and the mouse, clicks and typing, and
 * the messages of the other players' machines. `show` prints what a player would see.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lines are split into words, blank lines and lines whose first word starts with # are skipped,
/// and the first word picks the case. Arguments are read by index without a count check, so a
/// missing one throws, as does an unknown command; Program prints the message and reads on.
/// </summary>
public static class Commands
{
    public static void Run(string line)
    {
        List<string> words = Split(line);
        if (words.Count == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        string[] args = words.Skip(1).ToArray();
        switch (words[0])
        {
            case "wait":
                // Engine.Run rounds seconds times 60 to a whole number of frames, so "wait 0.5"
                // runs 30 frames.
                Engine.Run(Number(args[0]));
                break;
            case "press":
                // The key stays down through exactly one frame and is released after it, so only
                // that frame's Update sees it held.
                Input.SetKey(Key(args[0]), true);
                Engine.Frame();
                Input.SetKey(Key(args[0]), false);
                break;
            case "hold":
            case "release":
                // No frame runs here, and the key keeps its state until the matching release.
                Input.SetKey(Key(args[0]), words[0] == "hold");
                break;
            case "mouse":
                Input.mousePosition = new Vector3(Number(args[0]), Number(args[1]), 0);
                // One frame runs so behaviours read the new position in their Update.
                Engine.Frame();
                break;
            case "look":
                Input.Look(Number(args[0]), Number(args[1]));
                Engine.Frame();
                break;
            case "hover":
                // A frame runs first, then OnMouseEnter is sent straight to the object, with no
                // test of where the pointer is.
                Engine.Frame();
                Object(args[0]).SendMessage("OnMouseEnter");
                break;
            case "type":
                GameObject field = Object(args[0]);
                // Text is tried before TextMeshProUGUI, so an object with neither throws in the
                // second branch.
                if (field.GetComponent<Text>() != null)
                {
                    field.GetComponent<Text>().text = args[1];
                }
                else
                {
                    field.GetComponent<TextMeshProUGUI>().text = args[1];
                }
                break;
            case "choose":
                // The number is parsed as a float and cast, so "2.7" selects option 2.
                Object(args[0]).GetComponent<TMP_Dropdown>().value = (int)Number(args[1]);
                break;
            case "click":
                GameObject button = Object(args[0]);
                // Only activeInHierarchy is checked, so clicking a hidden button fails instead of
                // running its listeners.
                if (!button.activeInHierarchy)
                {
                    throw new InvalidOperationException(args[0] + " is not shown");
                }
                button.GetComponent<Button>().onClick.Invoke();
                break;
            case "connect":
                Console.WriteLine("client " + NetworkManager.Singleton.ConnectClient() + " connected");
                break;
            case "rpc":
                // Arguments are client id, object path, component type name, method name, then one
                // word per parameter, each converted by Value, as in "rpc 1 ServerEngine
                // PublicVariables SpawnPlayerServerRpc 1". The first method with that name is
                // taken, whatever its overloads.
                var target = (NetworkBehaviour)Object(args[1]).GetComponent(args[2]);
                MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).First(m => m.Name == args[3]);
                object[] values = method.GetParameters().Select((p, i) => Value(args[4 + i], p.ParameterType)).ToArray();
                NetworkManager.Singleton.ReceiveServerRpc(ulong.Parse(args[0]), target, method, values);
                break;
            case "move":
                Transform moved = Object(args[0]).transform;
                moved.position = new Vector3(Number(args[1]), Number(args[2]), Number(args[3]));
                // A fifth argument sets only the yaw, and without it the rotation is kept.
                if (args.Length > 4)
                {
                    moved.rotation = Quaternion.Euler(0, Number(args[4]), 0);
                }
                break;
            case "show":
                // With a path, one object's details are printed; otherwise every text on active
                // objects, one line each because newlines are escaped, then clipboard and cursor
                // state.
                if (args.Length > 0)
                {
                    Show(Object(args[0]));
                    break;
                }
                foreach (GameObject go in Engine.AllObjects().Where(g => g.activeInHierarchy))
                {
                    foreach (string text in go.GetComponents<Text>().Select(t => t.text).Concat(go.GetComponents<TextMeshProUGUI>().Select(t => t.text)))
                    {
                        Console.WriteLine(Path(go) + " = " + text.Replace("\n", "\\n"));
                    }
                }
                Console.WriteLine("clipboard = " + GUIUtility.systemCopyBuffer);
                Console.WriteLine("cursor visible = " + Cursor.visible);
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    /// <summary>
    /// Text between double quotes lands at odd indexes of the split and stays one word, spaces and
    /// all, while the rest is split on spaces. For example, type NameInput "Red Team" gives type,
    /// NameInput and Red Team, and "" gives one empty word.
    /// </summary>
    static List<string> Split(string line)
    {
        var words = new List<string>();
        string[] quoted = line.Trim().Split('"');
        for (int i = 0; i < quoted.Length; i++)
        {
            if (i % 2 == 1)
            {
                words.Add(quoted[i]);
            }
            else
            {
                words.AddRange(quoted[i].Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
        }
        return words;
    }

    /// <summary>
    /// The invariant culture makes "1.5" read the same on any machine.
    /// </summary>
    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static KeyCode Key(string word)
    {
        // Names must match KeyCode members exactly, such as W or Space, and an unknown name
        // throws.
        return Enum.Parse<KeyCode>(word);
    }

    public static GameObject Object(string path)
    {
        // Engine.Find also reaches inactive objects, so commands can target hidden UI, and a path
        // that matches nothing throws instead of returning null.
        return Engine.Find(path) ?? throw new ArgumentException("no object at " + path);
    }

    static object Value(string word, Type type)
    {
        // A Vector3 is written as x,y,z with no spaces, e.g. 0,1,-17; other types go through
        // Convert.ChangeType, such as a ulong client id.
        if (type == typeof(Vector3))
        {
            float[] v = word.Split(',').Select(Number).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }
        if (type == typeof(FixedString32Bytes))
        {
            return new FixedString32Bytes(word);
        }
        return Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
    }

    static string Path(GameObject go)
    {
        Transform parent = go.transform.parent;
        // Recursion up to the root gives the rooted form that Engine.Find accepts, e.g.
        // /Canvas/Health/Label.
        return (parent == null ? "" : Path(parent.gameObject)) + "/" + go.name;
    }

    static void Show(GameObject go)
    {
        Transform t = go.transform;
        Console.WriteLine(Path(go) + ": active " + go.activeInHierarchy + ", position " + t.position + ", rotation " + t.eulerAngles + ", scale " + t.localScale);
        // The first component, the Transform, is skipped because the line above already prints it.
        foreach (Component c in go.GetComponents<Component>().Skip(1))
        {
            string state;
            // Cases match in order: Text and TextMeshProUGUI are Behaviours too, so they come
            // before the Behaviour case, and any other component prints an empty state.
            switch (c)
            {
                case Text text: state = "\"" + text.text + "\" " + text.color; break;
                case TextMeshProUGUI text: state = "\"" + text.text + "\" " + text.color; break;
                case Image image: state = image.color + " sprite " + (image.sprite == null ? "none" : image.sprite.name); break;
                case Slider slider: state = "value " + slider.value; break;
                case Camera camera: state = (camera.enabled ? "enabled" : "disabled") + ", field of view " + camera.fieldOfView; break;
                case AudioSource audio: state = (audio.isPlaying ? "playing" : "silent") + (audio.mute ? ", muted" : ""); break;
                case Renderer renderer: state = (renderer.enabled ? "shown" : "hidden") + ", material " + (renderer.material == null ? "none" : renderer.material.name); break;
                case ParticleSystem particles: state = particles.particleCount + " particles emitted"; break;
                case Behaviour behaviour: state = behaviour.enabled ? "enabled" : "disabled"; break;
                default: state = ""; break;
            }
            Console.WriteLine("  " + c.GetType().Name + ": " + state);
        }
    }
}
