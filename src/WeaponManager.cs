/*
 * Lazily created singleton. Initialize loads the weapon version from PlayerPrefs, defaulting to
 * 100, and only the first call does any work.
 */
using System;

using UnityEngine;


public class WeaponManager : ScriptableObject{
	
	private static WeaponManager _instance = null;
	public static WeaponManager inst {
		get {
			if ( _instance == null )
			{
				_instance = ScriptableObject.CreateInstance<WeaponManager>();
			}
			return _instance;
		}
	}
	
	public int Version { get;set; }
	public bool _initialized = false;
	
	public void Initialize() {
		if ( _initialized ) return;
		Version = PlayerPrefs.GetInt( "weaponversion" , 100 );
		_initialized = true;
	}
}
