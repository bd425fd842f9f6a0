/*
 * Turns the first touch each frame into game input, skipping frames while a popup is open or a
 * scene is loading. Moves longer than a tenth of the shorter screen side are split into evenly
 * spaced synthetic Moved events, so handlers see a continuous path. Each event, real or synthetic,
 * goes first to the registered delegates and then to the game, and only while a main camera
 * exists.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour {
    private TouchHandlerDelegate touchDelegates;

    public delegate void TouchHandlerDelegate(Vector2 touchPos, TouchPhase phase, GameObject hitObject);

    private GameBase _Game;
    private PopupManager _PopupManager;

    private int _MaxTouchD, _MaxTouchDsq;
    private Vector2 _Tvec;
    private Vector2 _TouchPosOld;

    public static bool _TouchDebugSimulated = false;

    public void setGame(GameBase game) {
        _Game = game;
    }

    private void Awake() {
        _PopupManager = PopupManager.instance;
        // The step limit is measured once, on wake: on a 1080 by 1920 screen it is 108 pixels,
        // compared squared as 11664.
        _MaxTouchD = (int)(Mathf.Min(Screen.height, Screen.width) / 10.0f);
        _MaxTouchDsq = _MaxTouchD * _MaxTouchD;       
    }

    // Update is called once per frame
    private void Update() {
        if (_PopupManager.isPopupOpen() || SceneLoader.IsLoading) {
            return;
        }

        Vector2 touchPos;
        TouchPhase phase;

        if (Input.touchCount > 0) {
            // Only the first touch is read; any further touches are ignored.
            Touch t = Input.touches[0];
            phase = t.phase;
            touchPos = t.position;

            if (phase == TouchPhase.Began && _PopupManager.isBannerVisible()) {
                _PopupManager.closeBanner();
            }
        } else {
            return;
        }

        //synthetic touch checks
        if (phase != TouchPhase.Began) {
            // Began is not interpolated, because the previous position belongs to an earlier
            // touch.
            _Tvec = touchPos - _TouchPosOld;
            if (_Tvec.sqrMagnitude > _MaxTouchDsq) {
                // The flag is true only while synthetic steps are dispatched.
                _TouchDebugSimulated = true;

                Vector2 dclampedvec = _Tvec.normalized * _MaxTouchD;

                // Each step advances the previous position by the limit along the move: a 300
                // pixel move on that screen gives steps at 108 and 216, then the real event at
                // 300.
                while (_Tvec.sqrMagnitude > _MaxTouchDsq) {
                    _TouchPosOld = _TouchPosOld + dclampedvec;

                    handleClickRay(_TouchPosOld, TouchPhase.Moved);

                    _Tvec = touchPos - _TouchPosOld;
                }
            }

        }
        _TouchDebugSimulated = false;

        handleClickRay(touchPos, phase);

        _TouchPosOld = touchPos;
    }

    private void handleClickRay(Vector2 touchPos, TouchPhase phase) {
        if (Camera.main != null) {
            if (touchDelegates != null) {
                // Delegates receive null for the hit object; no raycast happens here.
                touchDelegates(touchPos, phase, null);
            }
            if (_Game != null) {
                _Game.handleTouchInput(touchPos, phase);
            }
        }
    }

    public void setEventDelegate(TouchHandlerDelegate handler) {
        // Removing before adding keeps a single subscription if the same handler registers twice.
        touchDelegates -= handler;
        touchDelegates += handler;
    }

    public void removeEventDelegate(TouchHandlerDelegate handler) {
        touchDelegates -= handler;
    }
}
