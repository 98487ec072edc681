// The host's commands: each typed line becomes a button click, a key, a slider drag, passing time or
// a look at the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public static void Start(string prefsPath)
    {
        PlayerPrefs.Path = prefsPath;
        Scenes.Register();
        SceneManager.LoadScene("Language");
        Wait(3);
    }

    static void Wait(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame();
    }

    public static string Run(string line)
    {
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words.Length == 0 ? "" : words[0])
        {
            case "": return "";
            case "click": return Click(arg);
            case "press": return Key(arg, Engine.Press);
            case "release": return Key(arg, Engine.Release);
            case "slide": return Slide(arg);
            case "wait":
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) return "wait takes seconds\n";
                Wait((int)Math.Round(seconds * 60));
                return "";
            case "load":
                if (!Scenes.Names.Contains(arg)) return "no scene " + arg + "\n";
                SceneManager.LoadScene(arg);
                Wait(2);
                return "";
            case "show": return Show();
            case "prefs": return string.Concat(PlayerPrefs.All.Select(p => p.Key + " = " + string.Format(CultureInfo.InvariantCulture, "{0}", p.Value) + "\n"));
            default: return "unknown command: " + line + "\n";
        }
    }

    // A button or an animation event: the method of that name on a script of the active scene.
    static string Click(string method)
    {
        var script = Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).FirstOrDefault(c => Engine.Has(c, method));
        if (script == null) return "nothing here has " + method + "\n";
        Engine.Frame(() => Engine.Send(script, method));
        return "";
    }

    static string Key(string name, Action<KeyCode> feed)
    {
        if (name == "Left") feed(KeyCode.LeftArrow);
        else if (name == "Right") feed(KeyCode.RightArrow);
        else return "keys: Left, Right\n";
        Wait(1);
        return "";
    }

    // Drags the slider, then runs the handler that the scene wires to it.
    static string Slide(string arg)
    {
        var parts = arg.Split(' ');
        var slider = Engine.Objects.FirstOrDefault(o => o.name == parts[0] && o.GetComponent<Slider>() != null);
        if (slider == null || parts.Length != 2 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
            return "slide takes a slider's name and a value\n";
        slider.GetComponent<Slider>().value = value;
        var wire = slider.GetComponent<ValueChanged>();
        wire.Target.SendMessage(wire.Handler);
        return "";
    }

    static string Show()
    {
        var text = new StringBuilder("scene: " + SceneManager.GetActiveScene().name + "\n");
        var live = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
        foreach (var t in live.Select(o => o.GetComponent<Text>()).Where(t => t != null && t.enabled && t.text != ""))
            text.Append("text ").Append(t.name).Append(": ").Append(t.text.Replace("\r\n", " / ")).Append('\n');
        foreach (var image in live.Select(o => o.GetComponent<Image>()).Where(i => i != null))
            text.Append("image ").Append(image.name).Append(' ').Append(image.color).Append('\n');
        foreach (var animator in live.Select(o => o.GetComponent<Animator>()).Where(a => a != null))
        {
            var on = animator.parameters.Where(p => !(p.Value is false || p.Value is 0 || p.Value is 0f)).Select(p => p.Key + "=" + string.Format(CultureInfo.InvariantCulture, "{0}", p.Value));
            if (on.Any()) text.Append("animator ").Append(animator.name).Append(": ").Append(string.Join(", ", on)).Append('\n');
        }
        var menu = live.Select(o => o.GetComponent<MenuManager>()).FirstOrDefault(m => m != null);
        if (menu != null)
            text.Append("character: lane ").Append(menu.CarrilActual).Append(" at x ").Append(Number(menu.Personaje.position.x)).Append('\n');
        var player = live.Select(o => o.GetComponent<PersonajeController>()).FirstOrDefault(p => p != null);
        if (player != null)
        {
            text.Append("player: lane ").Append(player.CarrilActual).Append(player.Inverted ? ", controls inverted" : "").Append('\n');
            // What the player sees to dodge: every box on screen.
            foreach (var box in live.SelectMany(o => o.components).OfType<BoxCollider2D>().Where(b => b.enabled))
            {
                var (x0, y0, x1, y1) = Engine.Box(box);
                if (y1 < -10 || y0 > 10) continue;
                text.Append("box ").Append(box.name).Append(" (").Append(box.tag).Append(") x ").Append(Number(x0)).Append("..").Append(Number(x1))
                    .Append(" y ").Append(Number(y0)).Append("..").Append(Number(y1)).Append('\n');
            }
        }
        return text.ToString();
    }

    static string Number(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);
}

/// <summary>
/// Plays the part of a screen transition's animation event: once its "Transition" turns true, it
/// calls LoadNewLevel after the fade of half a second, in real time.
/// </summary>
public class FadeEvent : MonoBehaviour
{
    int frames;

    void Update()
    {
        if (GetComponent<Animator>().GetBool("Transition") && ++frames == 30)
            gameObject.SendMessage("LoadNewLevel");
    }
}

/// <summary>
/// The handler that the scene wires to a slider's value change.
/// </summary>
public class ValueChanged : MonoBehaviour
{
    public GameObject Target;
    public string Handler;
}
