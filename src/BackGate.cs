using UnityEngine;

/// <summary>
/// The rear gate of the castle, where the enemies' road ends.
/// </summary>
public class BackGate : MonoBehaviour
{
    /// <summary>
    /// Distance of the gate from the left edge of the screen.
    /// </summary>
    public float fOffset;

    /// <summary>
    /// Puts the gate at the screen's left edge plus fOffset, so the road fits any screen width. EnemyRespawner
    /// reads the gate's x as the enemies' dead line.
    /// </summary>
    public void SetEndPosition()
    {
        Vector3 position = transform.position;
        position.x = MonoSingleton<GameInterface>.inst.startingPoint + fOffset;
        transform.position = position;
    }
}
