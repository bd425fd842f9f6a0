using UnityEngine;

/// <summary>
/// Keeps the full-screen booster animations, one of each, made from the prefabs set on this
/// component the first time they are asked for. While a game view is up they play under its UI
/// root (SetParentForScores); otherwise they wait, hidden, under this object, which survives
/// scene loads so they are made only once. Each animation gives itself back through its
/// BoosterAnimController.
/// </summary>
public class PowerUpsPool : MonoBehaviour
{
	/// <summary>
	/// Stored in the animations' BoosterAnimController, so the order is kept.
	/// </summary>
	public enum PowerUpPoolElem
	{
		QUAVER,
		BOLA_DE_DISCO,
		APPLAUSE,
		MICROFONO,
	}

	static PowerUpsPool _Instance;

	public GameObject _QuaverPrefab;
	public GameObject _BolaDeDiscoPrefab;
	public GameObject _ApplausePrefab;
	public GameObject _MicrofonoPrefab;

	GameObject[] _Elems = new GameObject[4];
	Transform _ScoresParent;

	public static PowerUpsPool Instance
	{
		get { return _Instance; }
	}

	void Awake()
	{
		if(_Instance != null && _Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_Instance = this;
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if(_Instance == this)
		{
			_Instance = null;
		}
	}

	public GameObject GetQuaver()
	{
		return get(PowerUpPoolElem.QUAVER, _QuaverPrefab);
	}

	public GameObject GetBolaDeDisco()
	{
		return get(PowerUpPoolElem.BOLA_DE_DISCO, _BolaDeDiscoPrefab);
	}

	public GameObject GetApplause()
	{
		return get(PowerUpPoolElem.APPLAUSE, _ApplausePrefab);
	}

	public GameObject GetMicrofono()
	{
		return get(PowerUpPoolElem.MICROFONO, _MicrofonoPrefab);
	}

	public void ReturnToPool(PowerUpPoolElem elem)
	{
		GameObject go = _Elems[(int)elem];
		if(go != null)
		{
			go.SetActive(false);
			go.transform.parent = transform;
		}
	}

	public void SetParentForScores(Transform parent)
	{
		_ScoresParent = parent;
	}

	/// <summary>
	/// Takes every animation back under this object before the game view goes, so they are not
	/// destroyed with it.
	/// </summary>
	public void DetachParentForScores()
	{
		_ScoresParent = null;
		for(int i = 0; i < _Elems.Length; i++)
		{
			ReturnToPool((PowerUpPoolElem)i);
		}
	}

	/// <summary>
	/// The animation comes hidden and restarted, under the game view's UI root; the caller shows
	/// and places it.
	/// </summary>
	GameObject get(PowerUpPoolElem elem, GameObject prefab)
	{
		GameObject go = _Elems[(int)elem];
		if(go == null)
		{
			go = (GameObject)Instantiate(prefab);
			BoosterAnimController controller = go.GetComponent<BoosterAnimController>();
			if(controller != null)
			{
				controller.elemType = elem;
			}
			_Elems[(int)elem] = go;
		}
		go.SetActive(false);
		go.transform.parent = _ScoresParent != null ? _ScoresParent : transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		return go;
	}
}
