/*
 * Holds shop weapon stats in a static table. LoadData fills it once from the saved persistent file
 * if present or else from the bundled resource. GetWeaponData reads one level's stats by id.
 * SaveInitData writes the table back out as encrypted JSON.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using Lion;
using System.Xml.Serialization;
using JsonDictionary = System.Collections.Generic.Dictionary<string, object>;
using JsonArray = System.Collections.Generic.List<object>;
using MiniJSON;

/// <summary>
/// One level's stats as the stored strings.
/// </summary>
public class WeaponDataArr
{
    public string id;
    public string level;
    public string damage;
    public string price;
}

public class WeaponData : MonoBehaviour
{
    public const int weaponMax = 10;
    public const int weaponStats = 3;

    /// <summary>
    /// Row layout: index 0 is the encrypted id, then level, damage and price for each level. Row
    /// length comes from the loaded data.
    /// </summary>
    public static string[][] weapon = new string[weaponMax][];    // 상점 무기 정보

    public static bool isLoad = false;
    static string fileURL;
    static string initFileName = "_weapondata";
    static EncyptUtil en = new EncyptUtil();

    static string[] weaponID = {
		"gun01",
		"gun02",
		"gun03",
		"gun04",
		"gun05",
		"sw01",
		"sw02",
		"sw03",
		"sw04",
		"sw05"
    };
    
    public static void LoadData(System.Action OnComplete = null)
    {
        if (isLoad)
        {
            if (OnComplete != null) OnComplete();
            return;
        }
        // Set before loading, so later calls only run the callback.
        isLoad = true;
        fileURL = Application.persistentDataPath + "/";

        if (File.Exists(fileURL + initFileName + ".txt"))               // 저장된 파일이 있을경우
        {
            string sText = File.ReadAllText(fileURL + initFileName + ".txt");
            JsonDictionary saveData = Json.Deserialize(en.DescryptString(sText)) as JsonDictionary;
            // Entries are matched to weaponID by position, so the data may hold at most ten
            // entries, and each must be keyed by its encrypted id, or the lookup throws.
            for (int i = 0; i < saveData.Count; i++)
            {
                JsonArray array = (JsonArray)saveData[weaponID[i].Encryption()];
                weapon[i] = new string[array.Count];
                for (int j = 0; j < array.Count; j++)
                {
                    weapon[i][j] = array[j].ToString();
                }
            }
        }
        else                                                            // 저장된 파일이 없을경우 리소스에 있는 초기 정보를 가져다 쓴다
        {
            TextAsset txtAsset = (TextAsset)Resources.Load("Data/" + initFileName);
            JsonDictionary saveData = Json.Deserialize(en.DescryptString(txtAsset.text)) as JsonDictionary;
            for (int i = 0; i < saveData.Count; i++)
            {
                JsonArray array = (JsonArray)saveData[weaponID[i].Encryption()];
                weapon[i] = new string[array.Count];
                for (int j = 0; j < array.Count; j++)
                {
                    weapon[i][j] = array[j].ToString();
                }
            }
        }
        if (OnComplete != null)
            OnComplete();
    }

    public static void SaveInitData()
    {
        // Writes to the application data folder rather than the persistent one LoadData reads. A
        // duplicate id makes Dictionary.Add throw.
        fileURL = Application.dataPath + "/";
        Dictionary<string, string[]> saveData = new Dictionary<string, string[]>();
        for (int i = 0; i < weapon.Length; i++)
        {
            saveData.Add(weapon[i][0], weapon[i]);
        }

        if (File.Exists(fileURL + initFileName + ".txt"))               // 파일이 존재하는가??
        {
            File.Delete(fileURL + initFileName + ".txt");               // 기존에 있던 파일을 지운다
        }

        File.WriteAllText(fileURL + initFileName + ".txt", en.EncryptString(MiniJSON.Json.Serialize(saveData)));
        Debug.Log("SaveComplete : " + fileURL + initFileName + ".txt");
    }
    
    public static WeaponDataArr GetWeaponData(string type, int Level)
    {

        WeaponDataArr weaponarr = new WeaponDataArr();

        for (int i = 0; i < weapon.Length; i++)
        {
            if (type == weapon[i][0])
            {
                weaponarr.id = weapon[i][0];
                // Level L reads indices 1+3L to 3+3L. For example, level 2 reads 7, 8 and 9. There
                // is no -1 adjustment here, so Level must be 0 or more.
                weaponarr.level = weapon[i][1 + Level * weaponStats];
                weaponarr.damage = weapon[i][2 + Level * weaponStats];
                weaponarr.price = weapon[i][3 + Level * weaponStats];
                return weaponarr;
            }
        }

        return null;
    }
}
