using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// Each test starts the launcher as example/ does, in a fresh current folder, against stubs/release.
public class LauncherTests : IDisposable
{
    const string VelraRix = "C:/Users/Public/VelraRix/";
    const string Save = VelraRix + "rzz/player.rzz";
    readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    RMLauncher launcher;
    string Server => new Uri(folder + "/release").AbsoluteUri;

    public LauncherTests()
    {
        Directory.CreateDirectory(folder);
        Environment.CurrentDirectory = folder;
    }

    public void Dispose() => Directory.Delete(folder, true);

    static void Publish(string version, [CallerFilePath] string tests = "")
    {
        Process.Start("bash", Path.GetDirectoryName(tests) + "/../stubs/release/publish " + version + " release").WaitForExit();
    }

    string Start(string buttons = "", string server = null)
    {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        launcher = Program.BuildScene(server ?? Server);
        Program.Run(launcher, new StringReader(buttons));
        return output.ToString();
    }

    [Fact]
    public void FirstStartSavesAndShowsGames()
    {
        Publish("1.0");
        Assert.Contains("Launcher_Version: 1.0", Start());
        Assert.Equal("{\"Version_Launcher\":\"1.0\",\"New_Launcher\":false}", File.ReadAllText(Save));
        Assert.True(launcher.Button_Games.activeSelf);
        Assert.False(launcher.New_Versione_Mex.activeSelf);
        Assert.False(File.Exists(VelraRix + "RMLauncher/LauncherVersion.zip"));
        Assert.False(File.Exists(VelraRix + "RMLauncher/VelraRix-main/LauncherVersion.txt"));
    }

    [Fact]
    public void NewerVersionIsOffered()
    {
        Publish("2.0");
        Start();
        Assert.True(launcher.New_Versione_Mex.activeSelf);
        Assert.False(launcher.Button_Games.activeSelf);
    }

    [Fact]
    public void LaterStartLoadsTheSave()
    {
        Directory.CreateDirectory(VelraRix + "rzz");
        File.WriteAllText(Save, "{\"Version_Launcher\":\"1.5\",\"New_Launcher\":false}");
        Publish("1.5");
        Assert.Contains("Launcher_Version: 1.5", Start());
        Assert.True(launcher.Button_Games.activeSelf);
    }

    [Fact]
    public void LinksOpenTheirOwnUrls()
    {
        Publish("1.0");
        string output = Start("WebSite\nNews1\nNews2\nFacebook\nDiscord\nYoutube");
        foreach (string page in new[] { "website", "news1", "news2", "facebook", "discord", "youtube" })
        {
            Assert.Contains("OpenURL " + Server + "/" + page + Environment.NewLine, output);
        }
    }

    [Fact]
    public void NoServerShowsNeitherButton()
    {
        Assert.Contains("failed", Start("", "http://localhost:1"));
        Assert.False(launcher.Button_Games.activeSelf);
        Assert.False(launcher.New_Versione_Mex.activeSelf);
    }
}
