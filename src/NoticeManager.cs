using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows the notices of a login answer in the world map's notice popup.
/// </summary>
public class NoticeManager
{
    static NoticeManager _sharedInstance;

    public static NoticeManager sharedInstance
    {
        get
        {
            if (_sharedInstance == null)
                _sharedInstance = new NoticeManager();
            return _sharedInstance;
        }
    }

    /// <summary>
    /// Reads the "notice" list of a server answer.
    /// </summary>
    public void Parse(Hashtable json)
    {
        List<string> notices = new List<string>();
        IList list = json["notice"] as IList;
        if (list != null)
        {
            foreach (object n in list)
                if (n != null)
                    notices.Add(n.ToString());
        }
        // Every notice, one paragraph each.
        string text = string.Join("\n\n", notices.ToArray());

        // The world map's notice popup shows them in its label.
        Cross_WorldMapManager world = MonoSingleton<Cross_WorldMapManager>.inst_noneCreate;
        if (world != null)
            world.NoticePopup.transform.Find("Label").GetComponent<UILabel>().text = text;
    }
}
