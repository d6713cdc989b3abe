/*
 * Runs a game from typed commands. Begin checks the game name and mode, resets the host, registers
 * every game builder under its name, builds the hub for that game, sets the settings state and
 * runs one frame. Execute turns each line into a key, mouse, wait, pointer or call action and then
 * advances one frame. Call and Convert look up a public method by name, either on a named object's
 * components or on a type with that name, and convert the typed words into its arguments.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;

// Unity's part: builds the hub, which loads the game's scene, and plays it on typed commands.
public static class Start
{
    public static bool Begin(string game, string mode)
    {
        SettingsManager.GameState state;
        // mode must parse as a SettingsManager.GameState; Enum.TryParse also accepts a number, so
        // "0" passes as a mode.
        if (!Scenes.Games.ContainsKey(game) || !Enum.TryParse(mode, out state))
        {
            Host.Output.WriteLine("unknown game or mode: " + game + " " + mode + " (games: " + string.Join(", ", Scenes.Games.Keys) + ")");
            return false;
        }
        Host.Reset();
        foreach (var scene in Scenes.Games) Host.Register(scene.Key, scene.Value);
        // Set before the build because HubScene.Build reads it.
        HubScene.Game = game;
        Host.Build(HubScene.Build);
        // The state is applied after the build and before the first frame.
        SettingsManager.settings.state = state;
        Host.Frame();
        return true;
    }

    public static void Execute(string line)
    {
        // Splits on any whitespace and drops empty words, so "key   Space" gives two words.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        KeyCode key;
        float x, y;
        string arg = words.Length > 1 ? words[1] : "";
        // The key, down and up commands take a KeyCode name. Words after the first argument are
        // ignored, except for mouse, pointer and call, which check their counts.
        if (words[0] == "key" && Enum.TryParse(arg, out key)) Host.Press(key);
        else if (words[0] == "down" && Enum.TryParse(arg, out key)) Host.Hold(key);
        else if (words[0] == "up" && Enum.TryParse(arg, out key)) Host.Release(key);
        else if (words[0] == "mouse" && words.Length == 3 && Number(arg, out x) && Number(words[2], out y)) Host.MoveMouse(x, y);
        else if (words[0] == "wait" && Number(arg, out x)) Host.Wait(x);
        else if ((words[0] == "click" || words[0] == "enter" || words[0] == "exit") && words.Length == 2)
        {
            if (!Host.Pointer(arg, words[0])) Host.Output.WriteLine("no object named " + arg);
        }
        else if (words[0] == "call" && words.Length >= 3)
        {
            if (!Call(arg, words[2], words.Skip(3).ToArray())) Host.Output.WriteLine("cannot call " + arg + " " + words[2]);
        }
        else
        {
            // Unrecognised or malformed lines return here, before the frame, so they do not
            // advance time.
            Host.Output.WriteLine("unknown command: " + line);
            return;
        }
        // Every recognised command is followed by one frame, even when its pointer or call target
        // was not found.
        Host.Frame();
    }

    /// <summary>
    /// Uses the invariant culture, so "0.5" parses the same in any locale, and exponent forms such
    /// as 1e3 are accepted.
    /// </summary>
    static bool Number(string word, out float value) { return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value); }

    static bool Call(string name, string method, string[] args)
    {
        var go = GameObject.Find(name);
        var targets = go == null ? new object[0] : go.GetComponents<Component>();
        // Static methods are sought on the components' types and on every type in
        // SettingsManager's assembly whose simple name equals name, so a class can be called
        // without any object of that name.
        var types = targets.Select(t => t.GetType()).Concat(typeof(SettingsManager).Assembly.GetTypes().Where(t => t.Name == name));
        // Instance candidates come first, each component's own type before its interfaces, then
        // the static candidates.
        var calls = targets.SelectMany(t => t.GetType().GetInterfaces().Prepend(t.GetType()).Select(type => (target: t, type, flags: BindingFlags.Public | BindingFlags.Instance)))
            .Concat(types.Select(t => (target: (object)null, type: t, flags: BindingFlags.Public | BindingFlags.Static)));
        foreach (var (target, type, flags) in calls)
            foreach (var m in type.GetMethods(flags).Where(m => m.Name == method && m.GetParameters().Length == args.Length))
            {
                // Every word must convert to its parameter's type; one null means this overload is
                // skipped and the next one is tried.
                var values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
                if (values.Contains(null)) continue;
                // An exception thrown inside the called method is printed, and the call still
                // counts as made.
                try { m.Invoke(target, values); }
                catch (TargetInvocationException e) { Host.Print("error " + e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
                // Only the first method whose arguments all convert is invoked.
                return true;
            }
        return false;
    }

    static object Convert(string word, Type type)
    {
        try
        {
            // Enum.Parse here is case-sensitive; a string parameter gets the word itself through
            // ChangeType.
            if (type.IsEnum) return Enum.Parse(type, word);
            // An AudioClip parameter gets a fresh one-second placeholder named after the word.
            if (type == typeof(AudioClip)) return Scenes.Clip(word);
            return System.Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
        }
        catch (Exception) { return null; }
    }
}
