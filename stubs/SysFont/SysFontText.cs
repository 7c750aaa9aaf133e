// Stand-in for the SysFont plug-in's native-font text component: it holds its text.
using UnityEngine;

public class SysFontText : MonoBehaviour
{
	public string Text { get; set; } = "";
}
