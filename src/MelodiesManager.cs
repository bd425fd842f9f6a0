using UnityEngine;

/// <summary>
/// Plays the melody of a creature colour while a chain grows: the chain's n-th tile plays the n-th
/// note of its colour's melody (repeating after the last), and the note's name is kept for the
/// music sheet, which places it on the staff. One per game scene.
/// </summary>
public class MelodiesManager : MonoBehaviour
{
	/// <summary>
	/// The note event is this prefix, the colour's index (0 to 4) and the note name, e.g.
	/// "event:/SFX/Melodies/2/E1".
	/// </summary>
	private const string EVENT_PREFIX = "event:/SFX/Melodies/";

	/// <summary>
	/// One melody per colour bit 1, 2, 4, 8 and 16, written with the names the music sheet knows.
	/// </summary>
	private static readonly string[][] MELODIES = new string[][]
	{
		new string[] { "C1", "E1", "G1", "C2", "E2", "G2", "C3", "B2" },
		new string[] { "D1", "F#1", "A1", "D2", "F#2", "A2", "D2", "A1" },
		new string[] { "E1", "G#1", "B1", "E2", "G#2", "B2", "E2", "B1" },
		new string[] { "F1", "A1", "C2", "F2", "A2", "C3", "A2", "F2" },
		new string[] { "G1", "B1", "D2", "G2", "B2", "D2", "G2", "B1" },
	};

	public static MelodiesManager instance;

	private string _LastNote = string.Empty;

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public string LastNote
	{
		get { return _LastNote; }
	}

	/// <summary>
	/// step is the chain's length with the new tile, from 1. A colour outside the five plays the
	/// first melody.
	/// </summary>
	public void Play(int colorBits, int step)
	{
		int colorIndex = 0;
		for (int i = 0; i < MELODIES.Length; i++)
		{
			if (colorBits == 1 << i)
			{
				colorIndex = i;
			}
		}

		string[] melody = MELODIES[colorIndex];
		_LastNote = melody[Mathf.Max(0, step - 1) % melody.Length];
		AudioManager.playOneShot(EVENT_PREFIX + colorIndex + "/" + _LastNote);
	}

	/// <summary>
	/// The chain is gone: the next chain starts its melody from the first note.
	/// </summary>
	public void Clean()
	{
		_LastNote = string.Empty;
	}
}
