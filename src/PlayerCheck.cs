using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a list of the allied unit transforms now alive, for finding the foremost one.
/// </summary>
public class PlayerCheck : MonoSingleton<PlayerCheck>
{
    public List<Transform> listUnits = new List<Transform>();

    private void OnEnable()
    {
        this.listUnits.Clear();
    }

    public void AddUnit(Transform trans)
    {
        this.listUnits.Add(trans);
    }

    public void DeleteUnit(Transform trans)
    {
        this.listUnits.Remove(trans);
    }

    /// <summary>
    /// Returns the unit with the largest x. Only units right of x = -100 count; if the list is
    /// empty or all units are at -100 or less, there is no unit and it returns null.
    /// </summary>
    public Transform GetFirstUnit()
    {
        float x = -100;
        int index = -1;
        for (int i = 0; i < this.listUnits.Count; i++)
        {
            if (x < this.listUnits[i].position.x)
            {
                x = this.listUnits[i].position.x;
                index = i;
            }
        }

        return index < 0 ? null : this.listUnits[index];
    }

    private void OnDisable()
    {
        this.listUnits.Clear();
    }
}
