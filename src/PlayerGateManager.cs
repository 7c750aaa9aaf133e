/*
 * Tracks the player castle's hit points and shows them on one tk2d and two NGUI progress bars.
 * Start sets maxHp and hp to twice the player's max HP. On stages 0 to 5, Hit leaves hp alone and
 * moves the tutorial to state 50; on other stages it subtracts the damage. Hit then refreshes the
 * bars and replays a warning tween. Once hp is at 0 or below, it records the loss in PlayerPrefs
 * and shows the blood effect with the castle-destroyed flag set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerGateManager : MonoBehaviour
{
    public UISprite CastleSprite;

    public UIProgressBar ngui_pgb_HP;

    public UIProgressBar ngui_warning_pgb_HP;

    public tk2dUIProgressBar pgb_HP;

    public int hp;

    private int maxHp;

    public TweenPosition Warning;

    private void Start()
    {
        // For example, a decoded dataMaxHP of 150 gives maxHp 300.
        this.maxHp = int.Parse(MonoSingleton<GameInterface>.inst.managerPlayer.mData.dataMaxHP.Descryption()) * 2;
        this.hp = this.maxHp;
    }

    private IEnumerator WarningShow()
    {
        // The warning slides in, then slides back out one second later.
        this.Warning.PlayForward();
        yield return new WaitForSeconds(1f);
        this.Warning.PlayReverse();
    }

    public void Hit(int damage)
    {
        // The stage text is compared as a string, so only the exact values "0" to "5" take the
        // tutorial branch.
        if (MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption() == "0" ||
            MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption() == "1" ||
            MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption() == "2" ||
            MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption() == "3" ||
            MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption() == "4" ||
            MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption() == "5")
        {
            // A backup of 0 means none is saved yet. If the saved tutorial state itself was 0,
            // later hits save again, but not during the gate-hit steps 50 to 54.
            if (MonoSingleton<GameDataManager>.inst.Tutorial_State_Backup == 0 && MonoSingleton<GameDataManager>.inst.Tutorial_State < 50)
            {
                MonoSingleton<GameDataManager>.inst.Tutorial_State_Backup = MonoSingleton<GameDataManager>.inst.Tutorial_State;
                MonoSingleton<GameDataManager>.inst.Tutorial_State = 50;
            }
        }
        else
        {
            this.hp -= damage;
        }

        this.pgb_HP.gameObject.SetActive(true);

        this.pgb_HP.GetComponent<HpViewer>().OnView();

        // The float cast comes before the division. Integer division would give 0 for any hp below
        // maxHp. With the cast, hp 150 of 300 gives 0.5.
        this.pgb_HP.Value = (float) this.hp / this.maxHp;
        this.ngui_pgb_HP.value = (float) this.hp / this.maxHp;
        this.ngui_warning_pgb_HP.value = (float) this.hp / this.maxHp;

        this.CastleSprite.color = Color.white;

        // Stopping by name first keeps only one WarningShow running. A hit during the previous
        // one-second wait restarts the timing, so the tween reverses one second after the last
        // hit.
        base.StopCoroutine("WarningShow");
        base.StartCoroutine("WarningShow");
        if (this.hp <= 0)
        {
            // The loss counters go up only on the change from game to lose. Later hits in the lose
            // state only show the blood effect again if it has been deactivated. On stages 0 to 5,
            // hp never drops, so this branch is not reached there.
            if (MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.game)
            {
                PlayerPrefs.SetInt("ContinueFail", PlayerPrefs.GetInt("ContinueFail", 0) + 1);
                MonoSingleton<GameInterface>.inst.managerPlayer.eff_Blood.isCastleDestroy = true;
                MonoSingleton<GameInterface>.inst.managerPlayer.eff_Blood.gameObject.SetActive(true);
                MonoSingleton<GameInterface>.inst.managerPlayer.eff_Blood.OnEffect(0f, false);
                PlayerPrefs.SetInt("nDieCount", PlayerPrefs.GetInt("nDieCount", 0) + 1);
                PlayerPrefs.SetInt("nMaxDieCount", PlayerPrefs.GetInt("nMaxDieCount", 0) + 1);
                PlayerPrefs.Save();
                MonoSingleton<GameInterface>.inst.gameState = GAMESTATE.lose;
            }
            else if (MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.lose &&
                     !MonoSingleton<GameInterface>.inst.managerPlayer.eff_Blood.gameObject.activeSelf)
            {
                MonoSingleton<GameInterface>.inst.managerPlayer.eff_Blood.isCastleDestroy = true;
                MonoSingleton<GameInterface>.inst.managerPlayer.eff_Blood.gameObject.SetActive(true);
                MonoSingleton<GameInterface>.inst.managerPlayer.eff_Blood.OnEffect(0f, false);
            }
        }
    }
}
