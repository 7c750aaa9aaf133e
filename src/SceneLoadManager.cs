/*
 * A singleton holding one GameObject reference; its gameStart method does nothing.
 */
using UnityEngine;

public class SceneLoadManager : MonoSingleton<SceneLoadManager>
{
    public GameObject onGameObject;
	
    public void gameStart()
    {
    }
}
