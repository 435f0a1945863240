// The start, the host's part: it builds the scene as Unity would load it, runs the player loop,
// then clicks the buttons named on standard input, one a line.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // The only argument is the release server's URL; with none, args[0] throws
        // IndexOutOfRangeException.
        Run(BuildScene(args[0]), Console.In);
    }

    // server: the release server's URL.
    public static RMLauncher BuildScene(string server)
    {
        PlayerLoop.NewScene();
        GameObject target = new GameObject("Launcher");
        RMLauncher launcher = target.AddComponent<RMLauncher>();
        Player player = target.AddComponent<Player>();
        // The launcher and the player share one GameObject as Target.
        launcher.Target = player.Target = target;
        player.Version_Launcher = "1.0";
        // Both start hidden, so whichever one is shown afterwards was shown by the launcher; the
        // tests check activeSelf for that.
        launcher.Button_Games = new GameObject("Button_Games") { activeSelf = false };
        launcher.New_Versione_Mex = new GameObject("New_Versione_Mex") { activeSelf = false };
        launcher.Loading = new GameObject("Loading") { activeSelf = false }.transform;
        launcher.Launcher_Version = new GameObject("Launcher_Version").AddComponent<Text>();
        launcher.Kb = new GameObject("Kb").AddComponent<Text>();
        launcher.Patcher = new GameObject("Patcher").AddComponent<Slider>();
        // The Windows folder C:/Users/Public, as a folder of the current one; "./" keeps Mono's Process.Start there.
        launcher.Launcher_Path = "./C:/Users/Public";
        launcher.Download_Launch_Version = server + "/VelraRix-main.zip";
        launcher.Download_new_Launcher = server + "/VelraRix-Test.zip";
        launcher.Web_Site = server + "/website";
        launcher.News_1 = server + "/news1";
        launcher.News_2 = server + "/news2";
        launcher.Social_1 = server + "/facebook";
        launcher.Social_2 = server + "/discord";
        launcher.Social_3 = server + "/youtube";
        return launcher;
    }

    public static void Run(RMLauncher launcher, TextReader buttons)
    {
        // Start runs on every behaviour before any frame. RunFrames returns once no coroutine
        // waits or Quit was called.
        PlayerLoop.Start();
        PlayerLoop.RunFrames();
        string button;
        while (!PlayerLoop.quit && (button = buttons.ReadLine()) != null)
        {
            // Only RMLauncher's own public instance methods count as buttons, matched by exact
            // name. They must take no arguments, since Invoke passes none.
            MethodInfo onClick = typeof(RMLauncher).GetMethod(button, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (onClick == null)
            {
                Console.WriteLine("No button " + button);
                continue;
            }
            onClick.Invoke(launcher, null);
            // Frames run after each click, so the coroutines it started finish before the next
            // line is read.
            PlayerLoop.RunFrames();
        }
    }
}
