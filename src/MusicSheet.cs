/*
 * Keeps a row of note displays, one per child Note gathered in Awake, and lights or dims them as a
 * chain grows or shrinks. AddChain picks a color from the monster value and lights notes through
 * ChangeSpriteNotes, while RemoveChain dims them from the top down. Index counts lit slots and is
 * capped at ten, while IndexNotesActives counts chain calls and can exceed ten. Reset clears both
 * counters and tweens the sheet back through mover, and AddNewNote appends another note to the
 * row.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicSheet : MonoBehaviour
{
		public GameObject notaprefab;
		public int Index;
		public int offset;
		public Color[] _Colors;
		public Color Dormido;
		public Color col;
		
		/// <summary>
		/// Only the first instance to wake is stored, and later ones do not replace it.
		/// </summary>
		public static MusicSheet instance;
		public List<Note> notas = new List<Note>();
		public string notaString;
		private float NoteActualPosition;
		public string NotaString {
				get {
						return notaString;
				}
				set {
						notaString = value;
				}
		}

		public int IndexNotesActives;
		public Tile monster;
		public int CountMonsterMelody;

		void Awake ()
		{
				if (instance == null)
						instance = this;
				offset = 0;
				// Children are added in hierarchy order, so a position in notas matches a child's
				// order, and ChangeSpriteNotes reaches index 9, so ten children are expected.
				for (int i = 0; i < transform.childCount; i++) {
						notas.Add (transform.GetChild (i).gameObject.GetComponent<Note>());
				}
				Index = 0;
				IndexNotesActives = 0;
		}

		void Update ()
		{
		}

		public void AddChain (int monstruoint, int multiplier,bool sleep=false)
		{
				IndexNotesActives++;
				for (int i = 0; i < multiplier; i++) {
							// The values 1, 2, 4, 8 and 16 map to _Colors 0 to 4, so 8 gives
							// _Colors[3]; any other value keeps the previous col.
							switch (monstruoint) {
								case 1:
										col = _Colors[0];
										break;
								case 2:
										col = _Colors[1];
										break;
								case 4:
										col = _Colors[2];
										break;
								case 8:
										col = _Colors[3];
										break;
								case 16:
										col = _Colors[4];
										break;
						}
						// Index stops at 10: with Index 8 and multiplier 3, slots 8 and 9 light
						// and the third pass does nothing.
						if (Index<10) {
								ChangeSpriteNotes (Index, true, sleep);
						}
						
						if (Index<10)
								Index++;
				}
		}
		
		public void RemoveChain (int multiplier)
		{
				IndexNotesActives--;
				// Dimming uses Index before decrementing, so with Index 3 the note at 2 is dimmed
				// and Index becomes 2.
				if (IndexNotesActives < 10) {
						for (int i = 0; i < multiplier; i++) {
								if (Index > 0) {
										ChangeSpriteNotes (Index, false);
										Index--;
								}
						}
				}
		}
		
		public void Reset ()
		{
				Index = 0;
				offset = 0;
				IndexNotesActives = 0;
				if(IndexNotesActives > 0)
					iTween.StopByName("movernota");
				// Tweens the x position from where it is to offset over 0.25 seconds, calling
				// mover on each update.
				iTween.ValueTo (gameObject, iTween.Hash ("name", "movernota", "from", transform.localPosition.x, "to", offset, "time", 0.25f, "onupdate", "mover", "onupdatetarget", gameObject, "easetype", iTween.EaseType.linear));
				foreach (Note note in notas) 
				{
						note.brillos.SetActive(false);
						note.nota.SetActive(false);
						note.rombo.SetActive(true);
						note.transform.localPosition = new Vector3 (note.transform.localPosition.x, 0, 0);
				}
		}
		
		public void ChangeSpriteNotes (int index, bool state, bool sleep=false)
		{
				if (state) {
					switch (MelodiesManager.instance.LastNote)
						{
							case "C1":
							case "C2":
							case "C3":
							case "C#1":
							case "C#2":
								NoteActualPosition = 10f;
								break;
							case "D1":
							case "D2":
							case "D#1":
							case "D#2":
								NoteActualPosition = 19f;
								break;
							case "E1":
							case "E2":
								NoteActualPosition = -15.8f;
								break;
							case "F1":
							case "F2":
							case "F#1":
							case "F#2":
								NoteActualPosition = 40.3f;
								break;
							case "G1":
							case "G2":
							case "G#1":
							case "G#2":
								NoteActualPosition = -15.8f;
								break;
							case "A1":
							case "A2":
							case "A#1":
							case "A#2":
								NoteActualPosition = -10.8f;
								break;
							case "B1":
							case "B2":
								NoteActualPosition = -1f;
								break;
							
						}
						name = "note";
						if (index > 9)
								index = 9;
						// sleep picks the alternate sprite set for the lit note.
						if(sleep == false)
						{
							notas [index].notasprite.spriteName = "note";
							notas [index].strokesprite.spriteName = "note3";
							notas [index].glowsprite.spriteName ="note2";
						}
						else
						{
							notas [index].notasprite.spriteName = "note4";
							notas [index].strokesprite.spriteName = "note5";
							notas [index].glowsprite.spriteName ="note6";
						}
						notas [index].notasprite.MakePixelPerfect ();
						notas [index].strokesprite.MakePixelPerfect ();
						notas [index].glowsprite.MakePixelPerfect ();
						notas [index].nota.SetActive(true);
						notas [index].rombo.SetActive(false);
						notas [index].transform.localPosition = new Vector3 (notas[index].transform.localPosition.x, NoteActualPosition, 0);
						// Every note gets the same speed: slots 0 to 4 freeze, slot 5 gives 0.6,
						// and slot 9 gives 1; each note is also recolored with col.
						for(int i=0; i<notas.Count;i++){
								if (index <= 4 ) {
										notas [i].anim.speed = 0f;
								}else if(index <= 5){
										notas [i].anim.speed = 0.6f;
								}else if(index <= 6){
										notas [i].anim.speed = 0.7f;
								}else if(index <= 7){
										notas [i].anim.speed = 0.8f;
								}else if(index <= 8){
										notas [i].anim.speed = 0.9f;
								}else {
										notas [i].anim.speed = 1f;
								}
								notas [i].Animar ();
								notas [i].notasprite.color = col;
								UISprite s = notas[i].brillos.GetComponent<UISprite>();
								s.color = col;
						}
				} else {
						// Here index is the lit count, so index - 1 is the top lit note, and
						// RemoveChain only calls this with index above zero.
						for (int i=0; i<index; i++) {
								if (index <= 6) {
										notas [i].anim.speed = 0f;
								}else if(index <= 10){
										notas [i].anim.speed = 0.7f;
								}
								notas [i].Animar ();
						}
						notas [index - 1].Stop ();
						notas [index - 1].nota.SetActive(false);
						notas [index - 1].rombo.SetActive(true);
						notas [index - 1].transform.localPosition = new Vector3 (notas[index - 1].transform.localPosition.x, 0, 0);
				}

				// Reads the field Index, not the index parameter.
				if (Index == 9) {
						notas [9].glowsprite.gameObject.SetActive (true);
				}
		}

		public void PlayMusicSound ()
		{
		}
		/// <summary>
		/// Tween callback, and it also puts y and z back to zero.
		/// </summary>
		public void mover(float value){
				transform.localPosition = new Vector3 (value, 0, 0);
		}

		public void AddNewNote ()
	{
		GameObject go = Instantiate(notaprefab, transform.position, transform.rotation) as GameObject;
		go.name = notas.Count.ToString();
		go.transform.parent = transform;
		go.transform.localScale = new Vector3(1, 1, 1);
		Note note = go.GetComponent<Note>();
		notas.Add(note);
		// The new note sits 100 units right of the previous last note, so notas must already hold
		// at least one note.
		go.transform.localPosition = notas[notas.Count-2].gameObject.transform.localPosition + new Vector3(100,0,0);
	}
}
