using UnityEngine;

/// <summary>
/// On the castle's HP bar: PlayerGateManager shows the bar on each hit and calls OnView, which
/// hides it again fViewTime seconds after the last hit.
/// </summary>
public class HpViewer : MonoBehaviour
{
    public float fViewTime = 2.0f;

    public void OnView()
    {
        CancelInvoke("Hide");
        Invoke("Hide", fViewTime);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
