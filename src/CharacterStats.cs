/*
 * Holds per-character stat tables, loaded once from an encrypted JSON file, and tracks each
 * character's level in PlayerPrefs. LoadData fills player from the persistent-data copy if it
 * exists, otherwise from the bundled resource, with one string row per character. GetCharacterData
 * reads one level's stats out of a row. SetLevel raises a stored level up to its cap, then saves
 * unit info and may unlock an achievement. Rows must be loaded before GetCharacterData or
 * SaveInitData is called.
 */
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;
using MiniJSON;
using Lion;

public static class CharacterStats
{
    public const int MaxPlayer = 7;
    public const int MaxStats = 7;

    /// <summary>
    /// Level caps by character index. The highest reachable stored level is the cap minus one, so 0
    /// to 29 for index 0 and 0 to 19 for the rest.
    /// </summary>
    public static int[] PlayerMaxLevel = new int[MaxPlayer] { 30, 20, 20, 20, 20, 20, 20 };

    /// <summary>
    /// Each row starts with the character's ID, followed by seven stat strings per level;
    /// GetCharacterData gives the offsets.
    /// </summary>
    public static string[][] player = new string[MaxPlayer][];

    /// <summary>
    /// Serves as the keys of the JSON object and of the level entries in PlayerPrefs, by character
    /// index. LoadData reads entry i under playerID[i].
    /// </summary>
    static string[] playerID = new string[] { 
        "8(?Uuj",
        ",?.",
        "%,7Iu",
        ")'2Iiv",
        " 9.Qqn",
        ". 7Jdl1",
        "</.Xo"
    };
    /// <summary>
    /// Is Data loaded?
    /// </summary>
    public static bool isLoad = false;

    /// <summary>
    /// Data file Url.
    /// </summary>
    static string fileURL;
    /// <summary>
    /// Data file Name.
    /// </summary>
    static string initFileName = "_systemData";

    static EncyptUtil en = new EncyptUtil();

    /// <summary>
    /// Loads JSON data.
    /// </summary>
    public static void LoadData(System.Action OnComplete = null)
    {
        // The flag is set before reading, so a second call only runs OnComplete, even if the first
        // one threw.
        if (isLoad) { if (OnComplete != null) OnComplete(); return; }
        isLoad = true;

        fileURL = Application.persistentDataPath + "/";

        //파일 있는지 체크.
        if (File.Exists(fileURL + initFileName + ".txt"))
        {
            // 읽어서 객체 복구
            string JsonString = File.ReadAllText(fileURL + initFileName + ".txt");
            Dictionary<string, object> sObject = (Dictionary<string, object>)Json.Deserialize(en.DescryptString(JsonString));

            // The entry count drives the loop, in both branches. A file with more than MaxPlayer
            // entries runs past playerID and throws, an entry absent for playerID[i] throws, and
            // fewer entries leave the later rows null.
            for (int i = 0; i < sObject.Count; i++)
            {
                List<System.Object> spr = (List<System.Object>)sObject[playerID[i]];
                player[i] = new string[spr.Count];
                for (int j = 0; j < spr.Count; j++)
                {
                    player[i][j] = spr[j].ToString();
                }
            }
        }
        else
        {
            // 리소스폴더 객체 불러오기.
            TextAsset textFile = (TextAsset)Resources.Load("Data/" + initFileName);
            Dictionary<string, object> sObject = (Dictionary<string, object>)Json.Deserialize(en.DescryptString(textFile.text));

            for (int i = 0; i < sObject.Count; i++)
            {
                List<System.Object> spr = (List<System.Object>)sObject[playerID[i]];
                player[i] = new string[spr.Count];
                for (int j = 0; j < spr.Count; j++)
                {
                    player[i][j] = spr[j].ToString();
                }
            }
        }

        if (OnComplete != null)
        {
            OnComplete();
        }
    }

    /// <summary>
    /// Saves JSON data.
    /// </summary>
    public static void SaveInitData()
    {
        // Writes under Application.dataPath, not the persistent-data path that LoadData reads
        // from.
        fileURL = Application.dataPath + "/";

        Dictionary<string, string[]> saveObject = new Dictionary<string, string[]>();
        for (int i = 0; i < player.Length; i++)
        {
            // Rows are keyed by their first field. Every row must be loaded and the first fields
            // must differ, or Add throws.
            saveObject.Add(player[i][0], player[i]);
        }

        if (File.Exists(fileURL + initFileName + ".txt"))
        {
            File.Delete(fileURL + initFileName + ".txt");
        }
        File.WriteAllText(fileURL + initFileName + ".txt", en.EncryptString(Json.Serialize(saveObject)));

        Debug.Log("SaveComplete : " + fileURL + initFileName + ".txt");
    }

    /// <summary>
    /// Raises the level only below the cap, but saves unit info either way.
    /// </summary>
    public static void SetLevel(string type)
    {
        if (isPossibleLevelUp(type))
        {
            // Stored levels are encrypted text, so the value is decrypted, parsed, incremented and
            // re-encrypted; for example, a stored 4 becomes 5.
            PlayerPrefs.SetString(type + "Lv", TextMeshExtension.Encryption((int.Parse(TextMeshExtension.Descryption(GetLevel(type))) + 1).ToString()));
        }

        MonoSingleton<GameDataManager>.inst.Save_Units_Info();

        // Counts characters 1 to 6 (index 0 is skipped) that are at their top level. Achievement 6
        // is reported only when all six are.
        int MaxLevelCount = 0;
        for (int i = 0; i < CharacterStats.MaxPlayer - 1; i++)
        {
            int playerLevel = int.Parse(TextMeshExtension.Descryption(GetLevel(CharacterStats.playerID[i + 1])));

            if (playerLevel >= CharacterStats.PlayerMaxLevel[i + 1] - 1)
            {
                MaxLevelCount++;
            }
        }
        if (MaxLevelCount >= 6)
        {
            MonoSingleton<GoogleService>.inst.Achievement_Complete(6);
        }
    }

    public static void InitLevel(string type)
    {
        PlayerPrefs.SetString(type + "Lv", TextMeshExtension.Encryption("0"));
    }

    public static string GetLevel(string type)
    {
        return PlayerPrefs.GetString(type + "Lv", TextMeshExtension.Encryption("0"));
    }

    /// <summary>
    /// A type that matches no playerID entry returns true, so an unknown type is never capped.
    /// </summary>
    public static bool isPossibleLevelUp(string type)
    {
        for (int i = 0; i < CharacterStats.MaxPlayer; i++)
        {
            if (type == CharacterStats.playerID[i])
            {
                if (int.Parse(TextMeshExtension.Descryption(GetLevel(type))) >= CharacterStats.PlayerMaxLevel[i] - 1)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public static CharData GetCharacterData(string type, int level)
    {
        CharData charData = new CharData();

        for (int i = 0; i < player.Length; i++)
        {
            if (type == player[i][0])
            {
                // Level n's stats sit at offsets 1+7n to 7+7n of the row; for example, level 2
                // reads indices 15 to 21. A type with no row yields null.
                charData.dataLevel = player[i][1 + level * CharacterStats.MaxStats];
                charData.dataMaxHP = player[i][2 + level * CharacterStats.MaxStats];
                charData.dataAttackDamage = player[i][3 + level * CharacterStats.MaxStats];
                charData.dataArrowDamage = player[i][4 + level * CharacterStats.MaxStats];
                charData.dataAttackdelayTime = player[i][5 + level * CharacterStats.MaxStats];
                charData.dataShotdelayTime = player[i][6 + level * CharacterStats.MaxStats];
                charData.dataPrice = player[i][7 + level * CharacterStats.MaxStats];

                return charData;
            }
        }

        return null;
    }
}
