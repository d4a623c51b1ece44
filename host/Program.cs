using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part for a phone. It creates the main camera and the AppManager object, then
/// runs frames at 60 per second. Each line of standard input is a touch on a button ("UIIntro.OnGameStartClick",
/// "UIMultiRooms.OnItemSelected 0"), "wait 2.5", "key Escape", "pause" or "resume"; after each line the front view
/// and its visible texts are printed.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Application.persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "save");
        Directory.CreateDirectory(Application.persistentDataPath);

        Launch();
        Print();
        string line;
        while ( Engine.QuitRequested == false && (line = Console.ReadLine()) != null )
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if ( words.Length == 0 )
            {
                continue;
            }
            Console.WriteLine("> " + line);
            try
            {
                Run(words);
            }
            catch ( Exception e )
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
            Print();
        }
    }

    /// <summary>
    /// What the engine does when the app opens: the main camera and the AppManager, then a second of frames.
    /// </summary>
    public static void Launch()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        UnityEngine.Object.DontDestroyOnLoad(camera);
        new GameObject("AppManager").AddComponent<AppManager>();
        Engine.Run(1f);
    }

    //-----------------------------------------------------------------------
    static void Run(string[] words)
    {
        switch ( words[0] )
        {
        case "wait":
            Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
            return;
        case "key":
            Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
            break;
        case "pause":
        case "resume":
            Engine.Pause(words[0] == "pause");
            break;
        default:
            Touch(words);
            break;
        }
        Engine.Run(0.1f);
    }

    //-----------------------------------------------------------------------
    static void Touch(string[] words)
    {
        string[] target = words[0].Split('.');
        Type type = typeof(AppManager).Assembly.GetType(target[0]);
        UnityEngine.Object found = type == null ? null : UnityEngine.Object.FindObjectOfType(type);
        if ( found == null )
        {
            Console.WriteLine("no active " + target[0]);
            return;
        }
        MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == target[1] && m.GetParameters().Length == words.Length - 1);
        if ( method == null )
        {
            Console.WriteLine("no " + words[0] + " with " + (words.Length - 1) + " arguments");
            return;
        }
        object[] args = method.GetParameters()
            .Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, words[i + 1]) : Convert.ChangeType(words[i + 1], p.ParameterType, CultureInfo.InvariantCulture))
            .ToArray();
        method.Invoke(found, args);
    }

    //-----------------------------------------------------------------------
    static void Print()
    {
        UIView front = SingletonMonoBehaviour<UIViewManager>.Instance.GetFrontView();
        Console.WriteLine("[" + (front == null ? "no view" : front.GetType().Name) + "]");
        string texts = string.Join(" | ", UnityEngine.Object.FindObjectsOfType<Text>()
            .Where(t => t.gameObject.activeInHierarchy && string.IsNullOrWhiteSpace(t.text) == false)
            .Select(t => t.text.Replace("\n", " ")));
        Console.WriteLine("  " + texts);
    }
}
