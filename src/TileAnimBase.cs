/*
 * Drives a tile's Animator through string triggers named by the constants declared here. init
 * picks a controller for grid, HUD or popup use and caches which of those names the controller
 * exposes as parameters. changeState, SetTrigger and ResetTriggers then act only on names in that
 * cache. While Locked is true, the trigger and state methods ignore every name except the two
 * sleep states. LateUpdate sends the one-shot Attack and Fall states back to the configured static
 * state.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;


public class TileAnimBase : MonoBehaviour
{
    /// <summary>
    /// Each constant doubles as an Animator trigger parameter name, and AllStates gathers them by
    /// reflection, so a constant added here becomes a recognised state without further wiring.
    /// </summary>
    public const string STATE_STATIC = "Static";
    public const string STATE_IDLE = "Idle";
    public const string STATE_SCARED = "Scared";
    public const string STATE_GRAND_FINALE = "GrandFinale";
    public const string STATE_IDLE_2 = "Idle2";
    public const string STATE_IDLE_3 = "Idle3";
    public const string STATE_ELECTROSHOCK = "Electroshock";
    public const string STATE_HINT = "Hint";
    public const string STATE_THANK_YOU = "ThankYou";
    public const string STATE_FALL_BOUNCING = "FallBouncing";

    public const string STATE_OBJECTIVE_MONSTER_RECEIVE = "ObjectiveMonsterReceive";
    public const string STATE_OBJECTIVE_MONSTER_NOT_RECEIVING = "ObjectiveMonsterNotReceiving";
    public const string STATE_OBJECTIVE_MONSTER_WIN = "ObjectiveMonsterWin";

    public const string STATE_OBJECTIVE_MONSTER_STATIC = "ObjectiveMonsterStatic";
    public const string STATE_OBJECTIVE_MONSTER_IDLE_1 = "ObjectiveMonsterIdle";
    public const string STATE_OBJECTIVE_MONSTER_IDLE_2 = "ObjectiveMonsterIdle2";
    public const string STATE_MUZZLED_STATIC = "MuzzledStatic";
    public const string STATE_MUZZLED_SLEEP = "MuzzledSleep";
    public const string STATE_MUZZLED_IDLE = "MuzzledIdle";

    public const string STATE_END = "End";
    public const string STATE_FREEZE = "Freeze";
    public const string STATE_SLEEP_1_DEEP = "Sleep1";
    public const string STATE_IN_CHAIN = "InChain";
    public const string STATE_IN_CHAIN_SLEEP = "InChainSleep";
    public const string STATE_DROP_THRU = "Fall";
    public const string STATE_TIMER = "Timer";
    public const string STATE_TOUCHED = "Touched";
    public const string STATE_TOUCHED_SLEEP = "TouchedSleep";
    public const string STATE_BOSS_DAMAGE = "BossDamage";
    public const string STATE_BOSS_ATTACK = "BossAttack";
    public const string STATE_PRE_GAME_POPUP = "PreGamePopup";
    public const string STATE_WIN_POPUP = "WinPopup";
    public const string STATE_LOSE_POPUP = "LosePopup";
    public const string STATE_HEAL = "Heal";
    public const string STATE_SLEEP_2_SHALLOW = "Sleep";
    public const string STATE_BOSS_DEATH = "Death";
    public const string STATE_FLEA_REMOVE = "STATE_FLEA_REMOVE";

    public const string STATE_BUBBLE_ATTACK = "Attack";

    public const string STATE_FLEA = "STATE_FLEA";
    public const string STATE_FLEA_TOUCHED = "STATE_FLEA_TOUCHED";
    public const string STATE_DELIVER_DROP = "Resbala";
 
    public const string STATE_ICE_BROKEN = "IceBroken";
    public const string STATE_ICE_DESTROYED = "IceDestoyed";

    public const string STATE_SHARE_HEART = "ShareHeart";

    public const string STATE_NO_MOVES = "NoMoves";

    public const string STATE_SPECIAL_OFF = "SpecialOff";
    public const string STATE_STARTER_PACK = "StarterPack";

    public const string STATE_NO_HEARTS = "NoHearts";

    public const string STATE_SAD = "Sad";

    public const string STATE_HELP_PACK = "HelpPack";

    public const string STATE_REWARD = "Reward";

    public const string STATE_YOUR_MESSAGES = "YourMessages";

    public const string STATE_STUCK = "Stuck";

    /// <summary>
    /// Reflection keeps only public static fields that are compile-time constants (literal and not
    /// init-only) and takes their string values, giving the list that AvailableStates filters the
    /// controller's parameters against.
    /// </summary>
    protected static List<string> AllStates = typeof (TileAnimBase).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
            .Where(fi => fi.IsLiteral && !fi.IsInitOnly).Select(fi=>fi.GetRawConstantValue() as string).ToList();

    /// <summary>
    /// Names still accepted by changeState, SetTrigger, ResetTriggers and SetState while Locked is
    /// true.
    /// </summary>
    protected static List<string> excludedLock = new List<string> {STATE_SLEEP_1_DEEP,STATE_SLEEP_2_SHALLOW};

	protected string animPrefix = "noname";
    public bool logEnabled { get; set; }

    /// <summary>
    /// Pool type key, written through CurrentType.
    /// </summary>
    protected int currentType = 0;


    public int CurrentType
    {
        set { currentType = value; }
    }

    public bool Locked { get; set; }

    /// <summary>
    /// init chooses among these based on InHUD and InPopup, so those flags must be set before init
    /// runs.
    /// </summary>
    public RuntimeAnimatorController gridController;
	public RuntimeAnimatorController hudController;
	public RuntimeAnimatorController popupController;

    private bool isAwake = false;

    public bool IsAwake
    {
        get
        {
            return isAwake;
        }
    }

    /// <summary>
    /// State starts as a marker value that matches none of the state constants.
    /// </summary>
    protected virtual void Awake()
    {
        State = "awake";
        isAwake = true;
    }

    private string[] availableStates = null;

    public string[] AvailableStates
	{
		get 
		{
            // Once built, the array is returned as is on every later read.
            if (availableStates != null)
            {
                return availableStates;
            }

			// While the Animator is missing or inactive nothing is cached and null comes back,
			// which callers treat as having no states.
			if(Animator != null && Animator.gameObject.activeInHierarchy)
			{
				// Sized to all parameters but filled only with names found in AllStates, so
				// trailing slots stay null; for example, 5 parameters with 3 matches give 3 names
				// followed by 2 nulls.
				availableStates = new string[Animator.parameters.Count()];
				int c = 0;

				foreach (AnimatorControllerParameter param in Animator.parameters)
				{
					if(AllStates.Contains(param.name))
					{
                        availableStates[c] = param.name;
					    c++;
					}
				}

                return availableStates;
			}
			else
			{
				return null;
			}
		}
    }

    public string State { get; protected set; }

    public Animator Animator { get; protected set; }

    protected string staticState = STATE_STATIC;

	public string GetStaticState()
	{
		return staticState;
	}

    protected string[] idlesState;

    public void SetIdleState(string[] value)
    {
        idlesState = value;
    }

    public virtual string AnimPrefix
	{
		set
		{
			animPrefix = value;
			init();
		}

		get
		{
			return animPrefix;
		}
	}


    /// <summary>
    /// Re-run each time AnimPrefix is set; it does nothing when animPrefix is null or empty.
    /// </summary>
    public virtual void init()
    {
        if(!string.IsNullOrEmpty(animPrefix))
        {
            Animator = gameObject.GetComponent<Animator>(); 
            // A ReveledManager component takes priority and its Execute is called instead of
            // assigning a controller; otherwise HUD, then popup, then grid is chosen, and the
            // existing controller is kept, with a warning only when it is null.
            var revealed = gameObject.GetComponent<ReveledManager>();
            if (revealed != null)
            {
                revealed.Execute();
            }
            else if(InHUD && hudController != null)
            {
                Animator.runtimeAnimatorController = hudController;
            }
            else if (InPopup && popupController != null)
            {
                Animator.runtimeAnimatorController = popupController;
            }
            else if(gridController != null)
            {
                Animator.runtimeAnimatorController = gridController;
            }
            else if (Animator.runtimeAnimatorController == null)
            {
                Debug.LogWarning("Missing controller", this);
            }

			Animator.transform.localScale = Vector3.one;

			var avStates = AvailableStates; //Preload to caché (Por algún problema el objeto del pool no lo lee)
        }
    }

    private void LateUpdate()
    {
        update();
    }
	
    public bool InHUD = false;
    public bool InPopup = false;
    protected float enabledTimer;

    /// <summary>
    /// Checks layer 0 only and gives false while the Animator is missing or inactive.
    /// </summary>
    public bool IsInState(string state)
    {
        if (Animator != null && Animator.gameObject.activeInHierarchy)
        {
            return Animator.GetCurrentAnimatorStateInfo(0).IsName(state);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// normalizedTime above 1 means the current state has played past one full cycle; with no
    /// transition running that counts as stopped, as does a missing or inactive Animator.
    /// </summary>
    public bool IsAnimationStopped()
    {
        if (Animator != null && Animator.gameObject.activeInHierarchy)
        {
            return Animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && !Animator.IsInTransition(0);
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Runs every LateUpdate: once State is Attack or Fall, the static state is requested at once.
    /// If the static trigger is unavailable, changeState does nothing and the request repeats each
    /// frame.
    /// </summary>
    protected virtual void update()
    {
        if (Animator != null && Animator.gameObject.activeInHierarchy)
        {
            if (State == STATE_BUBBLE_ATTACK || State == STATE_DROP_THRU)
            {
                changeState(staticState);
            }
        }
    }

    protected virtual void sendFallThroughSFX()
    {
        AudioManager.playOneShotTotal(AudioManager.ID_SFX_LEAF);
    }

    protected string lastState;

    /// <summary>
    /// All available triggers are reset first so only the new one is pending; unknown names, a
    /// missing or inactive Animator, and lock-blocked names are ignored silently.
    /// </summary>
    public virtual void changeState(string state)
    {
        if (Locked && !excludedLock.Contains(state))
            return;
        

        if (Animator != null && Animator.gameObject.activeInHierarchy && AvailableStates!=null && AvailableStates.Contains(state))
        {
            ResetAllStates();
            SetTrigger(state);

            if (logEnabled)
            {
                Debug.LogError(AnimPrefix + " state=" + state);
            }
        }
    }

	/// <summary>
	/// The lock is checked here when scheduling and again when the coroutine calls changeState.
	/// </summary>
	public virtual void  changeState(string state, float delay)
	{
        if (Locked && !excludedLock.Contains(state))
            return;
        

		// Unity cannot start a coroutine on an inactive GameObject, so that case and a zero or
		// negative delay apply the change immediately.
		if(delay>0 && gameObject.activeInHierarchy)
			StartCoroutine(WaitAndChangeState(state,delay));
		else
			changeState(state);
	}

	IEnumerator WaitAndChangeState(string state, float delay)
	{
		yield return new WaitForSeconds(delay);
		changeState(state);
	}

    //States

    public bool HasState(string state)
    {
        return AvailableStates != null && AvailableStates.Contains(state);
    }

    /// <summary>
    /// With idlesState set, each entry is equally likely: for {Idle, Idle3}, Random.Range(0, 2)
    /// returns 0 or 1. Otherwise Idle2 and Idle split evenly when Idle2 exists, else Idle is
    /// returned.
    /// </summary>
    public virtual string GetIdleState()
    {
        if (idlesState != null && idlesState.Length>0)
        {
            int rnd = UnityEngine.Random.Range(0, idlesState.Length);
            return idlesState[rnd];
        }
        else
        {
            return HasState(STATE_IDLE_2) && UnityEngine.Random.Range(0, 2) == 0 ? STATE_IDLE_2 : STATE_IDLE;
        }
    }

    public virtual void ChangeToIdle()
    {
        changeState(GetIdleState());
    }

    public void ResetAllStates()
    {
        ResetTriggers(AvailableStates);
    }
    
    /// <summary>
    /// Sets the trigger and records it as State; unlike changeState it leaves other pending
    /// triggers in place.
    /// </summary>
    public void SetTrigger(string state)
    {
        if (Locked && !excludedLock.Contains(state))
            return;


        if (Animator != null && Animator.gameObject.activeInHierarchy && AvailableStates!=null && AvailableStates.Contains(state))
        {
            Animator.SetTrigger(state);
            SetState(state);
        }
    }

    /// <summary>
    /// Lock-blocked, null and unavailable names are skipped one by one without stopping the loop,
    /// which also covers the null padding in AvailableStates.
    /// </summary>
    public void ResetTriggers(params string[] triggers)
    { 
        if (Animator != null && Animator.gameObject.activeInHierarchy)
        {
            foreach(string t in triggers)
            {
                if (Locked && !excludedLock.Contains(t))
                    continue;


                if (t != null && AvailableStates!=null && AvailableStates.Contains(t))
                {
                    Animator.ResetTrigger(t);
                }
            }
        }
    }

    /// <summary>
    /// Keeps the previous State in lastState; reached from SetTrigger after the trigger fires, and
    /// directly from subclasses that show state without an Animator.
    /// </summary>
    public virtual void SetState(string newState)
    {
        if (Locked && !excludedLock.Contains(newState))
            return;


        lastState = State;
		State = newState;
    }

    public virtual void setColor(int color, int special, int health)
    {
        //nothing
    }

	/// <summary>
	/// Changes the state that update returns Attack and Fall to.
	/// </summary>
	public void setStaticState(string staticState)
	{
		this.staticState = staticState;
	}

    /// <summary>
    /// Drops any delayed state change still waiting in WaitAndChangeState.
    /// </summary>
    void OnDestroy()
    {
        StopAllCoroutines();
    }

    void ReturnToPool()
    {
        if (gameObject != null && !object.ReferenceEquals(gameObject,null))
        {
            gameObject.SetActive(false);

            if (GamePlayPool.FlagFreeItem(currentType, gameObject))
            {
                transform.parent = GameScope.Instance.PoolHolder.transform;
            }

            currentType = 0;
        }
    }
   
}
