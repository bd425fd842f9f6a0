/*
 * Wraps the FMOD Studio event system behind one Unity component whose state is almost entirely
 * static, so calls work from anywhere once the scene's instance has run Start. Start builds a
 * mute-control event and a set of map music tracks, all started silently. Gamemode swaps these map
 * tracks for one gameplay track, and Mapmode swaps back. Mute, cutscene and popup calls then steer
 * those same instances through event parameters. One-shot helpers fetch an event by path, start it
 * and release it, while a few named slots keep at most one loud, power-up or character sound
 * alive. Most entry points also adjust float collect and chorus states that are kept between 0 and
 * 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The static instance field keeps the first component to wake, but every enabled copy still runs
/// its own OnEnable and Start. Those methods rewrite the same static event fields.
/// </summary>
public class AudioManager : MonoBehaviour
{
    #region IDs
    //UI TUNE- click effect

    public static string ID_ERROR = "event:/SFX/Error";

    /// <summary>
    /// Event paths are passed to FMOD_StudioSystem.instance.GetEvent. A path that does not resolve
    /// makes the one-shot helpers log a warning and play nothing.
    /// </summary>
    public static string ID_SFX_MENU_CLICK = "event:/SFX/UI/MenuClick_03";

    public static string ID_SFX_POPUP_CLOSE = "event:/SFX/UI/PopUp_Close_01";
    public static string ID_SFX_POPUP_OPEN = "event:/SFX/UI/PopupOpen";

    public static string ID_SFX_ICE_CRACK = "event:/SFX/Gameplay/IceBreaks_01";
    public static string ID_SFX_CHORUS = "event:/SFX/Gameplay/Chorus_Oh";
    public static string ID_SFX_SUPERCHORUS = "event:/SFX/Gameplay/Super_Chorus";
    public static string ID_SFX_GRUMPEE_BOSS = "event:/SFX/Boss/GrumpeeBoss";
    public static string ID_SFX_GRUMPEE_BOSS_DIE = "event:/SFX/Boss/GrumpeeBossDefeat";
    public static string ID_SFX_LOSE_JINGLE = "event:/SFX/Gameplay/Derrota_001";

    public static string ID_SFX_STARS_1 = "event:/SFX/Gameplay/Star1";
    public static string ID_SFX_STARS_2 = "event:/SFX/Gameplay/Star2";
    public static string ID_SFX_STARS_3 = "event:/SFX/Gameplay/Star3";

    public static string ID_SFX_COLLECT_FLOWER = "event:/SFX/Gameplay/CollectFlower";

    public static string ID_SFX_REFILL_BOUNCE = "event:/SFX/Gameplay/RefillScreenWithMonsterBounce_01";

    public static string ID_MSX_MUTE = "event:/Music/MusicOff";

    public static string ID_SFX_SUPERIFY_MONSTERS = "event:/SFX/Gameplay/SuperifyMonster_01";
    public static string ID_SFX_BUBBLIFY_MONSTERS = "event:/SFX/Gameplay/BubblifyMonsters";
    public static string ID_SFX_BLOW_BUBBLE = "event:/SFX/Gameplay/BlowBubble";

    public static string ID_SFX_GRANDE_FINALE_VICTORY_SCREAMS = "event:/SFX/Chirpees/GrandeFinaleVictoryScreams";

    public static string ID_SFX_DELIVERY_SUCCESS = "event:/SFX/DeliveryItem/DeliveryItemSuccess";
    public static string ID_SFX_DELIVERY_HIT = "event:/SFX/DeliveryItem/DeliveryItemHit";
    public static string ID_SFX_LEAF = "event:/SFX/Gameplay/Leaf";
    public static string ID_SFX_HAPPEE = "event:/SFX/Chirpees/Happee";
    public static string ID_SFX_HAPPEE_TAP = "event:/SFX/Chirpees/Happee_tap";
    public static string ID_SFX_GRUMPEE_TAP = "event:/SFX/Chirpees/GrumpeeTap";
    public static string ID_SFX_SLEEPEE = "event:/SFX/Chirpees/Sleepee";
    public static string ID_SFX_REFILL = "event:/SFX/Gameplay/RefillScreenWithMonster_01";
    public static string ID_SFX_PURCHASE_SUCCESS = "event:/SFX/UI/PurchaseSuccess";

    public static string ID_SFX_GRAND_FINALE = "event:/SFX/Gameplay/GrandFinaleSFX";
    public static string ID_SFX_GRAND_FINALE_POPUP = "event:/SFX/Gameplay/GrandFinalePopup";

    //consumable b
    public static string ID_SFX_CONSUMABLE_MIC = "event:/SFX/Consumables/PowerUp_Microfonos_01";
    public static string ID_SFX_CONSUMABLE_DISCO = "event:/SFX/Consumables/PowerUp_BolaEspejos_02";
    public static string ID_SFX_CONSUMABLE_APPLAUSE = "event:/SFX/Consumables/PowerUp_Aplausos_01";
    public static string ID_SFX_CONSUMABLE_QUAVER = "event:/SFX/Consumables/ConsumableTriangle";
    public static string ID_SFX_CONSUMABLE_SPEAKER = "event:/SFX/Consumables/ConsumableTrumpet";
    public static string ID_SFX_CONSUMABLE_PULSE = "event:/SFX/Consumables/ConsumableFlute";
    public static string ID_SFX_CONSUMABLE_SPOTLIGHTS = "event:/SFX/Consumables/ConsumableMicrophone";

    public static string ID_SFX_COLLECT_SWOOSH = "event:/SFX/GamePlay/CollectSwoosh";

    //Super Chirpee Abilities
    public static string ID_SFX_REMOVE_FLEAS = "event:/SFX/Gameplay/RemoveFleas";
    public static string ID_SFX_GIVE_FLEAS = "event:/SFX/Gameplay/GiveFleas";
    public static string ID_SFX_CHIRPEE_REMOVE = "event:/SFX/Gameplay/ChirpeeRemove";

    //BOSS MELODIES
    public static string ID_SFX_BOSS_IDLE = "event:/SFX/Boss/BossSelection.asset_01";
    public static string ID_SFX_BOSS_DAMAGED = "event:/SFX/Boss/BossDamage";
    public static string ID_SFX_BOSS_WON_PLAYER_LOST = "event:/SFX/Boss/BossWinPlayerLost";
    public static string ID_SFX_BOSS_BOSS_DEFEAT = "event:/SFX/Boss/BossDefeat_01";
    public static string ID_SFX_BOSS_BOSS_ATTACK = "event:/SFX/Boss/BossAttack_01";
    public static string ID_SFX_BOSS_BOSS_SELECTION = "event:/SFX/Boss/BossSelection";

    //Map object
    public static string ID_SFX_MAP_CHARACTER_SFX = "event:/SFX/MapCharacterSFX/MapCharacterSFXMaster";

    public static string ID_SFX_TOTEM_ELEMENT = "event:/SFX/Gameplay/TotemElement";
    public static string ID_SFX_TOTEM_EXPLODE = "event:/SFX/Gameplay/TotemExplode";
    public static string ID_SFX_TOTEM_DROP = "event:/SFX/Gameplay/TotemDrop";

    public static string ID_SFX_BOSS_ABILITY = "event:/SFX/Boss/BossAbility";

    public static string ID_MSX_INGAME = "event:/Music/InGameMusic";
    public static string ID_MSX_SPLASH = "event:/Music/Splash";

    public static string ID_MSX_CUTSCENE1 = "event:/Music/Cutscene1";
    public static string ID_MSX_CUTSCENE2 = "event:/Music/Cutscene2";
    public static string ID_MSX_CUTSCENE3 = "event:/Music/Cutscene3";
    #endregion

    /// <summary>
    /// Used as the starting chorus bonus, as the value markChorusCollected and sendSFXHappee write,
    /// and as the +0.1 step setMusicCollectState applies for values 500 to 2199.
    /// </summary>
    private const float CHORUS_BONUS_VALUE = 0.1f;

    /// <summary>
    /// Assigned only by the first Awake; later components leave it unchanged.
    /// </summary>
    public static AudioManager instance;

    #region Music, SFX, Melody Instance Members
    /// <summary>
    /// When true, most public entry points return at once. MusicOn, MusicOff, Gamemode, Mapmode,
    /// ShowPopup, HidePopup, MelodyReset, the volume tuners and the playOneShot overloads do not
    /// check it.
    /// </summary>
    public static bool _DebugAudioDisabled = false;

    /// <summary>
    /// Nothing in this class reads or writes this flag after its initial value.
    /// </summary>
    private static bool _IntroPlayedAlready = false;

    /// <summary>
    /// Works as a set of color ids: addToCollectedColors skips duplicates, and
    /// playCollectedColorSFXs empties it.
    /// </summary>
    private static List<int> _collectedColors = new List<int>();

    // Gameplay
    private static float _ChorusBonus = 0.1f;
    /// <summary>
    /// Running music collect level, changed in steps by setMusicCollectState and clamped to
    /// _CollectMinValue.._CollectMaxValue unless set by override.
    /// </summary>
    private static float _CurrentMusicCollectState = 0.0f;
    /// <summary>
    /// Running chorus level, moved by setChorusCollectState; several SFX senders push it up by
    /// passing 2200.
    /// </summary>
    private static float _CurrentChorusCollectState = 0.0f;

    private static float _StarBonus = 0;
    private static float _Audio_ChorusCollected = 0;
    private static float _BoosterChange = 0.0f;

    /// <summary>
    /// +value for a good collect
    /// -value for a wrong collect
    /// 
    /// Applied when collecting chirpees
    /// </summary>
    private static float _CollectSuccessChange = 0.0f;
    private static float _CollectWrongChange = 0.0f;

    private static float _CollectChorusSuccess = 0.0f;
    private static float _CollectChorusWrong = 0.0f;

    private static float _BoosterChorus = 0.0f;
    private static float _ChirpeeAmount = 0.0f;
    /// <summary>
    /// These bounds (0 to 1) are the clamp range for both the music and the chorus collect states.
    /// </summary>
    private static float _CollectMaxValue = 1.0f;
    private static float _CollectMinValue = 0.0f;
    /// <summary>
    /// The chorus state is clamped with the collect bounds above, not with these two fields.
    /// </summary>
    private static float _ChorusMaxValue = 1.0f;
    private static float _ChorusMinValue = 0.0f;

    // Map-Event
    private static float _sendLevelTurnsLeft = 0.0f;

    private static float _LevelID = 0.0f;
    private static int _AreaID = 0;
    private static float _totalTurns = 0.0f;
    /// <summary>
    /// Holds the map tracks created in Start. MSX_Rock50 is added twice because MSX_Rock80 is the
    /// same instance, so loops over this list touch that track twice.
    /// </summary>
    public static List<FMOD.Studio.EventInstance> MapInstances = new List<FMOD.Studio.EventInstance>();
    /// <summary>
    /// Holds the current gameplay track that Gamemode chose. Mapmode, the volume tuners,
    /// MusicOn/MusicOff and the popup methods act on whatever this holds.
    /// </summary>
    public static FMOD.Studio.EventInstance MSX_GameMusic;
    /// <summary>
    /// Long-lived event whose MuteMSX parameter carries the music on/off setting. Start recreates
    /// it, and setMusicState rewrites it.
    /// </summary>
    public static FMOD.Studio.EventInstance MSX_Mute;
    public static FMOD.Studio.EventInstance SFX_Characters;
    public static FMOD.Studio.EventInstance SFX_CharactersGeneric;
    public static FMOD.Studio.EventInstance MSX_Cutscene;
    /// <summary>
    /// Shared by PlayJingle and playOneShotTotal; it only remembers the latest instance either one
    /// started.
    /// </summary>
    public static FMOD.Studio.EventInstance SFX_Total;
    public static FMOD.Studio.EventInstance SFX_Loud;
    public static FMOD.Studio.EventInstance SFX_Powerup;

    public static FMOD.Studio.EventInstance MSX_Boss;
    public static FMOD.Studio.EventInstance MSX_Clasica;
    public static FMOD.Studio.EventInstance MSX_Rock50;
    public static FMOD.Studio.EventInstance MSX_Jazz;
    public static FMOD.Studio.EventInstance MSX_Reggae;
    public static FMOD.Studio.EventInstance MSX_Disco;
    public static FMOD.Studio.EventInstance MSX_Rock80;
    public static FMOD.Studio.EventInstance MSX_8bit;

    /// <summary>
    /// Parameter handle on MSX_Mute. It is refetched in setMusicState before each write, so a stale
    /// handle from an earlier MSX_Mute is not reused.
    /// </summary>
    public static FMOD.Studio.ParameterInstance MuteMSX;

    /// <summary>
    /// Values start at 1, so an int cast from any member passes the &gt; 0 check in
    /// PlayMapObjectSFX.
    /// </summary>
    public enum MAP_MONSTER_SOUND_ID
    {
        MGREEN_MOTHER = 1,
        MYELLOW_ABOVEHORN = 2,
        MBLUE_IN_WATER_1 = 3,
        MGRUMPEE_1 = 4,
        MPURPLE_1 = 5,
        MPURPLE_ONBEACH = 6,
        MHAPPIEE_ONBEACH = 7,
        MBLUE_IN_WATER_2 = 8,
        MBLUE_IN_WATER_3 = 9,
        MRED_1 = 10,
        MRED_2 = 11,
        MPURPLE_IN_SNOW = 12,
    };

    private static FMOD.Studio.EventInstance[] _PersistentIngameEvents;
    #endregion

    /// <summary>
    /// Awake runs before Start, so instance is set before this component builds the shared events.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Ids of 0 or below are ignored. A positive id goes to the map-character event as its
    /// MapCharacterID parameter, for example 5 plays that event with MapCharacterID = 5.
    /// </summary>
    public static void PlayMapObjectSFX(int _Id)
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        if (_Id > 0)
        {
            playOneShot(ID_SFX_MAP_CHARACTER_SFX, "MapCharacterID", _Id);
        }
    }

    /// <summary>
    /// Runs on every enable, so the tablet buffer setting is applied again each time the component
    /// is re-enabled.
    /// </summary>
    void OnEnable()
    {
        lowerBufferRateFix();
    }

    /// <summary>
    /// Only on devices that NaturalOrientation reports as tablets, this sets the low-level mixer to
    /// four DSP buffers of 1024 samples each, taken from the Studio system.
    /// </summary>
    void lowerBufferRateFix()
    {
        if (NaturalOrientation.isTablet())
        {
            Debug.Log("AudioManager: Lowering the buffer for Certain tablets with settings: setDSPBufferSize(1024, 4)");
            FMOD.System core = null;
            FMOD.Studio.UnityUtil.ERRCHECK(FMOD_StudioSystem.instance.System.getLowLevelSystem(out core));
            core.setDSPBufferSize(1024, 4);
        }
    }

    /// <summary>
    /// Every block is guarded by a GetEvent check, so a missing bank leaves the old static
    /// instances untouched instead of replacing them.
    /// </summary>
    void Start()
    {
        #region Music, SFX, Melody Start
        if (_DebugAudioDisabled)
        {
            return;
        }

        //Music | creates instances of all possible music event assets in the Map
        if (FMOD_StudioSystem.instance.GetEvent(ID_MSX_MUTE) != null)
        {
            // Because the field is static, an earlier component's mute event may still exist; it
            // is stopped and released first so two mute events never run at once.
            if (MSX_Mute != null)
            {
                MSX_Mute.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                MSX_Mute.release();
            }
            MSX_Mute = FMOD_StudioSystem.instance.GetEvent(ID_MSX_MUTE);
            MSX_Mute.start();
            MSX_Mute.getParameter("MuteMSX", out MuteMSX);
            // Music on writes 1 and music off writes 0 to the MuteMSX parameter.
            MuteMSX.setValue(GameSettings.MusicOn?1:0);     
        }

        if (FMOD_StudioSystem.instance.GetEvent("event:/Music/Mapa/Clasica") != null)
        {
            // Distinct merges the shared Rock50/Rock80 entry, so that instance is stopped and
            // released once rather than twice.
            foreach (FMOD.Studio.EventInstance old in MapInstances.Distinct().ToList())
            {
                old.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                old.release();
            }
            // Clearing before the Add calls keeps the list from growing each time Start runs
            // again.
            MapInstances.Clear();

            MSX_Boss = FMOD_StudioSystem.instance.GetEvent("event:/Music/Mapa/Boss");
            MSX_Clasica = FMOD_StudioSystem.instance.GetEvent("event:/Music/Mapa/Clasica");
            MSX_Rock50 = FMOD_StudioSystem.instance.GetEvent("event:/Music/Mapa/Rock50");
            MSX_Jazz = FMOD_StudioSystem.instance.GetEvent("event:/Music/Mapa/Jazz");
            MSX_Reggae = FMOD_StudioSystem.instance.GetEvent("event:/Music/Mapa/Reggae");
            MSX_Disco = FMOD_StudioSystem.instance.GetEvent("event:/Music/Mapa/Disco");
            // Rock80 reuses the Rock50 instance instead of loading its own event, so both fields
            // refer to one track.
            MSX_Rock80 = MSX_Rock50;
            MSX_8bit = FMOD_StudioSystem.instance.GetEvent("event:/Music/Mapa/8bit");

            MapInstances.Add(MSX_Boss);
            MapInstances.Add(MSX_Clasica);
            MapInstances.Add(MSX_Rock50);
            MapInstances.Add(MSX_Jazz);
            MapInstances.Add(MSX_Reggae);
            MapInstances.Add(MSX_Disco);
            MapInstances.Add(MSX_Rock80);
            MapInstances.Add(MSX_8bit);

            //spawn all the instances at 0 volume
            foreach (FMOD.Studio.EventInstance instance in MapInstances)
            {
                instance.setVolume(0);
                instance.start();
            }
        }
        #endregion
    }

    /// <summary>
    /// /<eventPath> : event:/Music/Cutscene1 - Tutorial; event:/Music/Cutscene2 - Boss intro ; event:/Music/Cutscene3 - Final Cinematic
    /// Starts a new music theme for each new Cutscene
    /// </summary>
    public static void CutsceneMusic(string eventpath)
    {
        // Returns without muting anything when audio is disabled, and does nothing either when
        // music is off or the path does not resolve.
        if (_DebugAudioDisabled)
        {
            return;
        }

        Debug.LogWarning(eventpath);
        //Music
        if (GameSettings.MusicOn == true && FMOD_StudioSystem.instance.GetEvent(eventpath) != null)
        {
            // Before the cutscene track starts, MusicOff sets MSXMute to 1 on every map track and
            // on the gameplay track; StopCutsceneMusic undoes this.
            MusicOff(); //Muting Inmemory Music first
            MSX_Cutscene = FMOD_StudioSystem.instance.GetEvent(eventpath);
            MSX_Cutscene.start();
        }
    }

    /// <summary>
    /// /Starts the inmemory Music, When Cutscene is Over
    /// </summary>
    public static void StopCutsceneMusic()
    {
        // A cutscene track that was never created is skipped. The field is not cleared afterwards,
        // so a second call fades the same track and calls MusicOn again.
        if (MSX_Cutscene != null)
        {
            MSX_Cutscene.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            MusicOn();
        }
    }

    /// <summary>
    /// set boss=false to acitvate the correspondive music to the Current Level
    /// </summary>
    /// <param name="map"> / Starter 0 / Candy 1 / Jungle 2 / Volcano 3 / Wood 4 / Fungus 5 / Roller 6 </param>
    /// <param name="boss"></param>
    public static void Gamemode(int map, bool boss)
    {
        // Caps the map index at 7, so map 9 loads "Gameplay_7"; indexes below 0 are not changed
        // and build paths such as "Gameplay_-1".
        map = Mathf.Min(map, 7);

        // Map tracks fade out rather than cut, and the previous gameplay track fades too before
        // the field is overwritten.
        foreach (FMOD.Studio.EventInstance instance in MapInstances)
        {
            instance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }

        if (MSX_GameMusic != null)
        {
            MSX_GameMusic.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }

        if (boss)
        {
            MSX_GameMusic = FMOD_StudioSystem.instance.GetEvent("event:/Music/GameplayMusic/Gameplay_Boss");
        }
        else
        {
            MSX_GameMusic = FMOD_StudioSystem.instance.GetEvent("event:/Music/GameplayMusic/Gameplay_" + map);
        }

        //Music
        if (MSX_GameMusic != null && GameSettings.MusicOn)
        {
            MSX_GameMusic.start();
            MSX_GameMusic.setVolume(1);
        }
    }

    /// <summary>
    /// set the map music back to the progressive music
    /// </summary>
    public static void Mapmode()
    {
        // Restarts the map tracks only when music is on, and fades out the current gameplay track
        // in both cases. Gamemode must have set MSX_GameMusic first.
        if (GameSettings.MusicOn)
        {
            foreach (FMOD.Studio.EventInstance instance in MapInstances)
            {
                instance.start();
            }
        }

        MSX_GameMusic.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }

    #region Music, SFX, Melody Public Methods
    public static void loadInGameMusic()
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        // With the splash event present, this plays it as a cutscene, then zeroes the melody state
        // twice: once through setMusicCollectStateLevelStart and once more in MusicReset.
        // sendLevelProgress(0) only logs, since only 10 triggers its reset.
        if (FMOD_StudioSystem.instance.GetEvent(ID_MSX_SPLASH) != null)
        {
            if (_DebugAudioDisabled)
            {
                return;
            }

            CutsceneMusic(ID_MSX_SPLASH);

            sendLevelProgress(0);
            setMusicCollectStateLevelStart();
            MusicReset();
        }
    }

    public static void markChorusCollected()
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        // Writes the fixed 0.1 bonus; repeated calls leave the same value.
        _ChorusBonus = CHORUS_BONUS_VALUE;
    }

    /// <summary>
    /// MSXMute is a parameter on each track, separate from MuteMSX on MSX_Mute. It does not check
    /// GameSettings.MusicOn, so it unmutes even when music is off.
    /// </summary>
    public static void MusicOn()
    {
        foreach (FMOD.Studio.EventInstance instance in MapInstances)
        {
            instance.setParameterValue("MSXMute", 0.0f);
        }
        if (MSX_GameMusic != null)
        {
            MSX_GameMusic.setParameterValue("MSXMute", 0.0f);
        }

    }

    public static void MusicOff()
    {
        foreach (FMOD.Studio.EventInstance instance in MapInstances)
        {
            instance.setParameterValue("MSXMute", 1.0f);
        }
        if (MSX_GameMusic != null)
        {
            MSX_GameMusic.setParameterValue("MSXMute", 1.0f);
        }
    }

    /// <summary>
    /// The value is stored as given; no range check is applied.
    /// </summary>
    public static void sendLevelTurnsLeft( float value )
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        Debug.Log( "turns left:" + value );
        _sendLevelTurnsLeft = value;
    }

    public static void addToCollectedColors(int color)
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        if (!_collectedColors.Contains(color))
        {
            _collectedColors.Add(color);
        }
    }

    /// <summary>
    /// Both tuners act only on the gameplay track set by Gamemode and leave the map tracks alone.
    /// </summary>
    public static void VolumeMusicTuner(float volume)
    {
        MSX_GameMusic.setVolume(volume);
    }

    public static void VolumeMusicTunerReset()
    {
        MSX_GameMusic.setVolume(1);
    }

    /// <summary>
    /// Despite playing nothing, this call is what empties the collected color list so the next
    /// round starts with no colors.
    /// </summary>
    public static void playCollectedColorSFXs()
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        _collectedColors.Clear();
    }
    
    /// <summary>
    /// Value 1 matches what Start writes for music on, and 0 matches music off. Nothing happens
    /// when Start never created MSX_Mute.
    /// </summary>
    public static void setMusicState(float value)
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        if (MSX_Mute != null)
        {
            MSX_Mute.getParameter("MuteMSX", out MuteMSX);
            MuteMSX.setValue(value);
        }
    }

    public static void sendStartLoseGameMusic()
    {
        if (_DebugAudioDisabled)
        {
            return;
        }
    }

    static public void sendSFXCollectFlower()
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        _BoosterChange = 0.15f;
        _BoosterChorus = 0.15f;
        playOneShot(ID_SFX_COLLECT_FLOWER);
    }

    /// <summary>
    /// Counts 1 to 3 play the matching star event and set _StarBonus to 0.5. Any other count, for
    /// example 0 or 4, plays the one-star event and leaves _StarBonus as it was.
    /// </summary>
    public static void sendSFXGainedStar( int starCount )
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        switch( starCount )
        {
            case 1:
                playOneShot(ID_SFX_STARS_1);
                _StarBonus = 0.5f;
                break;
            case 2:
                playOneShot(ID_SFX_STARS_2);
                _StarBonus = 0.5f;
                break;
            case 3:
                playOneShot(ID_SFX_STARS_3);
                _StarBonus = 0.5f;
                break;

            default:
                playOneShot(ID_SFX_STARS_1);
                break;
        }
    }

    public static void sendSFXConnect(int value, Tile monster = null)
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        // Sleepee tiles and calls without a tile play no melody. Otherwise MelodiesManager
        // receives the tile's acts-as color bits along with the connect value.
        if (monster != null &&
            !monster.specialMatches(TileBase.SPECIAL_BITS_SLEEPEE))
        {
            MelodiesManager.instance.Play(monster.getActsAsColorBits(), value);
        }
    }

    public static void MusicController(float scene)
    {
        if (_DebugAudioDisabled)
        {
            return;
        }
    }

    /// <summary>
    /// The guarded variant of MelodyReset, which also logs; both zero the music and chorus states.
    /// </summary>
    public static void MusicReset()
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        _CurrentMusicCollectState = 0.0f;
        _CurrentChorusCollectState = 0.0f;

        MelodyReset();

        Debug.Log("Resetting Music with MusicReset");
    }

    /// <summary>
    /// Has no _DebugAudioDisabled guard, so it resets the states even while audio is disabled.
    /// </summary>
    public static void MelodyReset()
    {
        _CurrentMusicCollectState = 0.0f;
        _CurrentChorusCollectState = 0.0f;
    }

    public static void MelodyPrevent()
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        _CurrentMusicCollectState = 0.0f;
        _CurrentChorusCollectState = 0.0f;
    }

    public static void MelodyAllow()
    {
        if (_DebugAudioDisabled)
        {
            return;
        }
    }

    /// <summary>
    /// Returns false when GameManager or its game object is missing, so it is safe to call before a
    /// game exists.
    /// </summary>
    private static bool isBossLevel()
    {
        return GameManager.instance != null && GameManager.instance.game != null && GameManager.instance.game.isBossLevel();
    }

    public static void sendSFXDeliveryItemHit()
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        playOneShot(ID_SFX_DELIVERY_HIT);

        _BoosterChange = 0.2f;
        _BoosterChorus = 0.5f;

        // make sure that the SFX has calm Chorus Bonus
        setChorusCollectState(2200);
    }

    public static void sendSFXHappee()
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        // Sets booster values and raises the chorus state but plays no sound.
        _BoosterChange = 0.05f;
        _BoosterChorus = CHORUS_BONUS_VALUE;

        // make sure that the SFX has calm Chorus Bonus
        setChorusCollectState(2200);
    }

    public static void sendSFXSuperifyMonsters()
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        _CollectSuccessChange = 0.3f;
        playOneShot(ID_SFX_SUPERIFY_MONSTERS);

        // make sure that the SFX has calm Chorus Bonus
        setChorusCollectState(2200);
    }

    public static void sendLevelProgress(float value)
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        // Only a progress value of exactly 10 zeroes the melody state; any other value is just
        // logged.
        if (value == 10)
        {
            setMusicCollectStateLevelStart();
        }

        Debug.Log("Setting LevelProgression to: " + value);
    }

    public static void sendTotalTurns(float turns)
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        _totalTurns = turns;
    }

    public static void setMusicCollectStateLevelStart()
    {
        MelodyPrevent();
    }

    public static void setMusicCollectState( int value, bool isOverride = false )
    {
        // This log runs before the disabled check, so it appears even when audio is disabled.
        Debug.Log("SET MUSIC COLLECT STATE VALUE RECEIVED IS" + value);

        if (_DebugAudioDisabled)
        {
            return;
        }

        float change = 0;

        // The override path stores the integer as it is, with no clamping; for example, value 3
        // sets the state to 3.0.
        if (isOverride)
        {
            _CurrentMusicCollectState = value;
        }
        else
        {
            // A value of 0 zeroes the state and matches no band below. Values 1 to 100 and exactly
            // 500-excluded 100 leave it unchanged.
            if (value == 0)
            {
                _CurrentMusicCollectState = 0.0f;
            }

            // The bands run from 101 to 499 for -0.2, 500 to 2199 for +0.1, and 2200 up for +0.2.
            // For example, 0.5 with value 300 becomes 0.3, and with 2500 becomes 0.7.
            if (value < 500 && value > 100)
            {
                change = -0.2f;
                _CurrentMusicCollectState = Mathf.Clamp(_CurrentMusicCollectState + change, _CollectMinValue, _CollectMaxValue);
            }
            if (value >= 500 && value < 2200)
            {
                change = CHORUS_BONUS_VALUE;
                _CurrentMusicCollectState = Mathf.Clamp(_CurrentMusicCollectState + change, _CollectMinValue, _CollectMaxValue);
            }
            if (value >= 2200)
            {
                change = 0.2f;
                _CurrentMusicCollectState = Mathf.Clamp(_CurrentMusicCollectState + change, _CollectMinValue, _CollectMaxValue);
            }

            Debug.Log("Current music collect state is:" + _CurrentMusicCollectState);
        }
    }

    public static void setChorusCollectState( int value, bool isOverride = false )
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        float change = 0;
        
        if (isOverride)
        {
            _CurrentChorusCollectState = value;
        }
        else
        {
            // Value 0 resets to 0; the -0.1 step below then also applies but is clamped, so the
            // state stays 0.
            if (value == 0)
            {
                _CurrentChorusCollectState = 0.0f;
            }

            // Every value below 2200 lowers the state by 0.1, and 2200 or more raises it by 0.2.
            // For example, 0.5 becomes 0.4 or 0.7, always kept between 0 and 1.
            if (value < 2200)
            {
                change = -0.1f;
                _CurrentChorusCollectState = Mathf.Clamp(_CurrentChorusCollectState + change, _CollectMinValue, _CollectMaxValue);
            }
            if (value >= 2200)
            {
                change = 0.2f;
                _CurrentChorusCollectState = Mathf.Clamp(_CurrentChorusCollectState + change, _CollectMinValue, _CollectMaxValue);
            }
        }
    }

    public static void sendLevelID(int id)
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        // Boss levels keep the previous _AreaID; only other levels look up the world.
        _LevelID = id;

        if (isBossLevel())
        {

        }
        else
        {
			// Scans the world list from the end and stops at the last world whose LevelIdStart is
			// at most id. With starts 1, 21 and 41 and id 30, it checks index 2 (41 > 30), then
			// index 1 (21 ≤ 30), giving 1. An id below every start leaves -1.
			_AreaID = com.valnoza.config.generated.Config.Instance.WorldsManager.All.Count;
			while ((_AreaID = _AreaID - 1) >= 0)
			{
				if (com.valnoza.config.generated.Config.Instance.WorldsManager.All[_AreaID].LevelIdStart <= id)
				    break;
			}
        }
        Debug.Log("setting AreaId to" + _AreaID);
    }
    
    public static void sendMelodyBang(int type, float amount)
    {
        // Also skipped when sound effects are off; the type argument is not used, and only the
        // amount is stored.
        if (_DebugAudioDisabled || !GameSettings.SFXOn)
        {
            return;
        }

        _ChirpeeAmount = amount;
    }

    public static void sendBossTrigger(string type)
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        // Matching is exact and case-sensitive; unknown strings play nothing. "damaged" and
        // "low_health" share one event.
        switch (type)
        {
           
            case "idle":
                playOneShot(ID_SFX_BOSS_IDLE);
                break;

            case "damaged":
                playOneShot(ID_SFX_BOSS_DAMAGED);
                break;

            case "win":
                playOneShot(ID_SFX_BOSS_WON_PLAYER_LOST);//joined in 1 sfx
                break;

            case "defeat":
                playOneShot(ID_SFX_BOSS_BOSS_DEFEAT);
                break;

            case "attack":
                playOneShot(ID_SFX_BOSS_BOSS_ATTACK);
                break;

            case "low_health":
                playOneShot(ID_SFX_BOSS_DAMAGED);
                break;

            case "selection":
                playOneShot(ID_SFX_BOSS_BOSS_SELECTION);
                break;
        }
    }

    public static void sendSFXChorus(bool super = false)
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        if (super)
        {
            playOneShot(ID_SFX_SUPERCHORUS);
        }
        else
        {
            playOneShot(ID_SFX_CHORUS);
        }
        
        // Both variants set the chorus booster to 1, the most that the collect range allows.
        _BoosterChorus = 1;
    }

    public static void sendBangDrawAddPlayer(int step)
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        float value = step;
    }

    public static void sendPopupVisible( bool popupVisible )
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        // Opening plays a sound and sets PopupVisible to 1 on the music. Closing only plays a
        // sound, so the parameter stays at 1 until HidePopup is called.
        if (popupVisible)
        {
            playOneShot(ID_SFX_POPUP_OPEN);

            ShowPopup();
        }
        else
        {
            playOneShot(ID_SFX_POPUP_CLOSE);
        }
    }

    /// <summary>
    /// Applies the parameter to every map track and to the current gameplay track, if one exists.
    /// </summary>
    public static void ShowPopup()
    {
        foreach (FMOD.Studio.EventInstance instance in MapInstances)
        {
            instance.setParameterValue("PopupVisible", 1.0f);
        }
        if (MSX_GameMusic != null)
        {
            MSX_GameMusic.setParameterValue("PopupVisible", 1.0f);
        }
    }

    public static void HidePopup()
    {
        foreach (FMOD.Studio.EventInstance instance in MapInstances)
        {
            instance.setParameterValue("PopupVisible", 0.0f);
        }
        if (MSX_GameMusic != null)
        {
            MSX_GameMusic.setParameterValue("PopupVisible", 0.0f);
        }
    }

    public static void PlayLoundSound(string eventid)
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        // PlayLoundSound and PlayPowerupSound each keep a single slot: a new call fades out the
        // previous sound in that slot before starting the next, so at most one runs per slot.
        if (GameSettings.SFXOn)
        {
            if (SFX_Loud != null)
            {
                SFX_Loud.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
            SFX_Loud = FMOD_StudioSystem.instance.GetEvent(eventid);
            if (SFX_Loud != null)
            {
                SFX_Loud.start();
            }
        }
    }

    public static void PlayPowerupSound(string eventid)
    {
        Debug.Log("play powerup sound");
        if (_DebugAudioDisabled)
        {
            return;
        }

        if (GameSettings.SFXOn)
        {
            if (SFX_Powerup != null)
            {
                SFX_Powerup.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
            SFX_Powerup = FMOD_StudioSystem.instance.GetEvent(eventid);
            if (SFX_Powerup != null)
            {
                SFX_Powerup.start();
            }
        }
    }

    public static void PlayJingle(string eventid)
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        // Jingles follow the music setting, not the SFX setting. The previous SFX_Total instance
        // is overwritten without being stopped.
        if (GameSettings.MusicOn)
        {
            SFX_Total = FMOD_StudioSystem.instance.GetEvent(eventid);

            if (SFX_Total != null)
            {
                SFX_Total.start();
            }
        }
    }

    public static void playOneShotTotal(string eventid)
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        // Shares the SFX_Total slot with PlayJingle, so after this call PlayJingle's last instance
        // is no longer referenced here.
        if (GameSettings.SFXOn)
        {
            SFX_Total = FMOD_StudioSystem.instance.GetEvent(eventid);
            if (SFX_Total != null)
            {
                SFX_Total.start();
            }
        }
    }

    /// <summary>
    /// Delegates to the overload with the origin and volume 1. Like every playOneShot overload, it
    /// checks SFXOn but not _DebugAudioDisabled.
    /// </summary>
    public static void playOneShot(string path)
    {
        playOneShot(path, new Vector3(0.0f, 0.0f, 0.0f), 1.0f);
    }

    public static void MonsterShot(string eventid)
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        if (GameSettings.SFXOn)
        {
            if (SFX_Characters != null)
            {
                SFX_Characters.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
            SFX_Characters = FMOD_StudioSystem.instance.GetEvent(eventid);
            // A missing event is logged and leaves the slot null, so the next call has nothing to
            // stop.
            if (SFX_Characters == null)
            {
                FMOD.Studio.UnityUtil.LogWarning("playOneShot coudn't find event: \"" + eventid + "\"");
                return;
            }
            FMOD.Studio.UnityUtil.ERRCHECK(SFX_Characters.start());
        }
    }

    public static void MonsterShotGeneric(string eventid)
    {
        if (_DebugAudioDisabled)
        {
            return;
        }

        if (GameSettings.SFXOn)
        {
            if (SFX_CharactersGeneric != null)
            {
                SFX_CharactersGeneric.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
            SFX_CharactersGeneric = FMOD_StudioSystem.instance.GetEvent(eventid);
            if (SFX_CharactersGeneric == null)
            {
                FMOD.Studio.UnityUtil.LogWarning("playOneShot coudn't find event: \"" + eventid + "\"");
                return;
            }
            // Generic character sounds play at 0.7 volume in their own slot, separate from
            // MonsterShot's slot, so one of each can overlap.
            FMOD.Studio.UnityUtil.ERRCHECK(SFX_CharactersGeneric.setVolume(0.70f));
            FMOD.Studio.UnityUtil.ERRCHECK(SFX_CharactersGeneric.start());
        }
    }

    public static void playOneShot(string path, Vector3 position, float volume)
    {
        if (GameSettings.SFXOn)
        {
            FMOD.Studio.EventInstance instance = FMOD_StudioSystem.instance.GetEvent(path);
            if (instance == null)
            {
                FMOD.Studio.UnityUtil.LogWarning("playOneShot coudn't find event: \"" + path + "\"");
                instance = FMOD_StudioSystem.instance.GetEvent(ID_ERROR);
                return;
            }

            // The instance is stopped, set to volume 1 and started. Release follows start, so FMOD
            // frees the instance once it finishes, and the caller keeps no handle.
            FMOD.Studio.UnityUtil.ERRCHECK(instance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT));
            FMOD.Studio.UnityUtil.ERRCHECK(instance.setVolume(1));
            FMOD.Studio.UnityUtil.ERRCHECK(instance.start());
            FMOD.Studio.UnityUtil.ERRCHECK(instance.release());
        }
    }

    public static void playOneShot(string path, string param, float val)
    {
        if (GameSettings.SFXOn)
        {
            FMOD.Studio.EventInstance instance = FMOD_StudioSystem.instance.GetEvent(path);
            if (instance == null)
            {
                   FMOD.Studio.UnityUtil.LogWarning("playOneShot coudn't find event: \"" + path + "\"");
                instance = FMOD_StudioSystem.instance.GetEvent(ID_ERROR);
                return;
            }

            // The parameter is set before start so the event begins with it; PlayMapObjectSFX uses
            // this to pick a character via MapCharacterID.
            FMOD.Studio.ParameterInstance nType;
            instance.getParameter(param, out nType);
            nType.setValue(val);

            // Gives the event a fixed 3D position of (1,1,1) before it starts, the same for every
            // call.
            FMOD.Studio.ATTRIBUTES_3D attributes = FMOD.Studio.UnityUtil.to3DAttributes(Vector3.one);
            FMOD.Studio.UnityUtil.ERRCHECK(instance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT));
            FMOD.Studio.UnityUtil.ERRCHECK(instance.set3DAttributes(attributes));
            FMOD.Studio.UnityUtil.ERRCHECK(instance.setVolume(1));
            FMOD.Studio.UnityUtil.ERRCHECK(instance.start());
            FMOD.Studio.UnityUtil.ERRCHECK(instance.release());
        }
    }

    /// <summary>
    /// Reports the instance's playback state; any failed query, such as on an invalid handle, is
    /// reported as STOPPED.
    /// </summary>
    public static FMOD.Studio.PLAYBACK_STATE state(FMOD.Studio.EventInstance instance)
    {
        FMOD.Studio.PLAYBACK_STATE state = new FMOD.Studio.PLAYBACK_STATE();
        if (instance.getPlaybackState(out state) == FMOD.RESULT.OK)
        {
            return state;
        }

        return FMOD.Studio.PLAYBACK_STATE.STOPPED;
    }

    #endregion
}
