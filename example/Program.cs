// The start: plays the engine's part. It registers and builds the two scenes the game loads, loads Loading,
// and runs the player loop on commands read from standard input (see README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void registerScenes()
    {
        Host.RegisterScene("Loading", LoadingScene.build);
        Host.RegisterScene("Gameplay", GameplayScene.build);
        GameplayScene.registerResources();
    }

    public static void Main()
    {
        registerScenes();
        SceneManager.LoadScene("Loading");
        Host.Step();
        string line;
        while ((line = Console.ReadLine()) != null && run(line))
        {
        }
    }

    /// <summary>
    /// Runs one command line; false on quit.
    /// </summary>
    public static bool run(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        switch (w[0])
        {
            case "wait":
                Host.Run(number(w[1]));
                break;
            case "down":
            case "move":
            case "up":
                Host.SetMouse(new Vector3(number(w[1]), number(w[2]), 0), w[0] == "down", w[0] == "up");
                Host.Step();
                break;
            case "send":
                send(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
                Host.Step();
                break;
            case "show":
                show();
                break;
            case "quit":
                // Unity writes PlayerPrefs to disk when the application quits.
                PlayerPrefs.Save();
                return false;
            default:
                Console.WriteLine("commands: wait SECONDS | down X Y | move X Y | up X Y | send OBJECT METHOD [ARG] | show | quit");
                break;
        }
        return true;
    }

    static float number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// What a button's OnClick or an animation event does: calls METHOD on the object's components that have it.
    /// </summary>
    public static void send(string path, string method, string arg)
    {
        GameObject target = Host.Find(path);
        if (target == null)
        {
            Console.WriteLine("no object " + path);
            return;
        }
        bool found = false;
        // Where no component has METHOD, the GameObject's own public method (SetActive), as an OnClick can call.
        foreach (object component in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(c => c.gameObject == target).Append<object>(target))
        {
            if (component is GameObject && found) break;
            // Parameters after the first are events, left empty as on a button.
            MethodInfo[] methods = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | (component is GameObject ? 0 : BindingFlags.NonPublic))
                .Where(m => m.Name == method && m.GetParameters().Skip(1).All(p => typeof(UnityEventBase).IsAssignableFrom(p.ParameterType))).ToArray();
            MethodInfo info = methods.FirstOrDefault(m => m.GetParameters().Length == (arg == null ? 0 : 1))
                ?? methods.FirstOrDefault(m => m.GetParameters().Length > 0 && (arg != null || !m.GetParameters()[0].ParameterType.IsValueType));
            if (info == null) continue;
            found = true;
            object[] args = info.GetParameters().Select((p, i) => convert(i == 0 ? arg : null, p.ParameterType)).ToArray();
            try
            {
                info.Invoke(component, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
        if (!found) Console.WriteLine("no method " + method + " on " + path);
    }

    static object convert(string arg, Type type)
    {
        if (arg == null) return null;
        if (type == typeof(GameObject)) return Host.Find(arg);
        if (type == typeof(Transform)) return Host.Find(arg).transform;
        if (typeof(Component).IsAssignableFrom(type)) return Host.Find(arg).GetComponent(type);
        if (type.IsValueType || type == typeof(string)) return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        return null;
    }

    static string path(Transform t)
    {
        return t.parent == null ? t.name : path(t.parent) + "/" + t.name;
    }

    /// <summary>
    /// The screen: each Text shown, with its object's path, and the bars' fill.
    /// </summary>
    public static void show()
    {
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text)))
        {
            Console.WriteLine(path(text.transform) + ": " + text.text);
        }
        foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.gameObject.activeInHierarchy))
        {
            Console.WriteLine(path(image.transform) + " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        }
    }
}
