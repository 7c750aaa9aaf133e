/*
 * Resets the list's scroll value to 0 each time the window is enabled.
 */
using UnityEngine;

public class UnitWindow : MonoBehaviour
{

    public tk2dUIScrollableArea scr_List;

    void OnEnable()
    {
        scr_List.Value = 0f;
    }
}
