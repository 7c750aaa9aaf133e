/*
 * Loads once, from an encrypted JSON file, each wave's enemy spawn list and reward, and turns a
 * wave into prefabs with spawn times on request. LoadData first records the names of all enemy
 * prefabs in Resources. It then reads the persistent-data copy if it exists, otherwise the bundled
 * resource, appending one WaveData to dataWaves and one prize string per entry. GetWaveData reads
 * from dataWaves, so LoadData must run first. Names and times stay encrypted in memory and are
 * decrypted only when a wave is built.
 */
using UnityEngine;
using MiniJSON;
using Lion;

using System.Collections.Generic;
using System.IO;
using System;


/// <summary>
/// One spawn: an encrypted prefab name and an encrypted respawn time, both decrypted in
/// GetWaveData.
/// </summary>
public struct mData
{
    private string _enemyName;
    private string _respawnTime;

    public mData(string _enemy, string _respawn)
    {
        _enemyName = _enemy;
        _respawnTime = _respawn;
    }
    public string EnemyName
    {
        get { return _enemyName; }
        set { _enemyName = value; }
    }
    public string RespawnTime
    {
        get { return _respawnTime; }
        set { _respawnTime = value; }
    }
}

/// <summary>
/// This is a struct, so dataWaves[i] returns a copy. Setting iEnemyCount on that copy leaves the
/// stored wave unchanged, while listEnemy is shared because it is a reference.
/// </summary>
public struct WaveData
{
    private int _iEnumeyCount;
    public List<mData> listEnemy;

    /// <summary>
    /// Set from the entry length in LoadData, not from listEnemy.Count. GetWaveData and
    /// SaveInitData loop up to this value.
    /// </summary>
    public int iEnemyCount
    {
        get { return _iEnumeyCount; }
        set { _iEnumeyCount = value; }
    }
}

public static class RespawnData
{
    /// <summary>
    /// wave Data.
    /// </summary>
    public static List<WaveData> dataWaves = new List<WaveData>();

    /// <summary>
    /// Reward Array.
    /// </summary>
	public static string[] prize;

    /// <summary>
    /// Enemy Name Array.
    /// </summary>
    public static string[] listEnemyName = null;

    public static bool isLoad=false;
    static string fileURL;
    static string initFileName = "_stagedata";

    static EncyptUtil en = new EncyptUtil();

    public static void LoadData(System.Action OnComplete = null)
    {
        // Set before loading; calling again only runs OnComplete, while dataWaves would otherwise
        // grow on every call.
        if (isLoad) { if (OnComplete != null) OnComplete(); return; }
        isLoad = true;

        fileURL = Application.persistentDataPath + "/";

        GetGameObjectPrefabs();

        //파일 있는지 체크.
        if (File.Exists(fileURL + initFileName + ".txt"))
        {
            // 읽어서 객체 복구
            string JsonString = File.ReadAllText(fileURL + initFileName + ".txt");
            Dictionary<string, object> sObject = (Dictionary<string, object>)Json.Deserialize(en.DescryptString(JsonString));

            int[] arr = { 50, 54, 60, 81, 90, 96, 111, 117, 135, 161, 181, 196, 236, 263, 300, 334, 372, 407, 454, 494, 544, 593, 644, 698, 753, 786, 871, 924, 998, 1089, 1276, 1331, 1439, 1567, 1613, 1731, 1797, 1882, 1990, 2095, 2194, 2282, 2409, 2530, 2619, 2771, 2868, 2998, 3113, 3233, 3368, 3477, 3634, 3743, 3909, 4027, 4195, 4346, 4491, 4632, 4797, 4928, 5114, 5234, 5440, 5551, 5777, 6023, 6138, 6287, 6481, 6678, 6849, 6991, 7080, 7286, 7614, 7819, 8012, 8267, 8420, 8635, 8839, 9149, 9267, 9495, 9706, 9714, 9741, 10155, 10362, 10614, 10811, 11084, 11416, 11564, 11740, 12054, 12365, 12553 };
            prize = new string[sObject.Count];

            for (int i = 0; i < sObject.Count; i++)
            {
                // Entries are keyed by the encrypted wave index, starting at "0", so a gap in the
                // sequence throws.
                List<System.Object> spr = (List<System.Object>)sObject[TextMeshExtension.Encryption(i.ToString())];

                WaveData wd;
                wd = new WaveData();

                wd.listEnemy = new List<mData>();
                // An entry holds name/time pairs followed by two reward items. For example, with
                // six items: (6-2)/2 = 2 enemies, the loop takes j = 0 and 2, and the prize is
                // item 5.
                wd.iEnemyCount = (spr.Count - 2) / 2;

                //리워드 빼고 카운팅.
                for (int j = 0; j < spr.Count - 3; j += 2)
                {
                    mData cData = new mData(spr[j].ToString(), spr[j + 1].ToString());
                    wd.listEnemy.Add(cData);
                }

                prize[i] = spr[spr.Count - 1].ToString();

                dataWaves.Add(wd);
            }
        }
        else
        {
            // 리소스폴더 객체 불러오기.
            TextAsset textFile = (TextAsset)Resources.Load("Data/" + initFileName);
            Dictionary<string, object> sObject = (Dictionary<string, object>)Json.Deserialize(en.DescryptString(textFile.text));

            int[] arr = { 50, 54, 60, 81, 90, 96, 111, 117, 135, 161, 181, 196, 236, 263, 300, 334, 372, 407, 454, 494, 544, 593, 644, 698, 753, 786, 871, 924, 998, 1089, 1276, 1331, 1439, 1567, 1613, 1731, 1797, 1882, 1990, 2095, 2194, 2282, 2409, 2530, 2619, 2771, 2868, 2998, 3113, 3233, 3368, 3477, 3634, 3743, 3909, 4027, 4195, 4346, 4491, 4632, 4797, 4928, 5114, 5234, 5440, 5551, 5777, 6023, 6138, 6287, 6481, 6678, 6849, 6991, 7080, 7286, 7614, 7819, 8012, 8267, 8420, 8635, 8839, 9149, 9267, 9495, 9706, 9714, 9741, 10155, 10362, 10614, 10811, 11084, 11416, 11564, 11740, 12054, 12365, 12553 };
            prize = new string[sObject.Count];
            for (int i = 0; i < sObject.Count; i++)
            {
                List<System.Object> spr = (List<System.Object>)sObject[TextMeshExtension.Encryption(i.ToString())];

                WaveData wd;
                wd = new WaveData();

                wd.listEnemy = new List<mData>();
                wd.iEnemyCount = (spr.Count - 2) / 2;

                //리워드 빼고 카운팅.
                for (int j = 0; j < spr.Count-3; j += 2)
                {
                    mData cData = new mData(spr[j].ToString(),spr[j + 1].ToString());
                    wd.listEnemy.Add(cData);                    
                }

                prize[i] = spr[spr.Count - 1].ToString();

                dataWaves.Add(wd);
            }

        }

        if(OnComplete!=null)
        {
            OnComplete();
        }
    }

    /// <summary>
    /// Writes waves 0 to 99, so dataWaves needs at least 100 entries. Each wave gets one row per
    /// enemy plus a last row holding the prize in both columns, keyed by the encrypted index.
    /// </summary>
    public static void SaveInitData()
    {
        Dictionary<string, string[,]> saveObject = new Dictionary<string, string[,]>();

        for (int i = 0; i < 100; i++)
        {
            string[,] saveArray=new string[dataWaves[i].iEnemyCount+1, 2];
            for (int j = 0; j < dataWaves[i].iEnemyCount; j++)
            {
                saveArray[j,0] = dataWaves[i].listEnemy[j].EnemyName;
                saveArray[j, 1] = dataWaves[i].listEnemy[j].RespawnTime;
            }
            saveArray[dataWaves[i].iEnemyCount,0] = prize[i];
            saveArray[dataWaves[i].iEnemyCount, 1] = prize[i];
            saveObject.Add(TextMeshExtension.Encryption(i.ToString()), saveArray);
        }


        // Writes to whatever path LoadData last stored in fileURL.
        File.WriteAllText(fileURL + initFileName+".txt", en.EncryptString(Json.Serialize(saveObject)));
        Debug.Log("InitSaved Complete : " + fileURL + initFileName);
    }

    /// <summary>
    /// Get Wave Data.
    /// </summary>
    /// <param name="stage">Stage level.</param>
    /// <param name="enemy">[out] Enemy spawn Data.</param>
    public static void GetWaveData(out List<RespawnEnemy> enemy,int stage)
    {
        // Builds a fresh list on each call. stage is a zero-based index into dataWaves.
        enemy = new List<RespawnEnemy>();


        for (int i = 0; i < dataWaves[stage].iEnemyCount; i++)
        {
            RespawnEnemy eData;
            eData = new RespawnEnemy();

            // Prefab names are decrypted to build the Resources path; a name with no prefab leaves
            // go_Enemy null.
            eData.go_Enemy = Resources.Load("Prefabs/Char/Enemy/" + TextMeshExtension.Descryption(dataWaves[stage].listEnemy[i].EnemyName)) as GameObject;
            
            // The invariant culture keeps "1.5" parsing as one and a half on devices whose locale
            // uses a decimal comma.
            eData.respawnTime = float.Parse(TextMeshExtension.Descryption(dataWaves[stage].listEnemy[i].RespawnTime), System.Globalization.CultureInfo.InvariantCulture);
            enemy.Add(eData);

        }

    }

    /// <summary>
    ///  Load Unit's GameObject Prefabs and Put Array.
    /// </summary>
    public static void GetGameObjectPrefabs()
    {
        // Loads every asset under the enemy prefab folder only to record its name in
        // listEnemyName.
        UnityEngine.Object[] spr = Resources.LoadAll("Prefabs/Char/Enemy");

        listEnemyName = new string[spr.Length];

        for (int i = 0; i < spr.Length; i++)
        {
            listEnemyName[i] = spr[i].name;
            spr[i]=null;
            Resources.UnloadAsset(spr[i]);

        }

        // Forces a collection, then unloads assets nothing references any more, releasing what
        // LoadAll brought in.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }
}
