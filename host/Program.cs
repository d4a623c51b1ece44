using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part for a phone. It creates the main camera and the AppManager object, then
/// runs frames at 60 per second. Each line of standard input is a touch on a button ("UIIntro.OnGameStartClick",
/// "UIMultiRooms.OnItemSelected 0"), "wait 2.5", "key Escape", "pause", "resume", "drag X1 Y1 X2 Y2" (a finger
/// pressed, moved and released) or "hit N" (the physics' part of the roll); after each line the front view and its
/// visible texts are printed. A map scene gets the one thing of it that the code needs: the lane floor.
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
        SceneManager.sceneLoaded += OnSceneLoaded;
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
        case "drag":
            float[] points = words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
            Drag(points[0], points[1], points[2], points[3]);
            break;
        case "hit":
            Hit(int.Parse(words[1]));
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

    /// <summary>
    /// A finger pressed at (x1, y1), moved to (x2, y2) over five frames and released.
    /// </summary>
    public static void Drag(float x1, float y1, float x2, float y2)
    {
        for ( int i = 0; i <= 5; i++ )
        {
            Engine.SetMouse(Vector3.Lerp(new Vector3(x1, y1, 0f), new Vector3(x2, y2, 0f), i / 5f), true);
            Engine.Tick();
        }
        Engine.SetMouse(new Vector3(x2, y2, 0f), false);
        Engine.Tick();
    }

    /// <summary>
    /// The physics engine's part of the roll in flight: the ball touches the first standing pin and that many
    /// standing pins fall; with none it runs into the lane's end.
    /// </summary>
    public static void Hit(int pins)
    {
        BallController ball = UnityEngine.Object.FindObjectOfType<BallController>();
        if ( ball == null || ball.GetComponent<Rigidbody>().velocity == Vector3.zero )
        {
            Console.WriteLine("no ball rolling");
            return;
        }
        PinController[] standing = UnityEngine.Object.FindObjectsOfType<PinController>().OrderBy(p => p.PinNumber).ToArray();
        if ( pins == 0 )
        {
            BoxCollider end = new GameObject("End").AddComponent<BoxCollider>();
            ball.SendMessage("OnTriggerEnter", end);
            UnityEngine.Object.Destroy(end.gameObject);
            return;
        }
        foreach ( PinController pin in standing.Take(pins) )
        {
            pin.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        }
        ball.SendMessage("OnCollisionEnter", new Collision(standing[0].GetComponent<Collider>()));
    }

    /// <summary>
    /// The lane floor of a map scene (every scene but "Clear"), on layer "StageFloor" under the ball's path.
    /// </summary>
    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if ( scene.name == "Clear" )
        {
            return;
        }
        GameObject floor = new GameObject("StageFloor");
        floor.layer = LayerMask.NameToLayer("StageFloor");
        BoxCollider box = floor.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, -0.05f, 9f);
        box.size = new Vector3(1.06f, 0.1f, 20f);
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
