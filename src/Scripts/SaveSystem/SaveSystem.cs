/*
 * Writes and reads PlayerData as JSON in VelraRix/rzz/player.rzz under the Launcher_Path of the
 * RMLauncher on the player's Target.
 */
using UnityEngine;
using System.IO;

public class SaveSystem
{
    public static void SavePlayer(Player player)
    {
        PlayerData data = new PlayerData(player);

        // WriteAllText replaces any earlier save; the rzz folder must already exist, which
        // Player.Start ensures on first run.
        File.WriteAllText(player.Target.GetComponent<RMLauncher>().Launcher_Path + "/VelraRix/rzz/player.rzz", JsonUtility.ToJson(data));
    }

    public static PlayerData LoadPlayer(Player player)
    {

        string path = player.Target.GetComponent<RMLauncher>().Launcher_Path + "/VelraRix/rzz/player.rzz";

        if (File.Exists(path))
        {
            PlayerData data = JsonUtility.FromJson<PlayerData>(File.ReadAllText(path));

            return data;
        }
        else
        {
            return null;
        }
    }
}
