/// <summary>
/// Volume channel of an AudioSource in VolumeManager: music or effects.
/// </summary>
public enum SOUNDTYPE
{
    MUSIC,
    SOUND,
}
