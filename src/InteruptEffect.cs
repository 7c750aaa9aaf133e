/*
 * Extends SkillData with empty Start and Update, adding no behavior.
 */
using UnityEngine;

public class InteruptEffect : SkillData 
{
	void Start () 
	{
		 
	}

	void Update () {
	
	}
}
