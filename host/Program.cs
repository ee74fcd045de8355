// The short host: runs the launcher or the viewer headless, in real time, until Application.Quit or --seconds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class HostProgram
{
    public static int Main(string[] args)
    {
        if (args.Length == 0 || (args[0] != "launcher" && args[0] != "viewer"))
        {
            Console.Error.WriteLine("usage: host launcher|viewer [--root DIR] [--seconds N] [--behind-licence] [--call \"Object:Component.method(arg)@seconds\"]...");
            return 2;
        }
        string root = Path.Combine(Directory.GetCurrentDirectory(), "run-root");
        float seconds = 0f;
        var calls = new List<string>();
        for (int i = 1; i < args.Length; i += 2)
        {
            // A try that begins behind the licence check: the check's hardware-id readers stay disabled.
            if (args[i] == "--behind-licence") { Scenes.BehindLicence = true; i--; }
            else if (i + 1 >= args.Length) break;
            else if (args[i] == "--root") root = args[i + 1];
            else if (args[i] == "--seconds") seconds = float.Parse(args[i + 1], CultureInfo.InvariantCulture);
            else if (args[i] == "--call") calls.Add(args[i + 1]);
        }
        PlayerLoop.Reset(root);
        Console.WriteLine("Root folder: " + Application.Root);
        Scenes.Start(args[0]);
        var clicker = new GameObject("HostClicks");
        UnityEngine.Object.DontDestroyOnLoad(clicker);
        clicker.AddComponent<HostClicks>().calls = calls;
        PlayerLoop.Run(seconds);
        return 0;
    }
}

/// <summary>Plays the user: at the given time calls a handler on a component, as a click would.</summary>
public class HostClicks : MonoBehaviour
{
    public List<string> calls = new List<string>();

    void Update()
    {
        foreach (var call in calls.ToList())
        {
            int at = call.LastIndexOf('@');
            float when = at < 0 ? 0f : float.Parse(call.Substring(at + 1), CultureInfo.InvariantCulture);
            if (Time.time < when) continue;
            calls.Remove(call);
            Click(at < 0 ? call : call.Substring(0, at));
        }
    }

    /// <summary>"Object/Path:Component.method(arg)" or "method(arg1,arg2)"; the object may be inactive.</summary>
    public static void Click(string call)
    {
        int colon = call.IndexOf(':'), dot = call.IndexOf('.', colon), open = call.IndexOf('(', colon);
        string objectPath = call.Substring(0, colon), type = call.Substring(colon + 1, dot - colon - 1);
        string method = open < 0 ? call.Substring(dot + 1) : call.Substring(dot + 1, open - dot - 1);
        string arg = open < 0 ? null : call.Substring(open + 1, call.LastIndexOf(')') - open - 1);
        var target = Resources.FindObjectsOfTypeAll<Component>().FirstOrDefault(c => c.GetType().Name == type && Path(c.transform) == objectPath);
        if (target == null) { Debug.LogError("Host: no " + type + " on " + objectPath); return; }
        // A method of one parameter takes the whole argument; else the argument is split at commas, one part a parameter.
        // Parameters left out take their default (a click's event data, a use without a controller).
        var methods = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == method).ToList();
        string[] parts = arg == null ? new string[0] : arg.Split(',');
        var mi = methods.FirstOrDefault(m => m.GetParameters().Length == (arg == null ? 0 : 1)) ?? methods.FirstOrDefault(m => m.GetParameters().Length == parts.Length)
            ?? methods.OrderBy(m => m.GetParameters().Length).First(m => m.GetParameters().Length > parts.Length);
        if (mi.GetParameters().Length == 1 && arg != null) parts = new[] { arg };
        Debug.Log("Host: " + call);
        object[] values = mi.GetParameters().Select((p, i) => i < parts.Length ? Arg(parts[i], p.ParameterType)
            : p.HasDefaultValue ? p.DefaultValue : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
        object result = mi.Invoke(target, values);
        // A coroutine method is started on its component; any other value is printed, so that a run can read the state.
        if (result is System.Collections.IEnumerator routine && target is MonoBehaviour owner) owner.StartCoroutine(routine);
        else if (mi.ReturnType != typeof(void)) Debug.Log("Host: " + call + " = " + result);
    }

    static object Arg(string arg, Type type)
    {
        // "()" on a method of one event-data parameter (Button.OnPointerClick()) passes null, as a plain click.
        if (arg == "" && !typeof(IConvertible).IsAssignableFrom(type)) return null;
        return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
}
