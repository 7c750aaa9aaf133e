using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;
using MiniJSON;
using Lion;


/// <summary>
/// Per-wave rewards: each row is the wave number, the encrypted item, then the count. A file of
/// fewer waves leaves the rows after them null, and the loops over the rows stop there.
/// </summary>
public static class RewardStats
{
	public const int MaxWave=100;

	public static string[][] Reward = new string[MaxWave][];

	/// <summary>
	/// Is Data loaded?
	/// </summary>
	public static bool isLoad =false;

	/// <summary>
	/// Data file Url.
	/// </summary>
	static string fileURL;
	/// <summary>
	/// Data file Name.
	/// </summary>
	static string initFileName = "_RewardData";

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

            for (int i = 0; i < sObject.Count; i++)
            {
                // Keys run from "1", so row i holds wave i + 1 and the file must use consecutive
                // keys.
                List<System.Object> spr = (List<System.Object>)sObject[(i + 1).ToString()];

                Reward[i] = new string[spr.Count];

                for (int j = 0; j < spr.Count; j++)
                {
                    Reward[i][j] = spr[j].ToString();
                }
            }
        }
        else
        {
			Debug.Log("Init");
            // 리소스폴더 객체 불러오기.
			TextAsset textFile = (TextAsset)Resources.Load("Data/" + initFileName);
			Dictionary<string, object> sObject = (Dictionary<string, object>)Json.Deserialize(en.DescryptString(textFile.text));

            for (int i = 0; i < sObject.Count; i++)
            {
                List<System.Object> spr = (List<System.Object>)sObject[(i + 1).ToString()];

                Reward[i] = new string[spr.Count];

                for (int j = 0; j < spr.Count; j++)
                {
                    Reward[i][j] = spr[j].ToString();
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
        for (int i = 0; i < Reward.Length && Reward[i] != null; i++)
        {
            saveObject.Add(Reward[i][0], Reward[i]);
        }

        if (File.Exists(fileURL + initFileName + ".txt"))
        {
            File.Delete(fileURL + initFileName + ".txt");
        }
        File.WriteAllText(fileURL + initFileName + ".txt", en.EncryptString(Json.Serialize(saveObject)));

        Debug.Log("SaveComplete : " + fileURL + initFileName + ".txt");
    }

    /// <summary>
    /// Check if it is possible to give the reward
    /// </summary>
    /// <param name="wave">Wave of Stage</param>
    /// <returns>True or false</returns>
    public static bool isPossibleReward(int wave)
    {
        for (int i = 0; i < MaxWave && Reward[i] != null; i++)
        {
            if (wave.ToString() == Reward[i][0])
            {
                if (Reward[i][1].Descryption() == "0")
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Returns null when no row has this wave number.
    /// </summary>
    public static RwData GetRewardData(int wave)
    {
        RwData rData = new RwData();
        for (int i = 0; i < Reward.Length && Reward[i] != null; i++)
        {
            if (wave.ToString() == Reward[i][0])
            {
                rData.RewardItem = Reward[i][1];
                rData.RewardCount = Reward[i][2];

                return rData;
            }

        }
        return null;
    }
}

public class RwData
{
    public string RewardItem;
    public string RewardCount;
}
