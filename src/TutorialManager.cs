/*
 * Picks one tutorial module at a time for the current level or screen and routes game events and
 * queries to it through one shared instance. initTutorial first checks a per-level bit mask saved
 * in PlayerPrefs, then uses the location and the level or tutorial ID to choose a module and store
 * it in _Module. While that module exists and is not complete, the report methods forward events
 * to it, and the query methods let it allow or block game behaviour. When no module is running,
 * each query falls back to a fixed default. clean() drops the module so that later calls fall back
 * to those defaults.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Soomla.Profile;
using com.valnoza.config.generated;
public class TutorialManager
{
    public const string BUTTON_FB_LOGIN     = "FBLogin";
    public const string BUTTON_FB_FRIEND    = "FBFriend";
    public const string BUTTON_SETTINGS     = "Settings";
    public const string BUTTON_PLAY         = "Play";
    public const string BUTTON_CONFIRM_PURCHASE = "MiddleButton";
    public const string BUTTON_CONFIRM_BOOSTER  = "UseConsumable";
    public const string BUTTON_BOOSTER_INFO     = "BoosterInfo";
    public const string BUTTON_CANCEL_BOOSTER   = "CancelConsumable";
    public const string BUTTON_CONNECT = "Connect";
    public const string BUTTON_BUY_LIFES    = "BuyLifes";
    public const string BUTTON_ADD_GOLD     = "AddGold";
    public const string BUTTON_ADD_SILVER   = "AddSilver";
    public const string BUTTON_CLOSE_POPUP  = "ClosePopup";

    private static Vector2 _StartPos;
    private static float _StartTime;

    /// <summary>
    /// The one tutorial module that every static method reads. Only initTutorial and clean() assign
    /// it, and it is null until initTutorial finds a match.
    /// </summary>
    protected TutorialModule _Module;
    /// <summary>
    /// Maps a tutorial ID to the last location passed to setGate for it. Each ID holds at most one
    /// entry, so a later setGate call overwrites the earlier one.
    /// </summary>
    protected Dictionary<int, int> _ModuleGate;

    /// <summary>
    /// Negative IDs sit outside the 0-based level numbers that the level switches use, so they
    /// cannot share a PlayerPrefs completion key with a real level.
    /// </summary>
    public const int  TUTORIAL_SUPERIFY = -4;
    public const int  TUTORIAL_CHORUS  = -3;
    public const int  TUTORIAL_GRANDE  = -2;
    public const int  TUTORIAL_HEARTS  = -1;

    /// <summary>
    /// Returned by getMinimumChainLength when no tutorial is running, so callers can tell the
    /// tutorial sets no chain-length rule.
    /// </summary>
    public const int CHAIN_NULL = 0;

    /// <summary>
    /// Each location is a distinct power of two, so one saved integer per level can hold a separate
    /// completed bit for every location (see isModuleCompleted).
    /// </summary>
    public const int LOCATION_PREGAME_POPUP = 1;
    public const int LOCATION_HEART_POPUP = 2;
    public const int LOCATION_LEVEL_INIT = 4;
    public const int LOCATION_READY_TO_PLAY = 8;
    public const int LOCATION_GRANDE_FINALE = 16;
    public const int LOCATION_POST_GRANDE_FINALE = 32;
    public const int LOCATION_CHORUS = 64;
    public const int LOCATION_SUPERIFY = 128;
    public const int LOCATION_NEWMAP = 256;
	
    /// <summary>
    /// The gate dictionary must exist before setGate, clearGate or isGateSet are called, and this
    /// constructor is where it is created.
    /// </summary>
    public TutorialManager()
    {
        //initialize the module gate container
        _ModuleGate = new Dictionary<int, int>();

    }

    static TutorialManager _Instance;
    /// <summary>
    /// Created lazily on first access, so the static methods below share one manager and one
    /// _Module for the whole run.
    /// </summary>
    public static TutorialManager instance
    {
        get
        {
            if(_Instance == null)
            {
                _Instance = new TutorialManager();
            }
            return _Instance;
        }
    }

    //for opening the module gate
    public void setGate(int tutorialID, int location)
    {
        // Keeps one entry per ID: an existing entry is overwritten rather than passed to Add,
        // which would throw on a duplicate key.
        if (_ModuleGate.ContainsKey(tutorialID))
        {
            _ModuleGate[tutorialID] = location;
        }
        else
        {
            _ModuleGate.Add(tutorialID, location);
        }
    }

    /// <summary>
    /// Removes the entry for the ID whatever location is passed. An ID with no entry is ignored.
    /// </summary>
    public void clearGate(int tutorialID, int location)
    {
        if (_ModuleGate.ContainsKey(tutorialID))
        {
            _ModuleGate.Remove(tutorialID);
        }
    }

    /// <summary>
    /// Only the ID is looked up. The location argument does not change the answer.
    /// </summary>
    bool isGateSet(int levelOrTutorialID, int location)
    {
        return _ModuleGate.ContainsKey(levelOrTutorialID);
    }

    // called by grid or other to activate tutorial - this will be bypassed
    // if tutorial is already completed
    public static void initTutorial(int levelOrTutorialID, int location, int map = 0)
    {
        // Runs first for every location, so a module whose location bit is already saved for this
        // ID is never rebuilt. For example, a stored mask of 4 blocks LOCATION_LEVEL_INIT for that
        // level but not LOCATION_GRANDE_FINALE.
        if(isModuleCompleted(levelOrTutorialID, location))
        {
            return;
        }        

        // Each location has its own branch. Inside a branch, an ID or map with no matching case
        // reaches default, which leaves _Module as it was rather than clearing it.
        if(location == LOCATION_GRANDE_FINALE)
        {            
            switch(levelOrTutorialID)
            {
            // Text keys are numbered one above the case value. Case 0 reads TID_lvl_001, and case
            // 3 below reads TID_lvl_004.
            case 0:
                {
                    instance._Module = new TutorialLastMessage(levelOrTutorialID, location,
                                                               TextManager.Instance.getText("TID_lvl_001_txt_02"),
                                                               "expdoremi");
                }break;
            case 3:
                {
                    instance._Module = new TutorialLastMessage(levelOrTutorialID, location,
                                                               TextManager.Instance.getText("TID_lvl_004_txt_02"),
                                                               "expdoremi");
                }break;
            case 11:
                {
                    instance._Module = new TutorialLastMessage(levelOrTutorialID, location,
                                                               TextManager.Instance.getText("TID_lvl_012_txt_02"),
                                                               "expdoremi");
                }break;
            case 15:
                {
                    instance._Module = new TutorialLastMessage(levelOrTutorialID, location,
                                                               TextManager.Instance.getText("TID_lvl_016_txt_02"),
                                                               "expdoremi");
                }break;
            case 27:
                {
                    instance._Module = new TutorialLastMessage(levelOrTutorialID, location,
                                                               TextManager.Instance.getText("TID_lvl_028_txt_02"),
                                                               "expdoremi");
                }break;
            case 31:
                {
                    instance._Module = new TutorialLastMessage(levelOrTutorialID, location,
                                                               TextManager.Instance.getText("TID_lvl_032_txt_02"),
                                                               "expdoremi");
                }break;
            case 35:
                {
                    instance._Module = new TutorialLastMessage(levelOrTutorialID, location,
                                                               TextManager.Instance.getText("TID_lvl_036_txt_02"),
                                                               "expdoremi");
                }break;
            case 44:
                {
                    instance._Module = new TutorialLastMessage(levelOrTutorialID, location,
                                                               TextManager.Instance.getText("TID_lvl_045_txt_02"),
                                                               "expdoremi");
                }break;
            case 49:
                {
                    instance._Module = new TutorialLastMessage(levelOrTutorialID, location,
                                                               TextManager.Instance.getText("TID_lvl_050_txt_02"),
                                                               "expdoremi");
                }break;
            case 54:
                {
                    instance._Module = new TutorialLastMessage(levelOrTutorialID, location,
                                                               TextManager.Instance.getText("TID_lvl_055_txt_02"),
                                                               "expdoremi");
                }break;
            case 65:
                {
                    instance._Module = new TutorialLastMessage(levelOrTutorialID, location,
                                                               TextManager.Instance.getText("TID_lvl_066_txt_02"),
                                                               "expdoremi");
                }break;
            case 69:
                {
                    instance._Module = new TutorialLastMessage(levelOrTutorialID, location,
                                                               TextManager.Instance.getText("TID_lvl_070_txt_02"),
                                                               "expdoremi");
                }break;
            // IDs 23, 39, 59 and 79 get a TutorialGrandeFinale built from a "_final" text key
            // instead of the TutorialLastMessage used by the cases above. The same IDs also get
            // their own modules in the level-init branch.
            case 23:
                {
                    instance._Module = new TutorialGrandeFinale(levelOrTutorialID, location,
                                                                TextManager.Instance.getText("TID_lvl_024_txt_02_final"));                    
                }break;
            case 39:
                {
                    instance._Module = new TutorialGrandeFinale(levelOrTutorialID, location,
                                                                TextManager.Instance.getText("TID_lvl_040_txt_02_final"));                    
                }break;
            case 59:
                {
                    instance._Module = new TutorialGrandeFinale(levelOrTutorialID, location,
                                                                TextManager.Instance.getText("TID_lvl_060_txt_02_final"));                    
                }break;
            case 79:
                {
                    instance._Module = new TutorialGrandeFinale(levelOrTutorialID, location,
                                                                TextManager.Instance.getText("TID_lvl_080_txt_02_final"));                    
                }break;
            default:
                break;
            }
        }
        else if(location == LOCATION_SUPERIFY)
        {
            // Unlike the other branches, this one will not replace a module that is still running.
            // A superify tutorial is created only when there is no module or the current one is
            // complete, and it always uses TUTORIAL_SUPERIFY as its ID.
            if (instance._Module == null || instance._Module.moduleComplete)
            {
                instance._Module = new TutorialModuleSuperify(TUTORIAL_SUPERIFY, location);
            }
        }
        else if(location == LOCATION_HEART_POPUP)
        {
            // Only TUTORIAL_HEARTS (-1) creates a module here. Any other ID leaves the current
            // module in place.
            switch(levelOrTutorialID)
            {
            case TUTORIAL_HEARTS:
                {
                    instance._Module = new TutorialModuleHearts(TUTORIAL_HEARTS, location);
                    
                }break;
            default:
                break;
            }
        }
        else if(location == LOCATION_LEVEL_INIT)
        {
            // Level-start tutorials. Most IDs get a module of their own type. IDs that need only
            // an intro line use TutorialModuleFirstMessage with a level text key one above the
            // case value and a character expression name.
            switch(levelOrTutorialID)
            {
            case 0:
                {
                    instance._Module = new TutorialModuleLevel1(levelOrTutorialID, location);
                }break;
            case 1:
                {
                    instance._Module = new TutorialModuleChorus(levelOrTutorialID, location);
                }break;
            case 3:
                {
                    instance._Module = new TutorialModuleMonoTony(levelOrTutorialID, location);                    
                }break;
            case 6:
                {
                    instance._Module = new TutorialModuleMicrophone(levelOrTutorialID, location);
                    
                }break;
            case 8:
                {
                    instance._Module = new TutorialModuleTurntable(levelOrTutorialID, location);
                    
                }break;
            // The same message module class is used for several levels. Only the text key and the
            // expression string passed in differ, for example "expmelody" for 43 and 54 and
            // "explord" for 59 and 79.
            case 11:
                {
                    instance._Module = new TutorialModuleFirstMessage(levelOrTutorialID, location,
                                                                      TextManager.Instance.getText("TID_lvl_012_txt_01"),
                                                                      "expmelodyasus");
                    
                }break;
            case 15:
                {
                    instance._Module = new TutorialModuleFirstMessage(levelOrTutorialID, location,
                                                                      TextManager.Instance.getText("TID_lvl_016_txt_01"),
                                                                      "expmelodyasus");
                    
                }break;
            case 16:
                {
                    instance._Module = new TutorialModuleFilledIce1(levelOrTutorialID, location);                    
                }break;
            case 18:
                {
                    instance._Module = new TutorialModuleDiscoBall(levelOrTutorialID, location);
                }break;
            case 19:
                {
                    instance._Module = new TutorialModuleFirstMessage(levelOrTutorialID, location,
                                                                      TextManager.Instance.getText("TID_lvl_020_txt_01"),
                                                                      "expmelodyasus");
                }break;
            case 23:
                {
                    instance._Module = new TutorialModuleBossChangeColor(levelOrTutorialID, location);
                }break;
            case 24:
                {
                    instance._Module = new TutorialModuleSpider(levelOrTutorialID, location);
                }break;
            case 27:
                {
                    instance._Module = new TutorialModuleFirstMessage(levelOrTutorialID, location,
                                                                      TextManager.Instance.getText("TID_lvl_028_txt_01"),
                                                                      "expmelodyasus");
                
                }break;
            case 30:
                {
                    instance._Module = new TutorialModuleAplause(levelOrTutorialID, location);
                }break;
            case 31:
                {
                    instance._Module = new TutorialModuleFirstMessage(levelOrTutorialID, location,
                                                                      TextManager.Instance.getText("TID_lvl_032_txt_01"),
                                                                      "expmelodyasus");
                
                }break;
            case 32:
                {
                    instance._Module = new TutorialModuleDoremi(levelOrTutorialID, location);
                }break;
            case 35:
                {
                    instance._Module = new TutorialModuleFirstMessage(levelOrTutorialID, location,
                                                                      TextManager.Instance.getText("TID_lvl_036_txt_01"),
                                                                      "expmelodyasus");
                
                }break;
            case 39:
                {
                    instance._Module = new TutorialModuleBossHeal(levelOrTutorialID, location);
                }break;
                  
            case 40:
                {
                    instance._Module = new TutorialModuleBuzzer(levelOrTutorialID, location);
                }break;

            case 43:
                {
                    instance._Module = new TutorialModuleFirstMessage(levelOrTutorialID, location,
                                                                      TextManager.Instance.getText("TID_lvl_044_txt_01"),
                                                                      "expmelody");
                
                }break;
            case 44:
                {
                    instance._Module = new TutorialModuleFirstMessage(levelOrTutorialID, location,
                                                                      TextManager.Instance.getText("TID_lvl_045_txt_01"),
                                                                      "expmelodyasus");
                
                }break;

          

            case 49:
                {
                    instance._Module = new TutorialModuleFirstMessage(levelOrTutorialID, location,
                                                                      TextManager.Instance.getText("TID_lvl_050_txt_01"),
                                                                      "expmelodyasus");
                
                }break;

            case 50:
                {
                    instance._Module = new TutorialModuleSleepee(levelOrTutorialID, location);
                }break;

            case 54:
                {
                    instance._Module = new TutorialModuleFirstMessage(levelOrTutorialID, location,
                                                                      TextManager.Instance.getText("TID_lvl_055_txt_01"),
                                                                      "expmelody");
                
                }break;

            case 59:
                {
                    instance._Module = new TutorialModuleFirstMessage(levelOrTutorialID, location,
                                                                      TextManager.Instance.getText("TID_lvl_060_txt_01"),
                                                                      "explord");
                
                }break;

            case 60:
                {
                    instance._Module = new TutorialModuleFilledIce2(levelOrTutorialID, location);                    
                }break;

            case 65:
                {
                    instance._Module = new TutorialModuleFirstMessage(levelOrTutorialID, location,
                                                                      TextManager.Instance.getText("TID_lvl_066_txt_01"),
                                                                      "expmelodyasus");
                
                }break;

            case 69:
                {
                    instance._Module = new TutorialModuleFirstMessage(levelOrTutorialID, location,
                                                                      TextManager.Instance.getText("TID_lvl_070_txt_01"),
                                                                      "expmelodyasus");
                
                }break;

            case 70:
                {
                    instance._Module = new TutorialModuleMagicDust(levelOrTutorialID, location);
                }break;

            case 78:
                {
                    instance._Module = new TutorialModuleTriangle(levelOrTutorialID, location);
                }break;

            case 79:
                {
                    instance._Module = new TutorialModuleFirstMessage(levelOrTutorialID, location,
                                                                      TextManager.Instance.getText("TID_lvl_080_txt_01"),
                                                                      "explord");
                
                }break;

            case 90:
                {
                    instance._Module = new TutorialModuleFleas(levelOrTutorialID, location);
                }break;

            case 93:
                {
                    instance._Module = new TutorialModuleDustFleas(levelOrTutorialID, location);
                }break;

          case 98:
                {
                    instance._Module = new TutorialModuleTrumpetCleanser(levelOrTutorialID, location);
                }break;

          
            case 109:
                {
                    instance._Module = new TutorialModuleBossFleas(levelOrTutorialID, location);
                }break;
            case 110:
                {
                    instance._Module = new TutorialModuleMetronome(levelOrTutorialID, location);
                }break;
            case 118:
                {
                    instance._Module = new TutorialModuleFlute(levelOrTutorialID, location);
                }break;
            case 130:
                {
                    instance._Module = new TutorialModuleDrooler(levelOrTutorialID, location);
                }break;
            case 138:
                {
                    instance._Module = new TutorialModuleBubbleToHappee(levelOrTutorialID, location);
                }break;
            default:
                break;
            }
        }
        else if(location == LOCATION_PREGAME_POPUP)
        {
            // Three pre-game popup tutorials, for IDs 10, 22 and 38. Each gets its own PreBooster
            // class.
            switch(levelOrTutorialID)
            {
            case 10:
                {
                    instance._Module = new TutorialModulePreBooster1(levelOrTutorialID, location);
                }break;
            case 22:
                {
                    instance._Module = new TutorialModulePreBooster2(levelOrTutorialID, location);
                }break;
            case 38:
                {
                    instance._Module = new TutorialModulePreBooster3(levelOrTutorialID, location);
                }break;
            default:
                break;
            }
        }
        else if(location == LOCATION_NEWMAP)
        {
            // This branch switches on the map argument instead of the ID. The default map of 0
            // matches nothing, so a caller must pass the map to get a module. levelOrTutorialID
            // still drives the completion check above and is passed to the module.
            switch(map)
            {
            case 24:
                {
                    instance._Module = new TutorialModuleNewMap(levelOrTutorialID, location, "ROCK AND ROLLLLL");
                }break;
            case 40:
                {
                    instance._Module = new TutorialModuleNewMap(levelOrTutorialID, location, "JAZZZZZZZ");
                }break;
            // Maps 60 and above pass an empty title, unlike 24 and 40, which pass fixed strings.
            case 60:
                {
                    instance._Module = new TutorialModuleNewMap(levelOrTutorialID, location , string.Empty);
                }break;
            case 80:
                {
                    instance._Module = new TutorialModuleNewMap(levelOrTutorialID, location, string.Empty);
                }break;
            case 100:
                {
                    instance._Module = new TutorialModuleNewMap(levelOrTutorialID, location, string.Empty);
                }break;
            case 130:
                {
                    instance._Module = new TutorialModuleNewMap(levelOrTutorialID, location, string.Empty);
                }break;
            case 150:
                {
                    instance._Module = new TutorialModuleNewMap(levelOrTutorialID, location, string.Empty);
                }break;
            default:
                break;
            }

        }
 		return ;
    }




    /// <summary>
    /// Lets a running tutorial decide whether a purchase of this item goes through for free. With
    /// no incomplete module the answer is false.
    /// </summary>
    public static bool dontReallyBuy(string id)
    {
        if(instance._Module != null && instance._Module.moduleComplete == false)
        {
            return instance._Module.buyForFree(id);
        }
        return false;
    }

    //other grid events
    public static bool showFreePrice( string id )
    {
        // Shares the same guard as dontReallyBuy, so the price shown and the free purchase are
        // both left to the same running module.
        if(instance._Module != null && instance._Module.moduleComplete == false)
        {
            return instance._Module.showFreePrice(id);
        }
        return false;
    }

    /// <summary>
    /// The report methods from here on forward an event only while a module exists and is not
    /// complete. Once moduleComplete is set, the events are dropped here rather than reaching the
    /// module.
    /// </summary>
    public static void reportPopupOpened(Type t)
    {
        if(instance._Module != null && instance._Module.moduleComplete == false)
        {
            instance._Module.reportPopupOpened(t);
        }
    }

    public static void reportPopupClosed(Type t)
    {
        if(instance._Module != null && instance._Module.moduleComplete == false)
        {
            instance._Module.reportPopupClosed(t);
        }
    }

	
    /// <summary>
    /// Forwarded as a separate call from reportPopupClosed, so the module can treat the two ways a
    /// popup closes differently.
    /// </summary>
    public static void reportPopupClosedOut(Type t)
    {
        if(instance._Module != null && instance._Module.moduleComplete == false)
        {
            instance._Module.reportPopupClosedOut(t);
        }
    }

    /// <summary>
    /// changedTo is passed through unchanged, and any meaning of the value is up to the module.
    /// </summary>
    public static void reportTurnChange(int changedTo)
    {
        if(instance._Module != null && instance._Module.moduleComplete == false)
        {
            instance._Module.reportTurnChange(changedTo);
        }
    }

    public static void reportGrandFinale()
    {
        if (instance._Module != null && instance._Module.moduleComplete == false)
        {
            instance._Module.reportGrandFinale();
        }
    }

    public static void reportLevelEnd()
    {
        if (instance._Module != null && instance._Module.moduleComplete == false)
        {
            instance._Module.reportLevelEnd();
        }
    }

    public static void useFakeConsumable()
    {
        if(instance._Module != null && instance._Module.moduleComplete == false)
        {
            instance._Module.useFakeConsumable();
        }
    }

    //Tutorial version of BattleField.getMinimumChainLength
    public static int getMinimumChainLength()
    {
        // With no incomplete module this returns CHAIN_NULL (0). Otherwise the module's own value
        // is used.
        if (instance._Module == null || instance._Module.moduleComplete == true)
        {
            return CHAIN_NULL;
        }
        
        return instance._Module.getMinimumChainLength();
    }

    public static bool consumableAllowed(ConsumableItem item)
    {
        // Every consumable is allowed when no tutorial is running, so only an incomplete module
        // can refuse one.
        if(instance._Module == null || instance._Module.moduleComplete == true)
        {
            return true;
        }
        Debug.LogWarning(instance._Module);
        Debug.LogWarning(instance._Module.moduleComplete);
        return instance._Module.consumableAllowed(item);
    }

    /// <summary>
    /// Defaults to true, so the grand finale runs normally unless an incomplete module blocks it.
    /// </summary>
    public static bool allowGrandFinale()
    {
        if(instance._Module == null || instance._Module.moduleComplete == true)
        {
            return true;
        }
        return instance._Module.allowGrandFinale();
    }
    /// <summary>
    /// The default here is false, unlike endBannerAllowed, which defaults to true. Without an
    /// incomplete module, the start banner is reported as not allowed.
    /// </summary>
    public static bool startBannerAllowed()
    {
        if (instance._Module == null || instance._Module.moduleComplete == true)
        {
            return false;
        }
        return instance._Module.startBannerAllowed();
    }

    public static bool handleButton(string action = null)
    {
        // Returns true, letting the button act, in three cases: no module, a completed module, or
        // a module that allows buttons by default. Only otherwise is the action string, which may
        // be null, passed to the module to decide.
        if(instance._Module == null || instance._Module.moduleComplete == true || instance._Module.allowButtonsDefault() == true)
        {
            return true;
        }

        return instance._Module.handleButton(action);
    }


    public static bool isInstructorHidden()
    {
        // The instructor counts as hidden unless an incomplete module exists and reports it as not
        // hidden.
        if (instance._Module == null || instance._Module.moduleComplete == true || instance._Module.instructorHidden() == true)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Defaults to true when no tutorial is running, so end banners appear normally.
    /// </summary>
    public static bool endBannerAllowed()
    {
        if(instance._Module == null || instance._Module.moduleComplete == true)
        {
            return true;
        }
        return instance._Module.endBannerAllowed();
    }

    /// <summary>
    /// Meant to be called once per frame. update() and screenTimer() run even after the module is
    /// complete, but taps are forwarded only while it is incomplete.
    /// </summary>
    public static void update()
    {
        if (instance._Module != null)
        {
            instance._Module.update();
            instance._Module.screenTimer();

            // A left mouse press or the first touch beginning counts as one tap. Both in the same
            // frame still give only one screenTapped call.
            if (Input.GetMouseButtonDown(0) ||
                (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began))
            {
                // Checked again after update() and screenTimer(), so a module that completes
                // during this frame's update does not get the tap.
                if (instance._Module != null && instance._Module.moduleComplete == false)
                {
                    instance._Module.screenTapped();
                }
            }
        }
    }

    /// <summary>
    /// Without an incomplete module, the real bundle size from the config entry is returned. A
    /// running module may substitute its own amount.
    /// </summary>
    public static int fakeConsumableBundle1Amount(ConsumablesEntry entry)
    {
        if (instance._Module == null || instance._Module.moduleComplete == true)
        {
            return entry.BundleSize1;            
        }
        return instance._Module.fakeConsumableBundle1Amount(entry);
    }

    public static int fakeConsumableAmount(string itemID)
    {
        if (instance._Module == null || instance._Module.moduleComplete == true)
        {
            return 0;
        }

        // Once the module marks its fake consumable as used, the amount drops to 0 even though the
        // module is still running.
        if(instance._Module.fakeConsuUsed == true)
        {
            return 0;
        }
        

        return instance._Module.fakeConsumableAmount(itemID);
    }


    //whenever the chain length changes it is reported to tutorial
    public static void reportChainLength(int val)
    {
        // Forwarded only while the module is incomplete. Values sent after completion are dropped
        // here.
        if (instance._Module != null && instance._Module.moduleComplete == false)
        {
            instance._Module.reportchainLength(val);
        }
    }

    //whenever a consumable tile is selected it is reported to tutorial
    public static void reportConsuTileSelected()
    {
        if(instance._Module != null && instance._Module.moduleComplete == false)
        {
            // Carries no arguments, so the module learns only that some consumable tile was
            // selected.
            instance._Module.reportConsuTileSelected();
        }
    }

    //whenever a boss is about to perform the mega-super-special-ability, it is
    // reported to the tutorial manager
    public static void reportBossAbilityStarting()
    {
        if(instance._Module != null && instance._Module.moduleComplete == false)
        {
            // Delivered before the ability runs, so a tutorial module can react before it happens.
            instance._Module.reportBossAbilityStarting();
        }
    }

    public static bool isModuleCompleted(int level, int location)
    {
  
        // Reads the saved mask for "tutorial_completed_" plus the level, with 0 when nothing is
        // stored, and tests one location bit. For example, a stored 5 (1|4) marks pregame popup
        // and level init as done: testing 2 gives 5&2=0, so not completed, while testing 4 gives
        // 4, so completed.
        return (PlayerPrefs.GetInt("tutorial_completed_" + level, 0) & location) != 0;
    }

    public static void clean()
    {
        // The module's clean() runs before the reference is dropped, so it can tidy up while still
        // reachable. Afterwards every query returns its no-module default.
        if(instance._Module != null)
        {
            instance._Module.clean();
            instance._Module = null;
        }
    }

    public static void okPressed()
    {
        if (instance._Module != null && instance._Module.moduleComplete == false)
        {
            // Like the other reports, a press arriving after completion is not forwarded.
            instance._Module.okPressed();
        }
    }

    public static void collectedWrongColour()
    {
        if (instance._Module != null && instance._Module.moduleComplete == false)
        {
            instance._Module.collectedWrongColour();
        }
    }

    public static bool isMasking()
    {
        // Checks only that a module exists, not whether it is complete. A finished module that has
        // not been cleaned is still asked.
        return (instance._Module != null && instance._Module.isMasking());
    }

    public static void loadTutorialProgress(int lastFinishedLevel)
    {
    }

    public static bool chorusAllowed()
    {
        // Defaults to false when there is no module, and, like isMasking, does not check
        // moduleComplete.
        return (instance._Module != null && instance._Module.chorusAllowed());
    }

    //for custom homemade tutorials that will not break the normal flow
    // of existing tutorials
    public static bool isPoupTutorial(int i)
    {
        // A fixed list of IDs, 4, 24 and 42. Any other value returns false.
        return (i == 4) || (i == 24) || (i == 42);
    }

    public static bool pauseGame(int state)
    {
        // The module receives the state value and decides. With no module, false is returned.
        return (instance._Module != null && instance._Module.pauseGame(state));
    }

    public static bool hideObjectives()
    {
        // Asks any existing module, complete or not. With no module, objectives are shown.
        return (instance._Module != null && instance._Module.hideObjectives());
    }

    public static GridPos[] getSpecialCoordinates()
    {
        // Returns null, not an empty array, when there is no module, so callers must check for
        // null before using the result.
        if(instance._Module == null )
        {
            return null;
        }
        return instance._Module.getSpecialCoordinates();
    }

    public static void reportBannerClosing(Type type)
    {
        // The banner's type is passed on so the module can tell which banner is closing.
        if (instance._Module != null && instance._Module.moduleComplete == false)
        {
            instance._Module.reportBannerClosing(type);
        }
    }

    public static bool preventTopBarInPopup()
    { 
        // With no module, this returns false, so the top bar is not held back.
        return (instance._Module != null && instance._Module.preventTopBarInPopup());
    }

    public static bool allowInfect()
    {
        // True unless an incomplete module exists and refuses infection.
        return (instance._Module == null || instance._Module.moduleComplete || instance._Module.allowInfect());
    }

    public static void objectivesFadedIn()
    {
        if (instance._Module != null && instance._Module.moduleComplete == false)
        {
            instance._Module.objectivesFadedIn();
        }
    }

    public static void reportTopBarDown()
    {
        if (instance._Module != null && instance._Module.moduleComplete == false)
        {
            instance._Module.reportTopBarDown();
        }
    }

    public static bool showScore()
    {
        // Same pattern as allowInfect: the score is shown unless an incomplete module hides it.
        return (instance._Module == null || instance._Module.moduleComplete || instance._Module.showScore());
    }

    public static void setCustomSpot(GridPos pos)
    {
        // The position is forwarded only while a module is incomplete. Otherwise it is dropped.
        if (instance._Module != null && instance._Module.moduleComplete == false)
        {
            instance._Module.setCustomSpot(pos);
        }
    }

    public static void adjustOrientation()
    {
        // Called when layout changes so an active module can move its own elements. Nothing
        // happens without an incomplete module.
        if (instance._Module != null && instance._Module.moduleComplete == false)
        {
            instance._Module.adjustOrientation();
        }
    }

    //general tutorial checker
    public static bool moduleActive()
    {
        // True under exactly the condition the forwarding methods use to pass events on.
        return instance._Module != null && instance._Module.moduleComplete == false;
    }

    public static bool delayChorusSFX()
    {
        // Needs an incomplete module that also asks for the delay. Otherwise chorus sound effects
        // are not delayed.
        return instance._Module != null && instance._Module.moduleComplete == false && instance._Module.delayChorusSFX();
    }
}
