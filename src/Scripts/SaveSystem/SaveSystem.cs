using UnityEngine;
using System.IO;

public class SaveSystem
{
    public static void SavePlayer(Player player)
    {
        PlayerData data = new PlayerData(player);

        File.WriteAllText("C:/Users/Public/VelraRix/rzz/player.rzz", JsonUtility.ToJson(data));
    }

    public static PlayerData LoadPlayer()
    {

        string path = "C:/Users/Public/VelraRix/rzz/player.rzz";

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
