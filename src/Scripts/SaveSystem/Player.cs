/*
 * Loads the saved launcher state at start, or creates the rzz folder and writes the current
 * inspector values when no save exists, then hands control to RMLauncher.AfterStart.
 */
using UnityEngine;
using System.IO;

public class Player : MonoBehaviour
{
    private RMLauncher _launcher;
    public GameObject Target;
    public string Version_Launcher;
    public bool New_Launcher;
    void Start()
    {
        _launcher = Target.GetComponent<RMLauncher>();
        //Load Stato Palyer
        if (File.Exists(_launcher.Launcher_Path + "/VelraRix/rzz/player.rzz") == false)
        {
            Directory.CreateDirectory(_launcher.Launcher_Path + "/VelraRix/rzz");
            SavePlayer();
        }
        else
        {
            // Only reached after the existence check, since SaveSystem.LoadPlayer returns null
            // when the file is missing.
            LoadPlayer();
        }
        _launcher.AfterStart();
    }

    public void SavePlayer()
    {
        SaveSystem.SavePlayer(this);
    }

    public void LoadPlayer()
    {
        PlayerData data = SaveSystem.LoadPlayer(this);
        Version_Launcher = data.Version_Launcher;
        New_Launcher = data.New_Launcher;
    }
}
