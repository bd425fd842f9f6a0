// Stand-in for FMOD Studio's legacy Unity integration (FMOD_StudioSystem); no sound is played here.
/// <summary>
/// The one studio system. Every event path gives a fresh, working (silent) event instance, so the
/// audio code that uses them unchecked keeps running.
/// </summary>
public class FMOD_StudioSystem
{
	private static FMOD_StudioSystem _Instance;
	private readonly FMOD.Studio.System _System = new FMOD.Studio.System();

	public static FMOD_StudioSystem instance
	{
		get
		{
			if (_Instance == null)
				_Instance = new FMOD_StudioSystem();
			return _Instance;
		}
	}

	public FMOD.Studio.System System
	{
		get { return _System; }
	}

	public FMOD.Studio.EventInstance GetEvent(string path)
	{
		return new FMOD.Studio.EventInstance(path);
	}
}
