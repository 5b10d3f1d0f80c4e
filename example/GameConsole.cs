// The start's console: the host's part of a phone. It runs the frames and turns typed commands
// into taps, tilts and touches; `show` prints the screen in words.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class GameConsole
{
    public const string Help = "命令: click PATH | toggle PATH on|off | axis -1|0|1 | touch X|off | wait SECONDS | pause | resume | show [PATH] | quit";

    /// <summary>The first name is found like GameObject.Find, the rest below it; #N is the N-th child, from 0.</summary>
    public static GameObject Find(string path)
    {
        // A null path throws at this Split, for example a bare click with no argument, and Run's
        // catch turns that into an error reply.
        string[] parts = path.Split('/');
        GameObject g = GameObject.Find(parts[0]);
        for (int i = 1; i < parts.Length && g != null; i++)
        {
            Transform t;
            // Canvas/StartPanel/#0 picks StartPanel's first child, which the scene builds as
            // StartButton. A non-number after # makes int.Parse throw.
            if (parts[i].StartsWith("#"))
            {
                int n = int.Parse(parts[i].Substring(1));
                // An index past the last child gives null rather than throwing, so the loop stops
                // and the whole lookup returns null.
                t = n < g.transform.childCount ? g.transform.GetChild(n) : null;
            }
            else
            {
                t = g.transform.Find(parts[i]);
            }
            g = t == null ? null : t.gameObject;
        }
        return g;
    }

    /// <summary>Runs one command and returns what it prints.</summary>
    public string Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        // A command with no argument gets null. Each case passes that on as it is, so for example
        // wait alone makes float.Parse throw and the catch answers.
        string arg = words.Length > 1 ? words[1] : null;
        try
        {
            switch (words[0])
            {
                case "click":
                    {
                        Button button = Find(arg)?.GetComponent<Button>();
                        if (button == null)
                            return "找不到按钮: " + arg;
                        // Press's result is taken before stepping, and false gives the
                        // unavailable-button reply.
                        bool pressed = button.Press();
                        Engine.Step();
                        return pressed ? "点击 " + arg : "按钮不可用: " + arg;
                    }
                case "toggle":
                    {
                        Toggle toggle = Find(arg)?.GetComponent<Toggle>();
                        // Unlike click, a toggle that is inactive in the hierarchy counts as not
                        // found.
                        if (toggle == null || !toggle.gameObject.activeInHierarchy)
                            return "找不到开关: " + arg;
                        // Any third word but on, and no third word at all, turns the toggle off.
                        // The reply reads isOn after the step.
                        toggle.isOn = words.Length > 2 && words[2] == "on";
                        Engine.Step();
                        return arg + (toggle.isOn ? " 开" : " 关");
                    }
                case "axis":
                    // InvariantCulture makes an input like 0.5 parse the same under any system
                    // locale.
                    Input.SetAxis(float.Parse(arg, CultureInfo.InvariantCulture));
                    Engine.Step();
                    return "方向 " + arg;
                case "touch":
                    // off passes null instead of a number, and any other word must parse as a
                    // float.
                    Input.SetTouch(arg == "off" ? (float?)null : float.Parse(arg, CultureInfo.InvariantCulture));
                    Engine.Step();
                    return "触摸 " + arg;
                case "wait":
                    // wait advances through Engine.Run and takes no extra step. pause sends no
                    // step, while resume does.
                    Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    return "等待 " + arg + " 秒";
                case "pause":
                    Engine.SendApplicationPause(true);
                    return "暂停";
                case "resume":
                    Engine.SendApplicationPause(false);
                    Engine.Step();
                    return "继续";
                case "show":
                    return Show(arg);
                // quit has no case here and would fall through to the help text. Only the caller's
                // read loop acts on it.
                default:
                    return Help;
            }
        }
        catch (Exception e)
        {
            // Any exception from a lookup, parse or step is reported and then returned as a
            // one-line error, so the caller can keep reading commands.
            Engine.ReportException(e);
            return "出错: " + e.Message;
        }
    }

    static string PathOf(Transform t)
    {
        // Builds the slash path from the root down, such as Canvas/StartPanel/StartButton, in the
        // same form Find accepts.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    static void Widgets(Transform t, StringBuilder sb)
    {
        // An inactive object makes all its descendants inactive in the hierarchy, so returning
        // here skips the whole hidden subtree.
        if (!t.gameObject.activeInHierarchy)
            return;
        // One object can add several lines, in this order. Text and Button must be enabled to
        // show, while Slider and Toggle are listed either way.
        Text text = t.GetComponent<Text>();
        if (text != null && text.enabled)
            sb.AppendLine(PathOf(t) + " = " + text.text);
        Slider slider = t.GetComponent<Slider>();
        if (slider != null)
            sb.AppendLine(PathOf(t) + " = " + slider.value.ToString("0.00", CultureInfo.InvariantCulture) + " (进度)");
        Toggle toggle = t.GetComponent<Toggle>();
        if (toggle != null)
            sb.AppendLine(PathOf(t) + " = " + (toggle.isOn ? "开" : "关"));
        Button button = t.GetComponent<Button>();
        if (button != null && button.enabled)
            sb.AppendLine(PathOf(t) + " [按钮]");
        Image image = t.GetComponent<Image>();
        // An Image without a sprite prints nothing, such as the plain Image every scene button
        // carries.
        if (image != null && image.enabled && image.sprite != null)
            sb.AppendLine(PathOf(t) + " = [" + image.sprite.name + "]");
        for (int i = 0; i < t.childCount; i++)
            Widgets(t.GetChild(i), sb);
    }

    static string Where(Transform t)
    {
        // Only x and z are printed, one decimal each, so a point at (0, 8, -8) reads (0.0, -8.0).
        Vector3 p = t.position;
        return "(" + p.x.ToString("0.0", CultureInfo.InvariantCulture) + ", " + p.z.ToString("0.0", CultureInfo.InvariantCulture) + ")";
    }

    /// <summary>Every active Text, Slider, Toggle and shown sprite under PATH, then the field.</summary>
    public static string Show(string path)
    {
        var sb = new StringBuilder();
        if (path != null)
        {
            GameObject g = Find(path);
            if (g == null)
                return "找不到: " + path;
            Widgets(g.transform, sb);
            // With a path, only widgets under it are listed and the field is left out. TrimEnd
            // drops the last line break.
            return sb.ToString().TrimEnd();
        }
        // Without a path, Canvas, Player, Opponents, GameManager and Balls must all exist, or a
        // null lookup throws.
        Widgets(GameObject.Find("Canvas").transform, sb);
        GameObject player = GameObject.Find("Player");
        sb.AppendLine("球员 " + Where(player.transform));
        foreach (Transform o in GameObject.Find("Opponents").transform)
            sb.AppendLine("对手 " + o.name + " " + Where(o));
        // Teammates are filtered by their own activeSelf, while every child of Opponents is
        // listed.
        foreach (Role t in GameObject.Find("GameManager").GetComponent<GameManager>().playerTeammates.Where(t => t.gameObject.activeSelf))
            sb.AppendLine("队友 " + t.name + " " + Where(t.transform));
        Transform balls = GameObject.Find("Balls").transform;
        // The ball line gives the count, then each ball's position separated by spaces.
        sb.AppendLine("球 " + balls.childCount + ": " + string.Join(" ", balls.Cast<Transform>().Select(Where)));
        return sb.ToString().TrimEnd();
    }
}
