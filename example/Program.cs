// The example that does the host's part of Unity (its editor and player), which is not rebuilt here:
// it builds each scene that SceneManager.LoadScene names and registers the prefabs that the scripts load
// (what Unity's scene and prefab files hold), runs 60 frames a second, and turns the player's typed
// commands into the clicks, drags, typed text and arrow hits that Unity's input and physics would deliver.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class Game
{
    // scene name -> builder, and the prefabs' registrations: each scene's file adds its own in a
    // static method named register...
    static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    static readonly List<Action> prefabs = new List<Action>();

    static Game()
    {
        foreach (MethodInfo register in typeof(Game).GetMethods(BindingFlags.Static | BindingFlags.NonPublic))
            if (register.Name.StartsWith("register")) register.Invoke(null, null);
    }
    static readonly List<string> output = new List<string>();
    static Dictionary<string, string> shownTexts = new Dictionary<string, string>();
    static string shownScene;

    static void Main()
    {
        Console.Write(start());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            Console.Write(run(line));
        }
    }

    // starts the game at its first scene; returns what the player sees
    public static string start(string firstScene = "StartScene")
    {
        Host.Reset();
        Host.online = true;
        Host.output = output.Add;
        Host.sceneNames = scenes.Keys.ToArray();
        Host.sceneBuilder = name =>
        {
            Action build;
            if (scenes.TryGetValue(name, out build)) build();
            else output.Add("no scene " + name);
        };
        foreach (Action register in prefabs) register();
        shownTexts = new Dictionary<string, string>();
        shownScene = null;
        UnityEngine.SceneManagement.SceneManager.LoadScene(firstScene);
        Host.Frame();
        return report();
    }

    // one command of the player; returns what changed on screen and what was logged or opened
    public static string run(string command)
    {
        string[] words = command.Trim().Split(' ');
        string path = words.Length > 1 ? words[1] : null;
        try
        {
            Host.StartNew();   // as in Unity, a new scene's and object's scripts start before input reaches them
            switch (words[0])
            {
                case "click": click(find(path)); break;
                case "drag": drag(find(path), num(words[2]), num(words[3]), num(words[4]), num(words[5])); break;
                case "type": find(path).transform.GetComponentInChildren<Text>().text = string.Join(" ", words.Skip(2)); Host.Frame(); break;
                case "wait": Host.Wait(num(words[1])); break;
                case "hit": hit(find(path)); break;
                case "show": return show(path);
                default: output.Add("commands: click PATH | drag PATH X1 Y1 X2 Y2 | type PATH TEXT | wait SECONDS | hit PATH | show [PATH]"); break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
        {
            output.Add(e.Message);
        }
        catch (Exception e)
        {
            output.Add("exception: " + e.GetType().Name + ": " + e.Message);   // as Unity logs a script's exception
        }
        return report();
    }

    static float num(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static GameObject find(string path)
    {
        GameObject go = path == null ? null : GameObject.Find(path);
        if (go == null) throw new ArgumentException("nothing at " + path);
        return go;
    }

    // a press and release on the object: its Button, ButtonLurchController or EventTrigger, and what
    // reads the mouse (Input) sees the press at the object's position
    static void click(GameObject go)
    {
        Host.mousePosition = go.transform.position;
        Host.mouseDown = true;
        fire(go, EventTriggerType.PointerDown);
        Host.Frame();
        if (go == null) return;
        Host.mouseUp = true;
        fire(go, EventTriggerType.PointerClick);
        Button button = go.GetComponent<Button>();
        if (button != null && button.interactable) button.onClick.Invoke();
        Host.Frame();
    }

    static void fire(GameObject go, EventTriggerType type)
    {
        EventTrigger trigger = go.GetComponent<EventTrigger>();
        if (trigger == null) return;
        foreach (EventTrigger.Entry entry in trigger.triggers.ToArray())
            if (entry.eventID == type) entry.callback.Invoke(null);
    }

    // press, move and release on the aiming console, at points relative to the console
    static void drag(GameObject console, float x1, float y1, float x2, float y2)
    {
        DragConsoleController drag = console.transform.GetComponentInChildren<DragConsoleController>();
        if (drag == null) drag = console.transform.GetComponentInParent<DragConsoleController>();
        Vector3 at = console.transform.position;
        Host.mousePosition = at + new Vector3(x1, y1);
        drag.startDrag();
        Host.Frame();
        for (int i = 1; i <= 10; i++)
        {
            Host.mousePosition = at + Vector3.Lerp(new Vector3(x1, y1), new Vector3(x2, y2), i / 10f);
            drag.Dragging();
            Host.Frame();
        }
        drag.stopDrag();
        Host.Wait(0.2f);
    }

    // the newest flying arrow (or, when none flies, the next one shot within 5 s) hits the collider at the
    // object, as Unity's physics would deliver it; the project's layer collision matrix keeps an arrow off its
    // own side's stickmen (ArrowA off StickmanA, ArrowB off StickmanB)
    static void hit(GameObject target)
    {
        Collider2D collider = target.GetComponent<Collider2D>();
        string side = target.layer == LayerMask.NameToLayer("StickmanA") ? "ArrowA" : target.layer == LayerMask.NameToLayer("StickmanB") ? "ArrowB" : null;
        Func<ArrowController> newest = () => UnityEngine.Object.FindObjectsOfType<ArrowController>()
            .LastOrDefault(a => a.status == ArrowController.ArrowStatus.simulating && (side == null || a.gameObject.layer != LayerMask.NameToLayer(side)));
        ArrowController arrow = newest();
        for (int i = 0; i < 300 && collider != null && arrow == null; i++, arrow = newest()) Host.Frame();
        if (collider == null || arrow == null) throw new ArgumentException("no " + (collider == null ? "collider at " + target.name : "flying arrow"));
        Collider2D arrowCollider = arrow.GetComponent<Collider2D>();
        arrow.transform.position = target.transform.position;
        if (collider.isTrigger)
        {
            Host.SendTrigger(target, arrowCollider, true);
            Host.SendTrigger(arrow.gameObject, collider, true);
            Host.Frame();
            if (target != null) Host.SendTrigger(target, arrowCollider, false);
            if (arrow != null) Host.SendTrigger(arrow.gameObject, collider, false);
        }
        else
        {
            Vector2 velocity = arrow.GetComponent<Rigidbody2D>().velocity;
            Host.SendCollision(arrow.gameObject, collider, target.transform.position, velocity);
            Host.SendCollision(target, arrowCollider, target.transform.position, -velocity);
        }
        Host.Frame();
    }

    // the texts on screen (under PATH), then the objects there that a command acts on, as that command
    static string show(string path)
    {
        var lines = texts().Where(t => path == null || t.Key.StartsWith(path)).Select(t => t.Key + ": " + t.Value)
            .Concat(acts<Button>("click", path)).Concat(acts<EventTrigger>("click", path)).Concat(acts<ButtonLurchController>("click", path))
            .Concat(acts<DragConsoleController>("drag", path)).Concat(acts<InputField>("type", path)).Concat(acts<Collider2D>("hit", path)).Distinct();
        return string.Join("", lines.Select(l => l + "\n")) + report();
    }

    // "command PATH" for each active T under path (an arrow is what hits, not a target)
    static IEnumerable<string> acts<T>(string command, string path) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.GetComponentInParent<ArrowController>() == null)
            .Select(c => pathOf(c.transform)).Where(p => path == null || p.StartsWith(path)).Select(p => command + " " + p);
    }

    static Dictionary<string, string> texts()
    {
        var found = new Dictionary<string, string>();
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            found[unique(found, pathOf(text.transform))] = text.text;
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
            found[unique(found, pathOf(label.transform))] = label.text;
        return found;
    }

    // copies of one object (a list's items) share a path: the second shows as "PATH #2", and so on
    static string unique(Dictionary<string, string> found, string path)
    {
        string key = path;
        for (int n = 2; found.ContainsKey(key); n++) key = path + " #" + n;
        return key;
    }

    public static string pathOf(Transform t)
    {
        return t.parent == null ? t.name : pathOf(t.parent) + "/" + t.name;
    }

    // what changed since the last report: the scene, the texts, the lines logged or opened
    static string report()
    {
        var lines = new List<string>();
        string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        if (scene != shownScene) lines.Add("scene: " + scene);
        shownScene = scene;
        Dictionary<string, string> now = texts();
        foreach (var t in now)
        {
            string before;
            if (!shownTexts.TryGetValue(t.Key, out before) || before != t.Value) lines.Add(t.Key + ": " + t.Value);
        }
        shownTexts = now;
        lines.AddRange(output);
        output.Clear();
        return string.Join("", lines.Select(l => l + "\n"));
    }

    // a small helper for the builders: an object with its components, under a parent, in a line
    public static GameObject make(string name, GameObject parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent.transform);
        foreach (Type type in components) go.AddComponent(type);
        return go;
    }

    public static T make<T>(string name, GameObject parent, params Type[] more) where T : Component
    {
        return make(name, parent, new[] { typeof(T) }.Concat(more).ToArray()).GetComponent<T>();
    }

    public static Text label(string name, GameObject parent, string text = "")
    {
        Text label = make<Text>(name, parent);
        label.text = text;
        return label;
    }

    // a text that UITextLanguageUpdate fills from the language file
    public static Text languageText(string name, GameObject parent, string textID)
    {
        Text text = label(name, parent);
        text.gameObject.AddComponent<UITextLanguageUpdate>().textID = textID;
        return text;
    }

    // a button (with its language text when it has one) that calls onClick
    public static GameObject button(string name, GameObject parent, string textID, UnityAction onClick, params Type[] more)
    {
        GameObject b = make(name, parent, new[] { typeof(Image), typeof(Button) }.Concat(more).ToArray());
        if (textID != null) languageText("Text", b, textID);
        if (onClick != null) b.GetComponent<Button>().onClick.AddListener(onClick);
        return b;
    }
}
