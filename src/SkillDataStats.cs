/*
 * Holds shop skill stats and player skill levels. LoadData fills the static skill table once, from
 * the saved persistent file if present or else from the bundled resource. Each skill's row is
 * padded to a fixed size. GetSkillData reads one level's five stats from that table. Levels live
 * in PlayerPrefs as encrypted strings. SetSkillLevel and AllSkillCheck raise achievements and save
 * from them.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using Lion;
using System.Xml.Serialization;
using System.Text;
using JsonDictionary = System.Collections.Generic.Dictionary<string, object>;
using JsonArray = System.Collections.Generic.List<object>;
using MiniJSON;

public static class SkillDataStats
{
    /// <summary>
    /// One cap per skill, in the same order as skillID. A stored level's highest value is the cap
    /// minus one.
    /// </summary>
    public static readonly int[] MaxLevel = new int[]
    {
        20,20,20,20,20,
        20,
        20,20,20
    };
    public const int skillMax = 9;
    public const int Maxstats = 5;

    /// <summary>
    /// Row layout: index 0 is the encrypted id, then five stats per level. Each row has 20*5+1 =
    /// 101 entries.
    /// </summary>
    public static string[][] skill = new string[skillMax][];    // 상점 스킬 정보

    public static bool isLoad = false;
    static string fileURL;
    static string initFileName = "_skilldata";
    static EncyptUtil en = new EncyptUtil();

    static string[] skillID = {
		"shotgun",
		"bats",
		"tornado",
		"bloodsea",
		"interrupt",
		"claymore",
		"immortal",
		"icerain",
		"car"
    };

    public static void LoadData(System.Action OnComplete = null)
    {
        if (isLoad)
        {
            if (OnComplete != null) OnComplete();
            return;
        }
        // Set before loading, so any later call only runs the callback.
        isLoad = true;
        fileURL = Application.persistentDataPath + "/";

        if (File.Exists(fileURL + initFileName + ".txt"))
        {
            string sText = File.ReadAllText(fileURL + initFileName + ".txt");
            JsonDictionary saveData = Json.Deserialize(en.DescryptString(sText)) as JsonDictionary;

            for (int i = 0; i < skillMax; i++)
            {
                skill[i] = new string[MaxLevel[i] * Maxstats + 1];

                // JSON keys are the encrypted ids. Shorter arrays are padded with encrypted "0" up
                // to the row size.
                if (saveData.ContainsKey(skillID[i].Encryption()))
                {
                    JsonArray array = (JsonArray)saveData[skillID[i].Encryption()];

                    for (int j = 0; j < skill[i].Length; j++)
                    {
                        if (j < array.Count)
                            skill[i][j] = array[j].ToString();
                        else
                            skill[i][j] = "0".Encryption();
                    }
                }
                else
                {
                    // A skill missing from the data still gets a row with its id and all-zero
                    // stats, so lookups by id keep working.
                    skill[i][0] = skillID[i].Encryption();
                    for (int j = 1; j < skill[i].Length; j++)
                    {
                        skill[i][j] = "0".Encryption();
                    }
                }
            }
        }
        else
        {
            TextAsset txtAsset = (TextAsset)Resources.Load("Data/" + initFileName);
            JsonDictionary saveData = Json.Deserialize(en.DescryptString(txtAsset.text)) as JsonDictionary;

            for (int i = 0; i < skillMax; i++)
            {
                skill[i] = new string[MaxLevel[i] * Maxstats + 1];

                if (saveData.ContainsKey(skillID[i].Encryption()))
                {
                    JsonArray array = (JsonArray)saveData[skillID[i].Encryption()];

                    for (int j = 0; j < skill[i].Length; j++)
                    {
                        if (j < array.Count)
                            skill[i][j] = array[j].ToString();
                        else
                            skill[i][j] = "0".Encryption();
                    }
                }
                else
                {
                    skill[i][0] = skillID[i].Encryption();
                    for (int j = 1; j < skill[i].Length; j++)
                    {
                        skill[i][j] = "0".Encryption();
                    }
                }
            }
        }

        if (OnComplete != null)
            OnComplete();
    }

    public static void SaveInitData()
    {
        // Writes to the application data folder, not the persistent folder that LoadData reads.
        // Needs LoadData first, and a duplicate id makes Dictionary.Add throw.
        fileURL = Application.dataPath + "/";
        Dictionary<string, string[]> saveData = new Dictionary<string, string[]>();
        for (int i = 0; i < skill.Length; i++)
        {
            saveData.Add(skill[i][0], skill[i]);
        }

        if (File.Exists(fileURL + initFileName + ".txt"))               // 파일이 존재하는가??
        {
            File.Delete(fileURL + initFileName + ".txt");               // 기존에 있던 파일을 지운다
        }

        File.WriteAllText(fileURL + initFileName + ".txt", en.EncryptString(MiniJSON.Json.Serialize(saveData)));
        Debug.Log("SaveComplete : " + fileURL + initFileName + ".txt");
    }

    public static string GetSkillLevel(string type)
    {
        // This one type defaults to encrypted "0", and every other type defaults to "-1".
        if (type == ";/6Qsk6")
            return PlayerPrefs.GetString(type + "Lv", "0".Encryption());
        else
            return PlayerPrefs.GetString(type + "Lv", "-1".Encryption());
    }

    public static void InitSkillLevel(string type)
    {
        if (type == ";/6Qsk6")
            PlayerPrefs.SetString(type + "Lv", "0".Encryption());
        else
            PlayerPrefs.SetString(type + "Lv", "-1".Encryption());
    }

    public static void SetSkillLevel(string type)
    {
        int level = int.Parse(GetSkillLevel(type).Descryption());
        level++;

        int maxLevelCount = 0;

        for (int i = 0; i < skillMax; i++)
        {
            // type arrives encrypted and is compared with the plain id after Descryption.
            if (skillID[i] == type.Descryption())
            {
                // Caps at MaxLevel-1 and fires achievement 12 each time the cap is reached. For
                // example, stored 18 becomes 19, which is kept, and the achievement fires.
                if (level >= MaxLevel[i] - 1)
                {
                    level = MaxLevel[i] - 1;
                    GoogleService.inst.Achievement_Complete(12);
                }

                PlayerPrefs.SetString(type + "Lv", level.ToString().Encryption());
            }

            // Read after the write above, so the skill just upgraded is counted at its new level.
            int lvCheck = int.Parse(GetSkillLevel(skillID[i].Encryption()).Descryption());

            if (lvCheck >= MaxLevel[i] - 1)
            {
                maxLevelCount++;
            }
        }

        // All nine skills at their cap complete achievement 13.
        if (maxLevelCount >= skillMax)
        {
            GoogleService.inst.Achievement_Complete(13);
        }

        GameDataManager.inst.Save_Skill_Info();
    }

    public static SkillDataArr GetSkillData(string type, int Level)
    {

        SkillDataArr skillarr = new SkillDataArr();

        // A level of -1 reads the level-0 stats.
        if (Level == -1)
        {
            Level = 0;
        }

        for (int i = 0; i < skill.Length; i++)
        {
            if (type == skill[i][0])
            {
                skillarr.id = skill[i][0];
                // Level L reads indices 1+5L through 5+5L. For example, level 3 reads entries 16
                // to 20.
                skillarr.level = skill[i][1 + Level * Maxstats];
                skillarr.damage = skill[i][2 + Level * Maxstats];
                skillarr.cooldown = skill[i][3 + Level * Maxstats];
                skillarr.duringtime = skill[i][4 + Level * Maxstats];
                skillarr.price = skill[i][5 + Level * Maxstats];
                return skillarr;
            }
        }

        return null;
    }

    public static void AllSkillCheck()
    {
        int skillCount = 0;
        for (int i = 0; i < skillMax; i++)
        {
            // Only levels above 0 count, so -1 and 0 don't. All nine counted completes achievement
            // 11.
            int skillLv = int.Parse(SkillDataStats.GetSkillLevel(skillID[i].Encryption()).Descryption());
            if (skillLv > 0)
                skillCount++;
        }

        if (skillCount >= SkillDataStats.skillMax)
        {
            GoogleService.inst.Achievement_Complete(11);
        }
    }
}
