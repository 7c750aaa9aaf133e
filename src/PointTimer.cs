using UnityEngine;

/// <summary>
/// Summon points: they grow while the battle runs, up to fMaxPoint, and RespawnButton spends them.
/// </summary>
public class PointTimer : MonoBehaviour
{
    /// <summary>
    /// Set by GameInterface from GameDataManager.MaxPoint when the battle starts.
    /// </summary>
    public float fMaxPoint;

    public float fPointPerSecond = 5f;

    public UILabel txt_Point;

    private static float fPoint;

    private bool isStarted;

    protected virtual void OnEnable()
    {
        fPoint = 0f;
        isStarted = false;
    }

    protected virtual void Update()
    {
        if (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game)
        {
            return;
        }
        // The tutorial waves start from the points Player put in nSetPoint; other waves from 0.
        if (!isStarted)
        {
            isStarted = true;
            fPoint = MonoSingleton<GameDataManager>.inst.nSetPoint;
        }
        fPoint += Time.deltaTime * fPointPerSecond;
        if (fPoint > fMaxPoint)
        {
            fPoint = fMaxPoint;
        }
        txt_Point.text = GetPoint().ToString();
    }

    public static int GetPoint()
    {
        return (int)fPoint;
    }

    public static void UsePoint(int point)
    {
        fPoint -= point;
        if (fPoint < 0f)
        {
            fPoint = 0f;
        }
    }
}
