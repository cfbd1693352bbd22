// The start: plays the host's part. It loads the first scene, runs frames until the game reaches
// its title (Main), then follows plain commands read from standard input, one a line:
//   tap NAME [N]    tap the (N-th) active object of that name (a button through its click, a world
//                   object at its place)
//   key escape      press the back key
//   frames N        run N frames
//   scene           print the loaded scene
//   quit            quit the game
// With no input it boots to Main and stops.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>Forgets any earlier run, registers the scenes and loads the first one.</summary>
    public static void Boot()
    {
        Host.Reset();
        Scenes.Register();
        SceneManager.LoadScene("Boot");
    }

    public static bool InScene(SceneName scene) =>
        LoadSceneManager.instance != null && LoadSceneManager.instance.currentSceneName == scene && SceneManager.GetActiveScene().name == scene.ToString();

    public static int Main(string[] args)
    {
        Boot();
        if (!Host.RunUntil(() => InScene(SceneName.Main), 6000))
        {
            Console.Error.WriteLine("The game did not reach the Main scene.");
            return 1;
        }
        Console.WriteLine("> in scene Main");

        string line;
        while (!Host.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            switch (words[0].ToLowerInvariant())
            {
                case "tap":
                    var go = words.Length > 1 ? Find(words[1]) : null;
                    if (go == null) { Console.WriteLine("no active object named " + (words.Length > 1 ? words[1] : "")); break; }
                    Host.Tap(go, CameraFor(go));
                    break;
                case "key":
                    Host.KeyDown(KeyCode.Escape);
                    Host.Frames(3);
                    break;
                case "frames":
                    Host.Frames(words.Length > 1 && int.TryParse(words[1], out int n) ? n : 1);
                    break;
                case "scene":
                    Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("commands: tap NAME [N], key escape, frames N, scene, quit");
                    break;
            }
            // A command that starts a scene load waits for it to end.
            Host.RunUntil(() => !Loading(), 3000);
        }
        if (!Host.quitRequested) Host.Quit();
        Console.WriteLine("> ended in scene " + SceneManager.GetActiveScene().name);
        return 0;
    }

    public static bool Loading() => SceneManager.GetActiveScene().name is "Loading" or "FirstLoading" or "BeforeLoad";

    /// <summary>"NAME" or "NAME N": the N-th active object of that name.</summary>
    public static GameObject Find(string words)
    {
        string[] parts = words.Split(' ');
        int index = parts.Length > 1 && int.TryParse(parts[^1], out int n) ? n : 0;
        string name = index > 0 || parts.Length > 1 && int.TryParse(parts[^1], out _) ? string.Join(" ", parts[..^1]) : words;
        return System.Linq.Enumerable.ElementAtOrDefault(System.Linq.Enumerable.Where(Host.AllGameObjects(), g => g.name == name && g.activeInHierarchy), index);
    }

    /// <summary>The camera that shows an object: its minigame's, its chapter scene's, or the main one.</summary>
    public static Camera CameraFor(GameObject go)
    {
        var mini = go.GetComponentInParent<MinigameBase>();
        if (mini != null) return mini.sceneCam;
        var scene = go.GetComponentInParent<ChapterScene>();
        return scene != null ? scene.sceneCam : Camera.main;
    }
}
