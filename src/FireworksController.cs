/*
 * Runs one persistent firework spawner: the first instance to Start survives scene loads, and any
 * later copy destroys its own GameObject. While Active, a coroutine spawns AmountWhite white
 * fireworks and then AmountColored fireworks in random colors from the game mode's color table,
 * waiting Interval seconds after each one. Each firework is taken from GamePlayPool, placed at a
 * random spot within 85% of the UI's half extents and triggered, and its Animator is added to
 * fireworksList. Update polls that list and returns each firework to the pool once its animator
 * reaches the End state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class FireworksController : MonoBehaviour 
{
	#region Properties 
	protected const string TriggerFireworks = "Fireworks";

	public float Interval = 0.25f; // How long to wait to spawn next firework.
	public bool Active;            // Is fireworks controller spawning new fireworks.
	
	public int AmountWhite   = 1;  // How many white firework to spawn before spawning coloured ones. 
	public int AmountColored = 2;  // How many coloured firework to spawn after spawning white ones.
	
	private List<Color> colorsList;                 // The list of colors, from where to get color for coloured firework.
	private List<Animator> fireworksList;           // The list of all firework animators.
	private System.Random random;                   // The random object, that helps to get randimized resault;
	#endregion
	
	#region Static Instance
	public static FireworksController Instance = null;
	#endregion

	void Start() {
		if (Instance != null && Instance != this) {
			Destroy(gameObject);
		} else {
			Instance = this;
			DontDestroyOnLoad(gameObject);
			Initialize();
		}
	}

	void Initialize() {
		fireworksList = new List<Animator>();

		colorsList = GameModeAssets.get ().NumColors.Values.ToList();
        random = new System.Random();
		StartCoroutine(ShowFireworks());
	}

    void OnDestroy()
    {
        StopAllCoroutines();
    }

	private IEnumerator ShowFireworks() {
		int index = 1;
		while (true) {
			if (Active) {
				for (int i = 0; i < AmountWhite; i++) {
					GetFireworkColored(ref index, Color.white);
					yield return new WaitForSeconds(Interval);
				}
				for (int i = 0; i < AmountColored; i++) {
					GetFireworkColored(ref index, GetRandomColor());
					yield return new WaitForSeconds(Interval);
				}
			}
			// Waits one frame between cycles. Active is checked only when a cycle starts, so a
			// cycle already under way still finishes after Active goes false.
			yield return null;
		}
	}

	private bool IsAnimationStopped(Animator animator) {
		if (animator != null) {
			// The state named End on layer 0 marks a finished firework.
			return animator.GetCurrentAnimatorStateInfo(0).IsName("End");
		} else {
			return false;
		}
	}

	private Color GetRandomColor() {
		int index = UnityEngine.Random.Range(0, colorsList.Count);
		return colorsList[index];
	}

	private void GetFireworkColored(ref int index, Color color) {
		GameObject firework = GetFireworks(ref index);
		// Tints every NguiFix under the firework after GetFireworks has already activated and
		// triggered it.
		NguiFix[] nguiFixes = firework.GetComponentsInChildren<NguiFix>();
		foreach (NguiFix nguiFix in nguiFixes) {
			nguiFix.col = color;
		}
	}

	private GameObject GetFireworks(ref int index) 
	{
        float scalar = .85f;
        // Converts pixels to UI units. For example, activeHeight 720 on a 1920×1080 screen gives a
        // ratio of 0.667 and half extents of 640×360, which the 0.85 scalar turns into 544×306.
        float ratio = (float)GlobalScope.UIRoot.GetComponent<UIRoot>().activeHeight / (float)Screen.height;
        int x = (int)(Screen.width * ratio / 2f);
        int y = (int)(Screen.height * ratio / 2f);
        // Keep the visuals on the screen.
        x = (int)(x * scalar);
        y = (int)(y * scalar);

        GameObject firework = GamePlayPool.GetFreeItem(GamePlayPool.PrefabKey.FIREWORKS);
        firework.transform.parent = GlobalScope.UIRoot.transform;
        // Random scale in [1, 2).
        float scale = (float)random.NextDouble() + 1f;
        firework.transform.localScale = Vector3.one * scale;

        // A reused pool object keeps the name from its first spawn, while index grows with every
        // spawn.
        if (firework.name.IndexOf("FireworksAnim_") < 0)
        {
            firework.name = "FireworksAnim_" + index;
        }

		// The integer Range leaves out its maximum, so positions run from −x to x − 1.
		int posX = Random.Range(-x, x);
		int posY = Random.Range(-y, y);	
		
		firework.transform.localPosition = new Vector3(posX, posY, 1);
		firework.transform.localRotation = Quaternion.identity;

        firework.SetActive(true);

		firework.GetComponent<FireworkSound>().AudioPlay();

		Animator fireworkAnimator = firework.GetComponent<Animator>();
		fireworkAnimator.SetTrigger(TriggerFireworks);
		fireworksList.Add(fireworkAnimator);

		index++;

		return firework;
	}

	void Update() {
		ResetAnimators(fireworksList, GamePlayPool.PrefabKey.FIREWORKS, TriggerFireworks);
	}

	private void ResetAnimators(IEnumerable<Animator> list, GamePlayPool.PrefabKey asset, string trigger) {
		// When given the field's own list, removals edit fireworksList directly; any other
		// enumerable is copied first.
		var fList = list as List<Animator> ?? list.ToList ();
		if (fList != null) {
			for (int i = 0; i < fList.Count; i++) {
				Animator fireworkAnimator = fList [i];

				if (ResetAnimator (fireworkAnimator, asset, trigger)) {
					fList.RemoveAt (i);
					// Steps back so that the item shifted into slot i is not skipped.
					i--;
				}
			}
		}
	}

	private bool ResetAnimator(Animator animator, GamePlayPool.PrefabKey asset, string trigger) {
		if (animator != null && IsAnimationStopped(animator)) { 
			animator.ResetTrigger(trigger);
			animator.gameObject.SetActive(false);
			// Parks the object off to the side before flagging it free in the pool.
			animator.transform.localPosition = Vector3.left * 2000f;
			GamePlayPool.FlagFreeItem(asset, animator.gameObject);

			return true;
		}

		return false;
	}
}
