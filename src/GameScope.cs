using UnityEngine;

/// <summary>
/// The GameMode scene's registry of the HUD and grid holders, filled in the inspector. The grid,
/// pools and tutorials parent their objects under these and read world positions from them.
/// </summary>
public class GameScope : MonoBehaviour
{
	private static GameScope _Instance;

	public GameObject UIRoot;
	public GameObject GridElementsHolder;
	public GameObject GridMinorElementsHolder;
	public GameObject DreamcrackerHolder;
	public GameObject PoolHolder;
	public GameObject BossAttackAnchor;
	public GameObject BossHealth;
	public GameObject ObjectiveCount1;
	public GameObject ObjectiveCount2;
	public GameObject Tambourine;
	public GameObject BoosterButton1;
	public GameObject BoosterButton2;
	public GameObject BoosterButton3;
	public GameObject BoosterButton4;
	public GameObject BoosterButton5;
	public GameObject BoosterPanelButtonYes;
	public GameObject TopBackHolder;
	public GameObject InGameScoreLabel;
	public GameObject InGameScoreDesc;

	public static GameScope Instance
	{
		get
		{
			// GameManager may wake before this holder does.
			if (_Instance == null)
			{
				_Instance = UnityUtil.findInstanceOfType<GameScope>();
			}
			return _Instance;
		}
	}

	void Awake()
	{
		_Instance = this;
	}

	void OnDestroy()
	{
		if (_Instance == this)
		{
			_Instance = null;
		}
	}
}
