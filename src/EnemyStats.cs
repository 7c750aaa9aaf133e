/*
 * Loads per-enemy stat rows once from an encrypted JSON file into the static enemy table, and
 * looks them up by encrypted enemy ID. LoadData prefers the persistent-data copy, where each of
 * the 40 IDs gets a row and missing entries fall back to zeroed stats. Otherwise it reads the
 * bundled resource entry by entry. GetCharacterData returns fixed stats for an empty type, a row's
 * stats for a known ID, or an unfilled EnemyData with a warning. SaveInitData writes the table
 * back out, keyed by each row's ID.
 */
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;
using MiniJSON;
using Lion;

public class EnemyStats : MonoBehaviour
{
    /// <summary>
    /// Number of rows. It matches the count of names in enemyID, whose index is the row index.
    /// </summary>
    public const int unitMax = 40;
    /// <summary>
    /// Fields per row: encrypted ID, then max HP, attack damage, arrow damage, attack delay and
    /// point value.
    /// </summary>
    public const int statsMax = 6;

    public static string[][] enemy = new string[unitMax][];

    static string[] enemyID = new string[] {
        "SkelArcher_00",
        "SkelArcher_01",
        "SkelArcher_02",
        "SkelArcher_03",
        "SkelArcher_04",
        "SkelArcher_05",
        "SkelArcher_06",
        "SkelArcher_07",
        "SkelArcher_08",
		"SkelArcher_09",
		
		"Skeleton_00",
        "Skeleton_01",
        "Skeleton_02",
        "Skeleton_03",
        "Skeleton_04",
        "Skeleton_05",
        "Skeleton_06",
        "Skeleton_07",
        "Skeleton_08",
        "Skeleton_09",
        "Skeleton_10",
        "Skeleton_11",
        "Skeleton_12",
        "Skeleton_13",
        "Skeleton_14",
        "Skeleton_15",
        "Skeleton_16",
        "Skeleton_17",
        "Skeleton_18",
        "Skeleton_19",
        "Skeleton_20",
        "Skeleton_21",
        "Skeleton_22",
        "Skeleton_Dog",
        "Skeleton_DogUp",
        "Skeleton_Zombie",
        "Skeleton_Healer",
        "Skeleton_King",
        "Skeleton_Dragon",

		"SkelArcher_10",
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
    static string initFileName = "_skeldata";

    static EncyptUtil en = new EncyptUtil();

    /// <summary>
    /// Loads JSON data.  
    /// </summary>
	public static void LoadData(System.Action OnComplete = null)
	{
		if (isLoad) { if (OnComplete != null) OnComplete(); return; } 
		isLoad = true;

		fileURL = Application.persistentDataPath + "/";

        //파일 있는지 체크.
        if (File.Exists(fileURL + initFileName + ".txt"))
        {
            // 읽어서 객체 복구
            string JsonString = File.ReadAllText(fileURL + initFileName + ".txt");
            Dictionary<string, object> sObject = (Dictionary<string, object>)Json.Deserialize(en.DescryptString(JsonString));

            for (int i = 0; i < unitMax; i++)
            {
                enemy[i] = new string[statsMax];

                // Keys in the file are the encrypted IDs, so the lookup encrypts enemyID[i] first.
                if (sObject.ContainsKey(TextMeshExtension.Encryption(enemyID[i])))
                {
                    List<System.Object> spr = (List<System.Object>)sObject[TextMeshExtension.Encryption(enemyID[i])];

                    for (int j = 0; j < statsMax; j++)
                    {
                        // Only the first statsMax items are copied; an entry shorter than that
                        // throws.
                        enemy[i][j] = spr[j].ToString();
                    }
                }
                else
                {
                    // A missing ID still gets a row holding the encrypted ID and encrypted zeros,
                    // so GetCharacterData finds it.
                    enemy[i][0] = TextMeshExtension.Encryption(enemyID[i]);
                    for (int j = 1; j < statsMax; j++)
                    {
                        enemy[i][j] = TextMeshExtension.Encryption("0");
                    }
                }
            }
        }
        else
        {
            // 리소스폴더 객체 불러오기.
            TextAsset textFile = (TextAsset)Resources.Load("Data/" + initFileName);
            Dictionary<string, object> sObject = (Dictionary<string, object>)Json.Deserialize(en.DescryptString(textFile.text));

            // Here the loop follows the entry count. The file must hold entries for the first
            // Count IDs in enemyID order, and the rows after them stay null.
            for (int i = 0; i < sObject.Count; i++)
            {
                List<System.Object> spr = (List<System.Object>)sObject[TextMeshExtension.Encryption(enemyID[i])];
                enemy[i] = new string[spr.Count];
                for (int j = 0; j < spr.Count; j++)
                {
                    enemy[i][j] = spr[j].ToString();
                }
            }
        }

        if(OnComplete!=null)
        {
            OnComplete();
        }
    }

    /// <summary>
    /// Saves JSON data.
    /// </summary>
    public static void SaveInitData()
    {
        fileURL = Application.dataPath + "/";
        Dictionary<string, string[]> saveObject = new Dictionary<string, string[]>();

        for (int i = 0; i < enemy.Length; i++)
        {
            saveObject.Add(enemy[i][0], enemy[i]);
        }

        if (File.Exists(fileURL + initFileName + ".txt"))
        {
            File.Delete(fileURL + initFileName + ".txt");
        }
        File.WriteAllText(fileURL + initFileName + ".txt", en.EncryptString(Json.Serialize(saveObject)));

        Debug.Log("SaveComplete : " + fileURL + initFileName + ".txt");
    }

    public static EnemyData GetCharacterData(string type)
    {
        EnemyData enemyData;

        enemyData = new EnemyData();

        // An empty type gets fixed encrypted stats without touching the table; for example, max HP
        // 10000 and point value 10.
        if (type == string.Empty)
        {
            enemyData.dataMaxHP = TextMeshExtension.Encryption("10000");
            enemyData.dataArrowDamage = TextMeshExtension.Encryption("1");
            enemyData.dataAttackDamage = TextMeshExtension.Encryption("1");
            enemyData.dataAttackdelayTime = TextMeshExtension.Encryption("1");
            enemyData.dataPoint = TextMeshExtension.Encryption("10");

            return enemyData;
        }

        for (int i = 0; i < enemy.Length; i++)
        {
            // type is compared with the stored encrypted ID, so callers pass the encrypted name. A
            // null row left by a short resource file throws here.
            if (type == enemy[i][0])
            {
                enemyData.dataMaxHP = enemy[i][1];
                enemyData.dataAttackDamage = enemy[i][2];
                enemyData.dataArrowDamage = enemy[i][3];
                enemyData.dataAttackdelayTime = enemy[i][4];
                enemyData.dataPoint = enemy[i][5];

                return enemyData;
            }
        }

        // The type is decrypted only for the log. The returned object keeps whatever EnemyData's
        // constructor set.
        Debug.LogWarning("not Found " + TextMeshExtension.Descryption(type) + "!");

        return enemyData;
    }
}
