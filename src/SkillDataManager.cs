/*
 * Lazily created singleton. Its first Initialize call reads the skill version from PlayerPrefs,
 * defaulting to 100, and later calls return at once.
 */
using UnityEngine;

public class SkillDataManager : ScriptableObject {
	private static SkillDataManager _instance = null;
	public static SkillDataManager inst {
		get {
			if ( _instance == null ) {
				_instance = ScriptableObject.CreateInstance<SkillDataManager>();
			}
			return _instance;
		}
	}
	
	public int Version { get;set; }
	public bool _initialized = false;
	
	public void Initialize() {
		if ( _initialized ) return;
		Version = PlayerPrefs.GetInt( "skillversion" , 100 );
		_initialized = true;
	}
}
