/*
 * Stores user progress as JSON in PlayerPrefs under the current working directory as the key; Read
 * returns a new level 1 record when nothing is stored.
 */
using System.IO;
using UnityEngine;

public class UserPrefs
{
    public int level = 1;

    public void Save()
    {
        var str = JsonUtility.ToJson(this);
        var key = Directory.GetCurrentDirectory();
        PlayerPrefs.SetString(key, str);
    }
    
    public static UserPrefs Read()
    {
        var key = Directory.GetCurrentDirectory();
        var str = PlayerPrefs.GetString(key, string.Empty);
        if (string.IsNullOrEmpty(str))
        {
            return new UserPrefs();
        }

        return JsonUtility.FromJson<UserPrefs>(str);
    }
}
