using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Unity player's frame loop, input and screen: Start once before a behaviour's first update,
/// FixedUpdate at fixed steps of scaled game time, Update every frame; clicks and Escape from typed
/// lines; and on standard output each line of the screen that changed.
/// </summary>
public static class Loop
{
    static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
    static double gameClock, fixedClock;
    static Dictionary<object, string> screen = new Dictionary<object, string>();
    static readonly object canvases = new object();

    public static void Reset()
    {
        started.Clear();
        screen.Clear();
        gameClock = fixedClock = 0;
        Time.timeScale = 1.0f;
        Input.keysDown.Clear();
    }

    public static void Frame(float realDelta)
    {
        gameClock += realDelta * Time.timeScale;
        Time.deltaTime = Time.fixedDeltaTime;
        for (; fixedClock + Time.fixedDeltaTime <= gameClock; fixedClock += Time.fixedDeltaTime)
            Run("FixedUpdate");
        Time.deltaTime = realDelta * Time.timeScale;
        Run("Update");
        Input.keysDown.Clear();
    }

    static void Run(string method)
    {
        MonoBehaviour[] behaviours = GameObject.scene.ToArray().SelectMany(root => root.GetComponentsInChildren<MonoBehaviour>()).ToArray();
        foreach (MonoBehaviour behaviour in behaviours.Where(b => b.enabled))
        {
            if (started.Add(behaviour))
                Call(behaviour, "Start");
            Call(behaviour, method);
        }
    }

    /// <summary>
    /// Finds the method, private or not, the way Unity does, and logs what it throws.
    /// </summary>
    static void Call(MonoBehaviour behaviour, string method)
    {
        for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
        {
            MethodInfo found = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
            if (found != null)
            {
                Catch(() => found.Invoke(behaviour, null));
                return;
            }
        }
    }

    static void Catch(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogError((e is TargetInvocationException ? e.InnerException : e).ToString());
        }
    }

    static Canvas[] Shown()
    {
        return GameObject.scene.SelectMany(root => root.GetComponentsInChildren<Canvas>()).Where(c => c.enabled).ToArray();
    }

    /// <summary>
    /// A typed line: esc presses Escape for the next frame; else the label of a button to click,
    /// taken only while its canvas is shown and it is pressable.
    /// </summary>
    public static void Command(string line)
    {
        if (line.Trim() == "esc")
        {
            Input.keysDown.Add(KeyCode.Escape);
            return;
        }
        Button button = Shown().SelectMany(c => c.GetComponentsInChildren<Button>())
            .FirstOrDefault(b => b.interactable && string.Equals(Label(b), line.Trim(), StringComparison.OrdinalIgnoreCase));
        if (button == null)
            Console.WriteLine("nothing to press: " + line);
        else
            Catch(button.onClick.Invoke);
    }

    static string Label(Button button)
    {
        return button.GetComponentInChildren<Text>().text;
    }

    /// <summary>
    /// Prints each line of what the screen shows that is new or changed since the last call.
    /// </summary>
    public static void Show()
    {
        Canvas[] shown = Shown();
        List<KeyValuePair<object, string>> now = new List<KeyValuePair<object, string>>();
        now.Add(new KeyValuePair<object, string>(canvases, "screen: " + string.Join(" + ", shown.Select(c => c.gameObject.name))));
        foreach (Component component in shown.SelectMany(c => c.GetComponentsInChildren<Component>()))
        {
            string line = Describe(component);
            if (line != null)
                now.Add(new KeyValuePair<object, string>(component, line));
        }
        foreach (GameObject root in GameObject.scene.Where(r => r.name.EndsWith("(Clone)")))
        {
            Animation animation = root.GetComponentInChildren<Animation>();
            now.Add(new KeyValuePair<object, string>(root, root.name + " near " + Near(root.transform.position) + (animation != null ? " " + animation.playing : "")));
        }
        foreach (KeyValuePair<object, string> item in now.Where(i => !screen.TryGetValue(i.Key, out string before) || before != i.Value))
            Console.WriteLine(item.Value);
        screen = now.ToDictionary(i => i.Key, i => i.Value);
    }

    /// <summary>
    /// To the nearest ten units, so that a moving object shows every ten units it covers.
    /// </summary>
    static string Near(Vector3 position)
    {
        return new Vector3(MathF.Round(position.x / 10) * 10, MathF.Round(position.y / 10) * 10, MathF.Round(position.z / 10) * 10).ToString();
    }

    static string Describe(Component component)
    {
        bool label = component.transform.parent != null && component.transform.parent.GetComponent<Button>() != null;
        string name = component.gameObject.name;
        if (component is Button button)
            return "button " + Label(button) + (button.interactable ? ": pressable" : ": not pressable");
        if (component is Text text && !label)
            return name + ": " + (text.enabled && text.color.a > 0 ? text.text : "(hidden)");
        if (component is Image image && component.GetComponent<Button>() == null)
            return name + " image: " + (image.enabled && image.color.a > 0 ? image.sprite?.name : "(hidden)");
        if (component is Slider slider)
            return name + ": " + slider.value;
        return null;
    }
}
