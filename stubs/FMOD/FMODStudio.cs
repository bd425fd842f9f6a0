// Stand-in for the FMOD Studio API (FMOD and FMOD.Studio namespaces) that the audio code calls; silent.
namespace FMOD
{
	public enum RESULT
	{
		OK
	}

	/// <summary>The low-level system; its settings are accepted and ignored.</summary>
	public class System
	{
		public RESULT setDSPBufferSize(uint bufferlength, int numbuffers)
		{
			return RESULT.OK;
		}
	}
}

namespace FMOD.Studio
{
	public enum STOP_MODE
	{
		ALLOWFADEOUT,
		IMMEDIATE
	}

	public enum PLAYBACK_STATE
	{
		PLAYING,
		STOPPED
	}

	/// <summary>A 3D position (the audio code passes one and nothing reads it back).</summary>
	public struct ATTRIBUTES_3D
	{
		public UnityEngine.Vector3 position;
	}

	/// <summary>The studio system; it hands out the low-level system.</summary>
	public class System
	{
		private readonly FMOD.System _LowLevel = new FMOD.System();

		public RESULT getLowLevelSystem(out FMOD.System system)
		{
			system = _LowLevel;
			return RESULT.OK;
		}
	}

	/// <summary>A parameter of an event; setting it does nothing audible.</summary>
	public class ParameterInstance
	{
		public RESULT setValue(float value)
		{
			return RESULT.OK;
		}
	}

	/// <summary>A silent event: it keeps whether it was started or stopped and logs its starts.</summary>
	public class EventInstance
	{
		private readonly string _Path;
		private PLAYBACK_STATE _State = PLAYBACK_STATE.STOPPED;

		public EventInstance(string path)
		{
			_Path = path;
		}

		/// <summary>Plays nothing; the start is written to the log (the run's trace of the audio cues).</summary>
		public RESULT start()
		{
			UnityEngine.Debug.Log("FMOD start " + _Path);
			_State = PLAYBACK_STATE.PLAYING;
			return RESULT.OK;
		}

		public RESULT stop(STOP_MODE mode)
		{
			_State = PLAYBACK_STATE.STOPPED;
			return RESULT.OK;
		}

		public RESULT release()
		{
			return RESULT.OK;
		}

		public RESULT setVolume(float volume)
		{
			return RESULT.OK;
		}

		public RESULT setParameterValue(string name, float value)
		{
			return RESULT.OK;
		}

		public RESULT getParameter(string name, out ParameterInstance instance)
		{
			instance = new ParameterInstance();
			return RESULT.OK;
		}

		public RESULT getPlaybackState(out PLAYBACK_STATE state)
		{
			state = _State;
			return RESULT.OK;
		}

		public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
		{
			return RESULT.OK;
		}

		public override string ToString()
		{
			return _Path;
		}
	}

	/// <summary>The integration's helpers: error check, warning, position conversion.</summary>
	public static class UnityUtil
	{
		public static void ERRCHECK(RESULT result)
		{
			if (result != RESULT.OK)
				UnityEngine.Debug.LogWarning("FMOD error: " + result);
		}

		public static void LogWarning(string msg)
		{
			UnityEngine.Debug.LogWarning(msg);
		}

		public static ATTRIBUTES_3D to3DAttributes(UnityEngine.Vector3 pos)
		{
			ATTRIBUTES_3D attributes = new ATTRIBUTES_3D();
			attributes.position = pos;
			return attributes;
		}
	}
}
