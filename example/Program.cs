/*
 * Drives the menu scene from text input. It builds the scene, advances one second of frames,
 * prints the active hierarchy, then reads commands from standard input until it ends. Each
 * non-blank line is split on spaces. wait, mouse, show and load are handled directly; any other
 * first word names an object, and the first of its components with a matching public method or
 * field is called or set, followed by one frame. A command's exception is printed and the loop
 * goes on, and a change of loaded scene is reported after the command.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the host's part: loads the menu scene, runs its frames at a fixed step and takes typed
/// commands, one a line, until the input ends.
/// </summary>
public static class Program
{
    /// <summary>
    /// Length of each simulated frame in seconds; Wait(1f) advances 20 of them.
    /// </summary>
    const float Step = 0.05f;

    public static void Main()
    {
        MenuScene.Build();
        Wait(1f);
        Show();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            // Remembered before the command so that any command that loads a scene, not only load,
            // is reported afterwards.
            int scene = SceneManager.loadedScene;
            // GetBaseException unwraps the TargetInvocationException that MethodInfo.Invoke wraps
            // around a script's exception, so the script's own error is printed.
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                // As in Unity, a script's exception is logged and play goes on.
                Console.WriteLine(e.GetBaseException());
            }
            if (SceneManager.loadedScene != scene)
                Console.WriteLine("Scene " + SceneManager.loadedScene + " loaded");
        }
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                return;
            case "mouse":
                EngineLoop.Frame(Step, float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                return;
            case "show":
                Show();
                return;
            case "load":
                // Scene 0 is the menu; the duel scene that follows it is not part of these scripts.
                SceneManager.LoadScene(int.Parse(words[1]));
                // Build starts a fresh name table, so the rebuilt scene's Wire calls link only
                // objects made by this rebuild.
                if (SceneManager.loadedScene == 0)
                    MenuScene.Build();
                EngineLoop.Frame(Step);
                return;
        }

        // Objects are addressed by exact name; with duplicates, the first match in
        // EngineLoop.objects is used.
        GameObject target = EngineLoop.objects.FirstOrDefault(o => o.name == words[0]);
        if (target == null)
        {
            Console.WriteLine("No object named " + words[0]);
            return;
        }
        // A one-word command looks up an empty member name, which matches nothing and ends in the
        // No member message.
        string member = words.Length > 1 ? words[1] : "";
        foreach (Component component in target.GetComponents<Component>())
        {
            MethodInfo method = component.GetType().GetMethod(member);
            FieldInfo field = component.GetType().GetField(member);
            if (method != null)
            {
                ParameterInfo[] parameters = method.GetParameters();
                // Each parameter takes the word two places after its index, converted to its type,
                // or its declared default when the line is too short; e.g. PlayFabManager
                // GetPlayerInfoByDisplayName Player1 passes Player1.
                object[] args = parameters.Select((p, i) => i + 2 < words.Length ? Convert(words[i + 2], p.ParameterType) : p.DefaultValue).ToArray();
                method.Invoke(component, args);
            }
            else if (field != null)
                field.SetValue(component, Convert(string.Join(" ", words.Skip(2)), field.FieldType));
            else
                continue;
            // The first component that has the member handles it, and one frame then runs so its
            // effects appear at the next show.
            EngineLoop.Frame(Step);
            return;
        }
        Console.WriteLine("No member " + member + " on " + words[0]);
    }

    /// <summary>
    /// Enums parse by member name, e.g. Joining for CustomRoomPhase. Other types go through
    /// ChangeType with the invariant culture, so decimals always use a dot.
    /// </summary>
    static object Convert(string value, Type type)
    {
        if (type.IsEnum)
            return Enum.Parse(type, value);
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    static void Wait(float seconds)
    {
        // Half a step of slack absorbs float drift in the running sum. Wait(1f) runs exactly 20
        // frames, Wait(0.03f) runs one and Wait(0.02f) runs none.
        for (float waited = 0; waited < seconds - Step / 2; waited += Step)
            EngineLoop.Frame(Step);
    }

    // Prints each object active in the hierarchy with what it shows.
    static void Show()
    {
        // Only objects with no parent start a walk; their children are reached through their
        // transforms.
        foreach (GameObject root in EngineLoop.objects.Where(o => o.transform.parent == null).ToList())
            Show(root.transform, 0);
    }

    static void Show(Transform transform, int depth)
    {
        // An inactive object is skipped along with its whole subtree, even when its children are
        // active themselves.
        if (!transform.gameObject.activeSelf)
            return;
        string shown = transform.gameObject.name;
        Text text = transform.GetComponent<Text>();
        if (text != null)
            shown += ": \"" + text.text + "\"";
        Image image = transform.GetComponent<Image>();
        if (image != null)
            shown += ": fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
        Animator animator = transform.GetComponent<Animator>();
        // Shows the animator's last trigger, e.g. Rise after UIManager.CancelMatchMaking.
        if (animator != null && animator.lastTrigger != null)
            shown += ": " + animator.lastTrigger;
        if (transform.GetComponent<Camera>() != null)
            shown += " at " + transform.position;
        Console.WriteLine(new string(' ', depth * 2) + shown);
        foreach (Transform child in transform)
            Show(child, depth + 1);
    }
}
