/*
 * Holds a single public GameObject reference and has no behaviour.
 */
using UnityEngine;

public class OnObject : MonoBehaviour
{
    public GameObject onObject;
}
