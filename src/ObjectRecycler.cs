using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of inactive copies of one prefab, made one per frame and woken one at a time.
/// </summary>
public class ObjectRecycler
{
    /// <summary>
    /// The pool's first copy, the handle through which its owner sets the copies up.
    /// </summary>
    public GameObject gameObject;

    private List<GameObject> listObject = new List<GameObject>();

    private List<Vector3> listStart = new List<Vector3>();

    private GameObject prefab;

    private Transform parent;

    public IEnumerator ObjectRecyclerThreading(GameObject prefab, int count, Transform parent)
    {
        // A pool filled again (a new battle scene) drops the copies of the old scene.
        listObject.Clear();
        listStart.Clear();
        this.prefab = prefab;
        this.parent = parent;
        for (int i = 0; i < count; i++)
        {
            GameObject copy = MakeCopy();
            if (i == 0)
            {
                gameObject = copy;
            }
            yield return null;
        }
    }

    private GameObject MakeCopy()
    {
        GameObject copy = Object.Instantiate(prefab);
        copy.transform.parent = parent;
        copy.transform.localPosition = prefab.transform.localPosition;
        copy.SetActive(false);
        listObject.Add(copy);
        listStart.Add(copy.transform.localPosition);
        return copy;
    }

    /// <summary>
    /// Wakes the first inactive copy at its starting place; while every copy is out, makes one more.
    /// </summary>
    public void AwakeNext()
    {
        for (int i = 0; i < listObject.Count; i++)
        {
            if (listObject[i] != null && !listObject[i].activeSelf)
            {
                listObject[i].transform.localPosition = listStart[i];
                listObject[i].SetActive(true);
                return;
            }
        }
        MakeCopy().SetActive(true);
    }

    public int GetAliveCount()
    {
        int count = 0;
        for (int i = 0; i < listObject.Count; i++)
        {
            if (listObject[i] != null && listObject[i].activeSelf)
            {
                count++;
            }
        }
        return count;
    }
}
