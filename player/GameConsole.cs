// The console: shows the open scene and presses its buttons, one command a line; each command then runs 0.1 s.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameConsole
{
    /// <summary>
    /// Buttons numbered by the last show, in the order it printed them, so tap N uses entry N-1.
    /// Only show refills the list, so after a load the numbers still refer to the buttons of the
    /// last show until show runs again.
    /// </summary>
    readonly List<Button> buttons = new List<Button>();

    public GameConsole()
    {
        Application.quitting += () => quit = true;
    }

    // Set by `quit` or by the scripts' Application.Quit.
    public bool quit { get; private set; }

    // Runs one command; returns what it prints.
    public string Execute(string line)
    {
        // The split stops at three words, so the third word keeps the rest of the line with its
        // spaces. For example, "type note hello world" gives note as the field and "hello world"
        // as the text, while repeated spaces between the first words are dropped.
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string answer = "";
        // A blank line takes the "" case, which prints nothing but still lets the game run the 0.1
        // s step below.
        switch (words.Length == 0 ? "" : words[0])
        {
            case "":
                break;
            case "show":
                answer = Show();
                break;
            case "type":
                Text field = words.Length < 2 ? null : Find<Text>(words[1]);
                if (field == null)
                {
                    answer = "no field " + (words.Length < 2 ? "" : words[1]);
                }
                else
                {
                    // "type NAME" with no text empties the field.
                    field.text = words.Length > 2 ? words[2] : "";
                }
                break;
            case "press":
                answer = Press(words.Skip(1).ToArray());
                break;
            case "tap":
                int n;
                // Numbers are 1-based, as show prints them. Text that does not parse, a number
                // below 1, or one above the count of the last show is refused.
                if (words.Length < 2 || !int.TryParse(words[1], out n) || n < 1 || n > buttons.Count)
                {
                    answer = "no button " + (words.Length < 2 ? "" : words[1]);
                }
                else if (!buttons[n - 1].interactable || !buttons[n - 1].enabled || !buttons[n - 1].gameObject.activeInHierarchy)
                {
                    // A button that is not interactable, whose component is disabled, or whose
                    // object or a parent is inactive is refused rather than invoked.
                    answer = "button " + n + " cannot be tapped";
                }
                else
                {
                    Engine.Guard(buttons[n - 1].onClick.Invoke);
                }
                break;
            case "wait":
                float seconds;
                // The invariant culture makes "wait 1.5" mean one and a half seconds whatever the
                // machine's locale.
                if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    answer = "wait SECONDS";
                }
                else
                {
                    // The 0.1 s step after the switch comes on top of this, so "wait 2" advances
                    // 2.1 s in all.
                    Engine.Run(seconds);
                }
                break;
            case "load":
                // Only names registered in SceneManager.scenes pass, so an unknown name gives a
                // message instead of reaching LoadScene.
                if (words.Length < 2 || !SceneManager.scenes.ContainsKey(words[1]))
                {
                    answer = "no scene " + (words.Length < 2 ? "" : words[1]);
                }
                else
                {
                    SceneManager.LoadScene(words[1]);
                }
                break;
            case "clearprefs":
                PlayerPrefs.DeleteAll();
                break;
            case "quit":
                quit = true;
                break;
            default:
                answer = "unknown command " + words[0] + " (show, type, press, tap, wait, load, clearprefs, quit)";
                break;
        }
        // This step is skipped when quit was set, either by the command or by a quitting handler
        // that fired during it, so no game time runs after a quit.
        if (!quit)
        {
            Engine.Run(0.1f);
        }
        return answer;
    }

    // The nearest Text, Button… of that name among the open scene's objects, shown or not.
    public static T Find<T>(string name)
    {
        // The search goes breadth-first from the scene roots, so a match nearer the top wins over
        // a deeper one, and within one level the first in order wins. It follows transforms rather
        // than activity, which is why inactive objects are reached.
        List<GameObject> level = Engine.Roots().ToList();
        while (level.Count > 0)
        {
            GameObject found = level.FirstOrDefault(o => o.name == name && o.GetComponent<T>() != null);
            if (found != null)
            {
                return found.GetComponent<T>();
            }
            // The next level holds every child of every object in this one, and the loop ends at a
            // level with no children.
            level = level.SelectMany(o => o.transform.Cast<Transform>().Select(t => t.gameObject)).ToList();
        }
        // Null when nothing of that name carries a T.
        return default(T);
    }

    string Press(string[] args)
    {
        if (args.Length == 0)
        {
            return "press METHOD [ARG]";
        }
        foreach (GameObject root in Engine.Roots())
        {
            foreach (MonoBehaviour script in root.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = script.GetType().GetMethod(args[0], BindingFlags.Public | BindingFlags.Instance);
                // Only scripts on root objects are searched. Methods declared in the assembly that
                // holds MonoBehaviour are skipped, so only the game scripts' own public methods
                // can be pressed.
                if (m == null || m.DeclaringType.Assembly == typeof(MonoBehaviour).Assembly)
                {
                    continue;
                }
                ParameterInfo[] ps = m.GetParameters();
                int number;
                // A method may take zero parameters or one. One parameter needs an argument, and
                // an int parameter needs a number; otherwise the answer lists the parameter types
                // and names. Any other parameter type gets the argument as a string.
                if (ps.Length > 1 || (ps.Length == 1 && (args.Length < 2 || (ps[0].ParameterType == typeof(int) && !int.TryParse(args[1], out number)))))
                {
                    return args[0] + " takes " + string.Join(", ", ps.Select(p => p.ParameterType.Name + " " + p.Name));
                }
                // int.Parse cannot fail here, because the TryParse above already accepted the same
                // text.
                object[] values = ps.Length == 0 ? null : new[] { ps[0].ParameterType == typeof(int) ? (object)int.Parse(args[1]) : args[1] };
                Engine.Guard(() => m.Invoke(script, values));
                // The first script that has the method ends the search, even if later scripts also
                // have it.
                return "";
            }
        }
        return "no method " + args[0];
    }

    string Show()
    {
        StringBuilder sb = new StringBuilder();
        // Cleared so the numbering printed below starts at 1 and matches what tap expects.
        buttons.Clear();
        foreach (GameObject root in Engine.Roots())
        {
            Show(sb, root, 0);
        }
        return sb.ToString().TrimEnd('\n');
    }

    void Show(StringBuilder sb, GameObject o, int depth)
    {
        // Returning here leaves out the inactive object together with its whole subtree, although
        // Find still reaches them.
        if (!o.activeSelf)
        {
            return;
        }
        sb.Append(' ', depth * 2).Append(o.name);
        foreach (Text t in o.GetComponents<Text>())
        {
            // Newlines are escaped so each object stays on one output line.
            sb.Append(" \"").Append(t.text.Replace("\n", "\\n")).Append('"');
            if (t.colorSet)
            {
                sb.Append(" (").Append(ColorName(t.color)).Append(')');
            }
        }
        foreach (Image i in o.GetComponents<Image>())
        {
            // When an Image has a sprite, the sprite's name is printed instead of its colour.
            if (i.sprite != null)
            {
                sb.Append(" <").Append(i.sprite.name).Append('>');
            }
            else if (i.colorSet)
            {
                sb.Append(" (").Append(ColorName(i.color)).Append(')');
            }
        }
        foreach (Button b in o.GetComponents<Button>())
        {
            // Only buttons with listeners get a number; the rest are printed with none.
            if (b.onClick.listenerCount > 0)
            {
                buttons.Add(b);
                sb.Append(" [").Append(buttons.Count).Append(']');
            }
        }
        sb.Append('\n');
        foreach (Transform child in o.transform)
        {
            Show(sb, child.gameObject, depth + 1);
        }
    }

    static string ColorName(Color c)
    {
        // Only exact red and green are named; any other colour is printed through Color.ToString.
        return c == Color.red ? "red" : c == Color.green ? "green" : c.ToString();
    }
}
