using UnityEngine;

/// <summary>
/// Marks the battle background (GameInterface.managerBack); the theme colours come from ThemeColorChange.
/// </summary>
public class BackgroundManager : MonoBehaviour
{
}
