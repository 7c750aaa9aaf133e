/*
 * Shows tutorial steps in order. Each NextTutorial call activates the next go_Tuto entry without
 * deactivating earlier ones, and calls after the last entry do nothing. TutorialEnd destroys the
 * whole object.
 */
using UnityEngine;

public class TutorialManager : MonoSingleton<TutorialManager> {

    public GameObject[] go_Tuto;
    int iCount;

    public void OnTutorial()
    {
        NextTutorial();
    }
    public void NextTutorial()
    {
        if (iCount < go_Tuto.Length)
        {
            go_Tuto[iCount].SetActive(true);
            iCount++;
        }
    }

    public void TutorialEnd()
    {
        Object.Destroy(gameObject);
    }
}
