/*
 * Shows one character type's current stats and next-level price, and opens the upgrade popup. On
 * enable a coroutine waits until CharacterStats.isLoad is true, then RefreshData reads the stored
 * level, fetches the current and next CharData and picks a button group through Index. The upgrade
 * click hands both CharData objects to the popup, along with a callback. That callback raises the
 * level through CharacterStats.SetLevel and then runs RefreshData again.
 */
using UnityEngine;
using System.Collections;

public class PlayerShopViewer : MonoBehaviour {

    public GameObject[] go_Button;

    public SysFontText txt_Attack;
    public SysFontText txt_Arrow;
    public SysFontText txt_Hp;
    public tk2dTextMesh txt_Lv;
    public tk2dTextMesh txt_Price;

    public tk2dUIItem btn_Upgrade;

    public string type;
    public PlayerShopUpgradePopup pop;
    /// <summary>
    /// The setter hides every go_Button entry and then shows only the one at value, so value must
    /// be a valid index into go_Button.
    /// </summary>
    public int Index
    {
        get { return _index; }
        set
        {
            for (int i = 0; i < go_Button.Length; i++)
            {
                go_Button[i].SetActive(false);
            }
            go_Button[value].SetActive(true);
            _index = value;
        }
    }
    private int _index = 0;

    void OnEnable()
    {
        btn_Upgrade.OnClick += UpgradeClick;
        // The coroutine is started by name and yields one frame at a time until loading has
        // finished.
        StartCoroutine("WaitingLoading");
    }

    System.Collections.IEnumerator WaitingLoading()
    {
        while (!CharacterStats.isLoad)
        {
            yield return null;
        }
        RefreshData();
    }

    void OnDisable()
    {
        btn_Upgrade.OnClick -= UpgradeClick;
    }

    private CharData currentData;
    private CharData nextData;

    void UpgradeClick()
    {
        // Passes the CharData objects set by the most recent RefreshData.
        pop.OnPopup(currentData, nextData, ()=>{Upgraded();});
    }

    void Upgraded()
    {
        CharacterStats.SetLevel(type);
        RefreshData();
    }

    void RefreshData()
    {
        // The stored level goes through Descryption and int.Parse, and the resulting number is the
        // key for GetCharacterData.
        currentData = CharacterStats.GetCharacterData(type,
            int.Parse(TextMeshExtension.Descryption(CharacterStats.GetLevel(type))));

        if (CharacterStats.isPossibleLevelUp(type))
        {

            // Next-level data is fetched only when a level-up is possible. On the other branch
            // nextData keeps whatever value it had before.
            nextData = CharacterStats.GetCharacterData(type,
                int.Parse(TextMeshExtension.Descryption(CharacterStats.GetLevel(type))) + 1);
            // Group 0 is the state with an upgrade button and a price; group 1 is used when no
            // further level exists.
            Index = 0;
            // When the attack damage text starts with '-', the arrow damage is shown instead, with
            // its dashes replaced by spaces. For example, "-12" is shown as " 12".
            if (TextMeshExtension.Descryption(currentData.dataAttackDamage)[0] == '-')
            {
                txt_Attack.Text = TextMeshExtension.Descryption(currentData.dataArrowDamage).Replace('-',' ');
            }
            else
            {
                txt_Attack.Text = TextMeshExtension.Descryption(currentData.dataAttackDamage);
            }
            txt_Arrow.Text = TextMeshExtension.Descryption(currentData.dataArrowDamage);
            txt_Hp.Text = TextMeshExtension.Descryption(currentData.dataMaxHP);
            // The label shows the stored level plus one, so a stored 0 appears as "Lv 1".
            TextMeshExtension.SetText(txt_Lv, "Lv " + (int.Parse(TextMeshExtension.Descryption(CharacterStats.GetLevel(type))) + 1).ToString());
            TextMeshExtension.SetText(txt_Price, TextMeshExtension.Descryption(nextData.dataPrice));
        }
        else
        {
            // The max-level branch fills the same stat labels but leaves txt_Price unchanged.
            Index = 1;
            if (TextMeshExtension.Descryption(currentData.dataAttackDamage)[0] == '-')
            {
                txt_Attack.Text = TextMeshExtension.Descryption(currentData.dataArrowDamage).Replace('-', ' ');
            }
            else
            {
                txt_Attack.Text = TextMeshExtension.Descryption(currentData.dataAttackDamage);
            }
            txt_Arrow.Text = TextMeshExtension.Descryption(currentData.dataArrowDamage);
            txt_Hp.Text = TextMeshExtension.Descryption(currentData.dataMaxHP);
            TextMeshExtension.SetText(txt_Lv, "Lv " + (int.Parse(TextMeshExtension.Descryption(CharacterStats.GetLevel(type))) + 1).ToString());
        }
    }
}
