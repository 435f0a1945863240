/*
 * Drives a self-updating launcher: once saved state is loaded, it downloads a version zip, reads
 * the last line of LauncherVersion.txt and compares it with the stored launcher version, then
 * shows either an update message or the games button. Accepting the update downloads a full build
 * into VelraRix/temp, sets the saved New_Launcher flag, starts that build elevated and quits. A
 * start that finds New_Launcher set replaces VelraRix/RMLauncher with a fresh download, clears the
 * flag, launches that copy and quits. Player state is saved before each launch of a new copy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;
using System;
using UnityEngine.Networking;

using System.IO.Compression;

using UnityEngine.UI;
using System.IO;

public class RMLauncher : MonoBehaviour
{
    [Header("Extra")]
    public GameObject Target;
    /// <summary>
    /// Player on Target; its Version_Launcher and New_Launcher choose the update path and are what
    /// SavePlayer writes out.
    /// </summary>
    private Player _player;
    public GameObject Button_Games;
    public Transform Loading;
    /// <summary>
    /// Turned on when the temp download begins; Update spins Loading while it is true, and no code
    /// here turns it off.
    /// </summary>
    private bool Start_Loading;
    [Header("Launcher")]
    public string Launcher_Path;
    public string Download_Launch_Version;
    public Text Launcher_Version;
    /// <summary>
    /// Last line of the downloaded LauncherVersion.txt; DownloadNewLauncherVersion saves it as the
    /// new version.
    /// </summary>
    private string inp_ln;
    public string Download_new_Launcher;
    public Slider Patcher;
    UnityWebRequest New_Download;
    public Text Kb;
    public GameObject New_Versione_Mex;
    [Header("Extra Link")]
    public string Web_Site;
    public string News_1;
    public string News_2;
    public string Social_1;
    public string Social_2;
    public string Social_3;
    // Start is called before the first frame update
    void Start()
    {
        Kb.text = "Current Version";
        Screen.SetResolution(1920, 1080, false);
        // Only place _player is set, so AfterStart, called from Player.Start, depends on this
        // having run first.
        _player = Target.GetComponent<Player>();
    }
    public void AfterStart()
    {
        Launcher_Version.text = _player.Version_Launcher;
        if (_player.New_Launcher == true)
        {
            // Recursive delete of the installed copy so DownloadVersion extracts into an empty
            // folder; ExtractToDirectory throws when a target file already exists.
            System.IO.Directory.Delete(Launcher_Path + "/VelraRix/RMLauncher", true);
            StartCoroutine(DownloadVersion());
        }
        else
        {
            // The temp zip comes from DownloadNewLauncherVersion; with the flag clear it is
            // removed with the extracted temp build and any RMLauncher/Launcher.zip left by
            // DownloadVersion.
            if (System.IO.File.Exists(Launcher_Path + "/VelraRix/temp/Launcher.zip") == true)
            {
                System.IO.File.Delete(Launcher_Path + "/VelraRix/temp/Launcher.zip");
                if (System.IO.Directory.Exists(Launcher_Path + "/VelraRix/temp/VelraRix-Test") == true)
                {
                    System.IO.Directory.Delete(Launcher_Path + "/VelraRix/temp/VelraRix-Test", true);
                }

                if (System.IO.File.Exists(Launcher_Path + "/VelraRix/RMLauncher/Launcher.zip") == true)
                {
                    System.IO.File.Delete(Launcher_Path + "/VelraRix/RMLauncher/Launcher.zip");
                }
            }
        }
        // Runs in both branches, so the version check also starts while DownloadVersion is still
        // counting.
        StartCoroutine(DownloadLauncherVersion());
    }
    // Update is called once per frame
    void Update()
    {
        if (Start_Loading == true)
        {
            // Turns -1 degree per frame, so spin speed follows frame rate: 60 fps gives 60 degrees
            // per second.
            Loading.transform.rotation *= Quaternion.Euler(0, 0, -1f);
        }
    }
    IEnumerator DownloadLauncherVersion()
    {
        // The zip is written to disk; on a failed request nothing further runs, leaving both the
        // update message and the games button as they were.
        UnityWebRequest url = new UnityWebRequest(Download_Launch_Version, "GET");
        url.downloadHandler = new DownloadHandlerFile(Launcher_Path + "/VelraRix/RMLauncher/LauncherVersion.zip");
        yield return url.SendWebRequest();
        if (url.result == UnityWebRequest.Result.Success)
        {
            ZipFile.ExtractToDirectory(Launcher_Path + "/VelraRix/RMLauncher/LauncherVersion.zip", Launcher_Path + "/VelraRix/RMLauncher");

            string path = Launcher_Path + "/VelraRix/RMLauncher/VelraRix-main/LauncherVersion.txt";
            ReadTextFile(path);
        }
    }
    void ReadTextFile(string _path)
    {
        StreamReader reader = new StreamReader(_path);
        // Keeps only the last line: a file of "1.0" then "1.1" leaves inp_ln as "1.1"; an empty
        // file leaves inp_ln unchanged.
        while (!reader.EndOfStream)
        {
            inp_ln = reader.ReadLine();
        }
        reader.Close();

        // Plain string inequality, so any different text, older or newer, is offered as an update.
        if (_player.Version_Launcher != inp_ln)
        {
            New_Versione_Mex.SetActive(true);
        }
        else
        {
            _player.Version_Launcher = inp_ln;
            Launcher_Version.text = _player.Version_Launcher;

            Button_Games.SetActive(true);
        }
        StartCoroutine(DeleteCheckVersion());
    }
    IEnumerator DeleteCheckVersion()
    {
        yield return new WaitForSeconds(0.1f);
        // Removing the text file and zip lets the next check extract again without
        // ExtractToDirectory meeting an existing LauncherVersion.txt.
        System.IO.File.Delete(Launcher_Path + "/VelraRix/RMLauncher/VelraRix-main/LauncherVersion.txt");
        System.IO.File.Delete(Launcher_Path + "/VelraRix/RMLauncher/LauncherVersion.zip");
    }
    public void DownloadNewVersion()
    {
        StartCoroutine(DownloadNewLauncherVersion());
    }
    IEnumerator DownloadNewLauncherVersion()
    {
        Loading.gameObject.SetActive(true);
        Start_Loading = true;

        if (System.IO.File.Exists(Launcher_Path + "/VelraRix/temp") == false)
        {
            System.IO.Directory.CreateDirectory(Launcher_Path + "/VelraRix/temp");
        }

        UnityWebRequest url = new UnityWebRequest(Download_new_Launcher, "GET");
        url.downloadHandler = new DownloadHandlerFile(Launcher_Path + "/VelraRix/temp/Launcher.zip");
        New_Download = url;
        yield return url.SendWebRequest();
        if (New_Download.result == UnityWebRequest.Result.Success)
        {
            // The outer archive must contain VelraRix-Test, whose UnityDll.zip and RMLauncher_Data
            // asset zip are then unpacked in place to complete the build.
            ZipFile.ExtractToDirectory(Launcher_Path + "/VelraRix/temp/Launcher.zip", Launcher_Path + "/VelraRix/temp");
            ZipFile.ExtractToDirectory(Launcher_Path + "/VelraRix/temp/VelraRix-Test/UnityDll.zip", Launcher_Path + "/VelraRix/temp/VelraRix-Test");
            ZipFile.ExtractToDirectory(Launcher_Path + "/VelraRix/temp/VelraRix-Test/RMLauncher_Data/sharedassets0.assets.resS.zip", Launcher_Path + "/VelraRix/temp/VelraRix-Test/RMLauncher_Data");

            // Setting the flag makes the next AfterStart delete VelraRix/RMLauncher and reinstall
            // it via DownloadVersion; inp_ln becomes the stored version.
            _player.New_Launcher = true;
            _player.Version_Launcher = inp_ln;

            _player.SavePlayer();

            ProcessStartInfo location = new ProcessStartInfo();
            location.FileName = Launcher_Path + "/VelraRix/temp/VelraRix-Test/RMLauncher.exe";
            location.Arguments = "/c \"" + location.FileName + "\"";
            // The runas verb with shell execute asks Windows to start the new launcher with
            // elevated rights.
            location.Verb = "runas";
            location.UseShellExecute = true;
            Process.Start(location);

            yield return new WaitForSeconds(0.1f);
            Application.Quit();
        }
    }
    IEnumerator DownloadVersion()
    {
        Patcher.maxValue = 100;
        // Slider trace: starting at 0, pass i = 0 matches and the download begins at once; once
        // value and i differ they stay apart, so each later pass only adds 1 and waits a second,
        // for up to 100 passes.
        for (int i = 0; i < Patcher.maxValue; i++)
        {
            if (Patcher.value != i)
            {
                Patcher.value++;
                yield return new WaitForSeconds(1);
            }
            else
            {
                if (System.IO.File.Exists(Launcher_Path + "/VelraRix/RMlauncher") == false)
                {
                    System.IO.Directory.CreateDirectory(Launcher_Path + "/VelraRix/RMlauncher");
                }
                UnityWebRequest url = new UnityWebRequest(Download_new_Launcher, "GET");
                url.downloadHandler = new DownloadHandlerFile(Launcher_Path + "/VelraRix/RMLauncher/Launcher.zip");
                New_Download = url;
                yield return url.SendWebRequest();
                if (New_Download.result == UnityWebRequest.Result.Success)
                {
                    // Same three-step unpack as the temp update, this time into
                    // VelraRix/RMLauncher.
                    ZipFile.ExtractToDirectory(Launcher_Path + "/VelraRix/RMLauncher/Launcher.zip", Launcher_Path + "/VelraRix/RMLauncher");
                    ZipFile.ExtractToDirectory(Launcher_Path + "/VelraRix/RMLauncher/VelraRix-Test/UnityDll.zip", Launcher_Path + "/VelraRix/RMLauncher/VelraRix-Test");
                    ZipFile.ExtractToDirectory(Launcher_Path + "/VelraRix/RMLauncher/VelraRix-Test/RMLauncher_Data/sharedassets0.assets.resS.zip", Launcher_Path + "/VelraRix/RMLauncher/VelraRix-Test/RMLauncher_Data");

                    Kb.text = "Current Version";
                    // Clearing and saving the flag sends the next start down the cleanup branch of
                    // AfterStart instead of reinstalling.
                    _player.New_Launcher = false;
                    _player.SavePlayer();

                    ProcessStartInfo location = new ProcessStartInfo();
                    location.FileName = Launcher_Path + "/VelraRix/RMLauncher/VelraRix-Test/RMLauncher.exe";
                    location.Arguments = "/c \"" + location.FileName + "\"";
                    location.Verb = "runas";
                    location.UseShellExecute = true;
                    Process.Start(location);

                    yield return new WaitForSeconds(0.1f);
                    Application.Quit();
                }
            }
        }
    }
    /// <summary>
    /// Button handlers that open the configured URLs through Application.OpenURL.
    /// </summary>
    public void WebSite()
    {
        Application.OpenURL(Web_Site);
    }
    public void News1()
    {
        Application.OpenURL(News_1);
    }
    public void News2()
    {
        Application.OpenURL(News_2);
    }

    public void Facebook()
    {
        Application.OpenURL(Social_1);
    }
    public void Discord()
    {
        Application.OpenURL(Social_2);
    }
    public void Youtube()
    {
        Application.OpenURL(Social_3);
    }
}
