// Plays the Unity engine's part for the game's two levels: builds each level's objects from its behaviours' public
// fields, calls Start and Update, takes typed lines as button clicks and loads the level that the scripts ask for.
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Each index is a level and lists the behaviour types built for it, in order; LoadLevel keeps
    /// that order, so behaviours[0] is MenuManager in level 0 and UIManager in level 1.
    /// </summary>
    static Type[][] levels = { new[] { typeof(MenuManager) }, new[] { typeof(UIManager), typeof(GameController) } };
    //Lo que el juego muestra recien despues
    static string[] hidden = { "mainCanvas", "UIDialog", "otherCharacter", "bigGoat", "playTime", "fadeINChar", "fadeOUTchar", "theEndImg", "endingText" };

    /// <summary>
    /// Public so tests can reach the live scripts; LoadLevel replaces the whole array.
    /// </summary>
    public static MonoBehaviour[] behaviours;
    /// <summary>
    /// Every GameObject made since the last load, in creation order; Look walks this list to
    /// describe the screen.
    /// </summary>
    static List<GameObject> objects;
    /// <summary>
    /// The last snapshot from Look, keyed by object name alone or name plus " sprite", " text" or "
    /// audio i"; Settle compares new frames against it.
    /// </summary>
    static Dictionary<string, string> screen;

    static void Main()
    {
        // Prints what the first level's Update frames changed, then feeds each trimmed input line
        // to Press until ReadLine returns null at end of input.
        Console.Write(LoadLevel(0));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Press(line.Trim()));
        }
    }

    public static string LoadLevel(int index)
    {
        // Cleared before building, because Press reloads whenever this is 0 or more; a value left
        // from the last load would reload the level again on the next button.
        Application.levelToLoad = -1;
        // A new list comes before Build, so New registers only this level's objects.
        objects = new List<GameObject>();
        behaviours = levels[index].Select(Build).ToArray();
        foreach (MonoBehaviour behaviour in behaviours)
        {
            // Start runs for every behaviour before any Update frame.
            behaviour.gameObject.SendMessage("Start");
        }
        // The snapshot comes after Start, so the report below lists only what the Update frames
        // changed.
        screen = Look();
        return "level " + index + "\n" + Settle(null);
    }

    // A button's method with its argument ("TalkTo GATO"), or Fire1 released.
    public static string Press(string line)
    {
        // words[0] is the method name and the rest are its arguments, so "SelectLang -es" gives
        // ["SelectLang", "-es"].
        string[] words = line.Split(' ');
        // Fire1 calls no method; it only runs frames with that button released.
        if (line != "Fire1")
        {
            // The first behaviour in level order that has a matching method wins.
            MonoBehaviour behaviour = behaviours.FirstOrDefault(b => Method(b, words) != null);
            if (behaviour == null)
            {
                return "no button calls " + line + "\n";
            }
            MethodInfo method = Method(behaviour, words);
            // Each word goes through Convert.ChangeType to its parameter's type, so "PlaySong 3"
            // passes 3 to an int parameter; a word that cannot convert throws.
            method.Invoke(behaviour, method.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType)).ToArray());
            // A button that asked for a level switches at once, and the new level's report is
            // returned instead of this level's frames.
            if (Application.levelToLoad >= 0)
            {
                return LoadLevel(Application.levelToLoad);
            }
        }
        // Only Fire1 is passed on as the released button.
        return Settle(line == "Fire1" ? line : null);
    }

    static MethodInfo Method(MonoBehaviour behaviour, string[] words)
    {
        // DeclaredOnly leaves out inherited public methods; a method matches on its name and on
        // having exactly one parameter per word after the name.
        return behaviour.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .FirstOrDefault(m => m.Name == words[0] && m.GetParameters().Length == words.Length - 1);
    }

    static MonoBehaviour Build(Type type)
    {
        GameObject owner = New(type.Name);
        // Two AudioSources go on every behaviour's object before the behaviour, so scripts and
        // Look find them at indices 0 and 1.
        owner.AddComponent<AudioSource>();
        owner.AddComponent<AudioSource>();
        Component behaviour = owner.AddComponent(type);
        // Every public instance field gets a fresh value from Field, chosen by the field's type
        // and named after the field.
        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            field.SetValue(behaviour, Field(field.FieldType, field.Name));
        }
        return (MonoBehaviour)behaviour;
    }

    static object Field(Type type, string name)
    {
        // Sprites and clips get no GameObject, so they never show up in Look on their own.
        if (type == typeof(Sprite) || type == typeof(AudioClip))
        {
            UnityEngine.Object placeholder = (UnityEngine.Object)Activator.CreateInstance(type);
            placeholder.name = name;
            return placeholder;
        }
        GameObject go = New(name);
        // Names in hidden start inactive; all others start active.
        go.SetActive(!hidden.Contains(name));
        if (type == typeof(Text))
        {
            return go.AddComponent<Text>();
        }
        Image image = go.AddComponent<Image>();
        if (type == typeof(Button))
        {
            // A button's sprite is named after the button, so Look reports it and a script
            // swapping the sprite shows as a change.
            image.sprite = new Sprite { name = name };
            Button button = go.AddComponent<Button>();
            button.image = image;
            return button;
        }
        // Any other type gets the GameObject itself.
        return type == typeof(Image) ? image : (object)go;
    }

    static GameObject New(string name)
    {
        GameObject go = new GameObject(name);
        objects.Add(go);
        return go;
    }

    // Runs frames until five in a row change nothing, and tells what changed.
    static string Settle(string button)
    {
        Dictionary<string, string> before = screen;
        // quiet counts frames in a row that changed nothing, and any change sets it back to 0;
        // frames that change, change, then stay put run seven times.
        for (int quiet = 0; quiet < 5; )
        {
            Input.buttonUp = button;
            foreach (MonoBehaviour behaviour in behaviours)
            {
                behaviour.gameObject.SendMessage("Update");
            }
            // Cleared after the first frame, so GetButtonUp sees a release only once.
            Input.buttonUp = button = null;
            Dictionary<string, string> now = Look();
            quiet = now.All(kv => screen.GetValueOrDefault(kv.Key) == kv.Value) ? quiet + 1 : 0;
            screen = now;
        }
        // One "  key: value" line for each entry that differs from the snapshot taken before the
        // first frame.
        return string.Concat(screen.Where(kv => before.GetValueOrDefault(kv.Key) != kv.Value).Select(kv => "  " + kv.Key + ": " + kv.Value + "\n"));
    }

    static Dictionary<string, string> Look()
    {
        Dictionary<string, string> now = new Dictionary<string, string>();
        foreach (GameObject go in objects)
        {
            // Objects sharing a name write to the same keys, so the later one wins.
            now[go.name] = go.activeSelf ? "shown" : "hidden";
            Image image = go.GetComponent<Image>();
            Text text = go.GetComponent<Text>();
            AudioSource[] sources = go.GetComponents<AudioSource>();
            if (image != null && image.sprite != null)
            {
                now[go.name + " sprite"] = image.sprite.name;
            }
            if (text != null)
            {
                // Trimmed so that whitespace alone does not count as a change.
                now[go.name + " text"] = text.text.Trim();
            }
            for (int i = 0; i < sources.Length; i++)
            {
                // Gives keys like "UIManager audio 0" with "plays " and the clip's name, or
                // "stopped " with nothing after it when there is no clip.
                now[go.name + " audio " + i] = (sources[i].isPlaying ? "plays " : "stopped ") + (sources[i].clip == null ? "" : sources[i].clip.name);
            }
        }
        return now;
    }
}
