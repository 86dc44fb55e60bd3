// The start: does the engine's part and no more. Opens the first scene, runs frames (one each
// 50 ms while no command waits, and for `frames N`) and reads commands from standard input:
//   tree [PATH] | click PATH | type PATH TEXT | frames N | quit   (input's end also quits)
// PATH is object names joined with '/'; for `type` a PATH with spaces is put in quotes. `click X,Y`
// taps the screen at pixel X,Y (from the bottom left) for one frame, for what reads Input (the bubble keys);
// `drag X,Y X,Y` drags the pointer from one pixel to the other (a list view scrolls).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Assembly.Load("ZaldaDor");
        CScenes.Register();
        List<string> missing = EngineHost.LoadScene("start");
        Console.WriteLine(missing.Count == 0 ? "scene start opened" : "scene start opened without (not in the build yet): " + string.Join(", ", missing));
        EngineHost.Frames(10);
        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string l;
            while ((l = Console.ReadLine()) != null)
            {
                lines.Add(l);
            }
            lines.Add(null);
        });
        reader.IsBackground = true;
        reader.Start();
        while (!Application.quitRequested)
        {
            string line;
            if (!lines.TryTake(out line, (int)(EngineHost.FrameStep * 1000)))
            {
                EngineHost.Frame();
                continue;
            }
            if (line == null || !Run(line.Trim()))
            {
                break;
            }
        }
    }

    // Runs one command; false ends the program.
    static bool Run(string line)
    {
        string[] w = Words(line);
        if (w.Length == 0)
        {
            return true;
        }
        GameObject go = w.Length > 1 ? EngineHost.Find(w[1]) : null;
        switch (w[0])
        {
            case "quit":
                return false;
            case "tree":
                if (w.Length > 1 && go == null)
                {
                    Console.WriteLine("no object " + w[1]);
                }
                else
                {
                    Console.Write(EngineHost.Tree(w.Length > 1 ? w[1] : null));
                }
                return true;
            case "frames":
                int n;
                // At the idle pace, so the web and net threads' answers arrive within them.
                for (n = w.Length > 1 && int.TryParse(w[1], out n) ? n : 1; n > 0; n--)
                {
                    EngineHost.Frame();
                    Thread.Sleep((int)(EngineHost.FrameStep * 1000));
                }
                return true;
            case "drag":
                // The pointer pressed at the first pixel, moved 10 pixels a frame to the second and released there, at the
                // idle pace: a slow drag, which a list view follows without a flick.
                string[] ends = w.Length > 1 ? w[1].Split(' ') : new string[0];
                Vector3 from, to;
                if (ends.Length != 2 || !Pixel(ends[0], out from) || !Pixel(ends[1], out to))
                {
                    Console.WriteLine("usage: drag X,Y X,Y");
                    return true;
                }
                int steps = Mathf.Max(1, Mathf.CeilToInt(Vector3.Distance(from, to) / 10f));
                Input.SetMouseButton(0, true);
                for (int i = 0; i <= steps; i++)
                {
                    Input.mousePosition = Vector3.Lerp(from, to, (float)i / steps);
                    EngineHost.Frame();
                    Thread.Sleep((int)(EngineHost.FrameStep * 1000));
                }
                Input.SetMouseButton(0, false);
                EngineHost.Frame();
                return true;
            case "hold":
                // "hold N PATH": the object pressed for N frames at the idle pace, then let go over it (a click, as NGUI's).
                string[] held = w.Length > 1 ? w[1].Split(new char[] { ' ' }, 2) : new string[0];
                int count = 0;
                GameObject pressed = held.Length == 2 && int.TryParse(held[0], out count) ? EngineHost.Find(held[1]) : null;
                if (pressed == null)
                {
                    Console.WriteLine(held.Length == 2 ? "no object " + held[1] : "usage: hold N PATH");
                    return true;
                }
                pressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                for (; count > 0; count--)
                {
                    EngineHost.Frame();
                    Thread.Sleep((int)(EngineHost.FrameStep * 1000));
                }
                UICamera.Click(pressed);
                return true;
            case "click":
            case "type":
                Vector3 at;
                if (go == null && w[0] == "click" && w.Length > 1 && Pixel(w[1], out at))
                {
                    Input.mousePosition = at;
                    Input.SetMouseButton(0, true);
                    EngineHost.Frame();
                    Input.SetMouseButton(0, false);
                }
                else if (go == null)
                {
                    Console.WriteLine(w.Length > 1 ? "no object " + w[1] : "usage: " + w[0] + " PATH" + (w[0] == "type" ? " TEXT" : ""));
                }
                else if (w[0] == "click")
                {
                    UICamera.Click(go);
                }
                else
                {
                    Type(go, w.Length > 2 ? w[2] : "");
                }
                return true;
        }
        Console.WriteLine("commands: tree [PATH], click PATH|X,Y, hold N PATH, drag X,Y X,Y, type PATH TEXT, frames N, quit");
        return true;
    }

    // A screen pixel "X,Y" (from the bottom left).
    static bool Pixel(string text, out Vector3 at)
    {
        string[] xy = text.Split(',');
        float x = 0f, y = 0f;
        bool ok = xy.Length == 2 && float.TryParse(xy[0], out x) && float.TryParse(xy[1], out y);
        at = new Vector3(x, y, 0f);
        return ok;
    }

    // The command, then the path (the rest of the line, or for `type` one word or a "quoted" path), then the text.
    static string[] Words(string line)
    {
        string[] w = line.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length < 2 || w[0] != "type")
        {
            return w;
        }
        string rest = w[1].TrimStart();
        int end = rest.StartsWith("\"") ? rest.IndexOf('"', 1) : rest.IndexOf(' ');
        if (end < 0)
        {
            return new string[] { w[0], rest.Trim('"') };
        }
        return new string[] { w[0], rest.Substring(0, end).Trim('"'), rest.Substring(end + 1).TrimStart() };
    }

    // Sets the `value` of an input on the object, else the `text` of a label.
    static void Type(GameObject go, string text)
    {
        foreach (string name in new string[] { "value", "text" })
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                PropertyInfo p = c.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (p != null && p.PropertyType == typeof(string) && p.CanWrite)
                {
                    p.SetValue(c, text);
                    return;
                }
            }
        }
        Console.WriteLine("nothing to type into on " + go.name);
    }
}
