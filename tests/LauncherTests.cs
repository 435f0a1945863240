/*
 * Drives the launcher end to end: each test publishes a release with the bash script, builds the
 * scene through Program.BuildScene, feeds button names to Program.Run and checks the captured
 * console output, the save file and which objects are active. The update tests chain helpers, so a
 * later start sees the files that an earlier one left in the same temporary folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// Each test starts the launcher as example/ does, in a fresh current folder, against stubs/release,
// with the launcher's files in a folder of its own.
public class LauncherTests : IDisposable
{
    /// <summary>
    /// These paths are relative to the current folder, so they line up with the Launcher_Path of
    /// ./Launcher that Start sets.
    /// </summary>
    const string VelraRix = "Launcher/VelraRix/";
    const string Save = VelraRix + "rzz/player.rzz";
    readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    RMLauncher launcher;
    string Server => new Uri(folder + "/release").AbsoluteUri;

    public LauncherTests()
    {
        Directory.CreateDirectory(folder);
        // Every relative path, in the tests and in the launcher, resolves inside this folder,
        // since the current directory is process-wide and xUnit runs the tests of one class one at
        // a time.
        Environment.CurrentDirectory = folder;
    }

    public void Dispose() => Directory.Delete(folder, true);

    /// <summary>
    /// CallerFilePath finds the script beside this source file whatever the current folder is, and
    /// waiting for it to exit means the release exists before the launcher asks for it.
    /// </summary>
    static void Publish(string version, [CallerFilePath] string tests = "")
    {
        Process.Start("bash", Path.GetDirectoryName(tests) + "/../stubs/release/publish " + version + " release").WaitForExit();
    }

    string Start(string buttons = "", string server = null)
    {
        StringWriter output = new StringWriter();
        // Everything the stubs print, from text changes to failed downloads, ends up in the
        // returned string.
        Console.SetOut(output);
        // BuildScene starts a new scene, so each call gets a fresh launcher and player loop over
        // whatever files the earlier calls left.
        launcher = Program.BuildScene(server ?? Server);
        launcher.Launcher_Path = "./Launcher";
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
        // Nothing is expected to listen on port 1 of the local host, so the download ends in the
        // stub's failure message.
        Assert.Contains("failed", Start("", "http://localhost:1"));
        Assert.False(launcher.Button_Games.activeSelf);
        Assert.False(launcher.New_Versione_Mex.activeSelf);
    }

    // The update's first step: a copy in VelraRix/temp, started.
    void DownloadNewVersion(string version)
    {
        Publish(version);
        Assert.Contains("Quit", Start("DownloadNewVersion"));
        Assert.True(launcher.Loading.gameObject.activeSelf);
        // The Loading transform starts at the identity rotation, whose Z is 0, so a negative Z
        // shows it was turned.
        Assert.True(launcher.Loading.rotation.value.Z < 0);
        Assert.True(File.Exists(VelraRix + "temp/VelraRix-Test/UnityPlayer.dll"));
        Assert.True(File.Exists(VelraRix + "temp/VelraRix-Test/RMLauncher_Data/sharedassets0.assets.resS"));
        Assert.Equal("{\"Version_Launcher\":\"" + version + "\",\"New_Launcher\":true}", File.ReadAllText(Save));
    }

    // The next start: the real one in VelraRix/RMLauncher, started.
    void Reinstall()
    {
        Assert.Contains("Quit", Start());
        Assert.True(File.Exists(VelraRix + "RMLauncher/VelraRix-Test/UnityPlayer.dll"));
        Assert.Contains("\"New_Launcher\":false", File.ReadAllText(Save));
        Assert.True(launcher.Button_Games.activeSelf);
    }

    [Fact]
    public void DownloadNewVersionInstallsACopyInTemp() => DownloadNewVersion("2.0");

    [Fact]
    public void NextStartReinstalls()
    {
        DownloadNewVersion("2.0");
        Reinstall();
    }

    [Fact]
    public void StartAfterCleansUpAndUpdatesAgain()
    {
        DownloadNewVersion("2.0");
        Reinstall();
        // A third start after the reinstall must leave no archive or unpacked copy behind.
        Start();
        Assert.False(File.Exists(VelraRix + "temp/Launcher.zip"));
        Assert.False(Directory.Exists(VelraRix + "temp/VelraRix-Test"));
        Assert.False(File.Exists(VelraRix + "RMLauncher/Launcher.zip"));
        Assert.True(launcher.Button_Games.activeSelf);
        DownloadNewVersion("3.0");
        Reinstall();
    }

    [Fact]
    public void MissingArchiveKeepsTheLauncher()
    {
        Publish("2.0");
        File.Delete("release/VelraRix-Test.zip");
        string output = Start("DownloadNewVersion");
        Assert.Contains("failed", output);
        Assert.DoesNotContain("Quit", output);
        Assert.Contains("\"New_Launcher\":false", File.ReadAllText(Save));
        // An empty file in place of the archive lets the download itself succeed, and the start
        // after it must still offer the new version.
        File.WriteAllText("release/VelraRix-Test.zip", "");
        Start("DownloadNewVersion");
        Start();
        Assert.True(launcher.New_Versione_Mex.activeSelf);
    }
}
