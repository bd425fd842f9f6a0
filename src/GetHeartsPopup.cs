/*
 * Offers ways to get hearts: asking Facebook friends, spending gold on a refill, buying an extra
 * heart slot from the store, and an optional video button. start calls initBG, which fills the
 * labels, hides the status panels and calls setButtons to build and wire the buttons. update then
 * re-checks purchase availability every frame through updateBuyButtons. A slot purchase locks the
 * popup and subscribes to Payments events until the store reports completion, failure or
 * cancellation. Each of those handlers unsubscribes again.
 */
using UnityEngine;
using Facebook.Unity;

public class GetHeartsPopup : PopupBase {
	
	/// <summary>
	/// setButtons looks this id up in Payments, and the buy-slot button shows the item's localized
	/// price.
	/// </summary>
	private const string HEART_SLOT_PRODUCT_ID = "iap_extra_heart";
	
	/// <summary>
	/// These are distinct powers of two, so any mix fits in one int. For example, no network plus
	/// an unavailable store gives 2 | 4 = 6.
	/// </summary>
	private const int BIT_SLOTS_FULL = 1; // Extra slots are maxed out. Should not be possible.
	private const int BIT_NO_NEWTWORK = 2;
	private const int BIT_NO_UNIBILL = 4;
	
	/// <summary>
	/// The lock is static, so every instance of this popup shares it. LockDownForBuyMode sets it,
	/// and RemoveLockDownMode and hideAll clear it. While it is set, buyExtraSlotClicked ignores
	/// clicks.
	/// </summary>
	private static bool _BuyLock = false;		//we want to avoid multiple purchasing. this is to lock it down
	public	UISprite	_Girl;
	public GameObject 	_LockDownPanel;		// Panel that will be used to hide the popup from the user when it waits for buy it.
	public GameObject	_ErrorPanel;		// Error panel
	public UILabel		_ErrorInfoLabel;	// Information of the error
	public GameObject	_CompletePanel;		// Complete panel
	public UILabel		_CompleteInfoLabel;	// Label of the Complete panel
	public GameObject	_NoConnectionPanel;	// No Connection panel
	public UILabel		_NoConnectInfoLabel;// Info label of the noconnect panel
	public Transform	_Spinner;
	public UILabel		_AskLabel;
	public GameObject   _BuySlotContainer;
	public UILabel		_BuySlotLabel;
	public GameObject   _BuyRefillContainer;
	public UILabel		_BuyRefillLabel;
	public GameObject   _ReFillWithVideoContainer;
	public UILabel		_ReFillVideoLabel;
	public Transform	MelodyHolder;
	
	protected TextButton _AskButton;
	protected TextButton _BuyRefillButton;
	protected TextButton _BuySlotButton;
	protected TextButton _ReFillVideoButton;
	
	/// <summary>
	/// connectClicked starts a Facebook login only while this is false. start resets it.
	/// </summary>
	public	bool		ActiveButton;
	
	private PurchasableItemMulti	_ExtraSlotItem;
	
	private int _SlotErrors;
	
	private string popupName;
	
	public GetHeartsPopup() : base() {
	}
	
	private static int TEXT_W_NORMAL = 500;
	private static int TEXT_W_DISABLED = 880;
	
	protected override void start () {
		ActiveButton = false;
		initBG();
	}
	
	/// <summary>
	/// setupPopupName must run before setButtons, because every button path is built from
	/// popupName. The hearts tutorial starts only when hearts are not full.
	/// </summary>
	protected override void initBG() {
		setupPopupName();
		base.initBG();
		showTopbar();
		if(!HeartManager.instance.isHeartsFull()) {
			TutorialManager.initTutorial(TutorialManager.TUTORIAL_HEARTS, TutorialManager.LOCATION_HEART_POPUP, 0);
		}
		_BuySlotLabel.text = TextManager.Instance.getText("TID_HEART_BUY_EXTRA",false,TextManager.LANGUAGE.en);
		_BuyRefillLabel.text = TextManager.Instance.getText("TID_HEART_BUY_REFILL",false,TextManager.LANGUAGE.en);
		_LockDownPanel.SetActive(false);
		_ErrorInfoLabel.text = TextManager.Instance.getText("TID_SHOP_PURCHASE_FAIL",false,TextManager.LANGUAGE.en);
		_ErrorPanel.SetActive(false);
		_CompleteInfoLabel.text = TextManager.Instance.getText("TID_SHOP_PURCHASE_SUCCESS",false,TextManager.LANGUAGE.en);
		_CompletePanel.SetActive(false);
		_NoConnectInfoLabel.text = TextManager.Instance.getText("TID_SHOP_PURCHASE_DISCONNECTED",false,TextManager.LANGUAGE.en);
		_NoConnectionPanel.SetActive(false);
		_TitleLabel.text = TextManager.Instance.getText("TID_HEART_POPUP_TITLE",false,TextManager.LANGUAGE.en);
		setButtons();
	}

	private void setupPopupName() {
		popupName = gameObject.name;
	}
	
	/// <summary>
	/// This runs from initBG and again after a login. Each button's existing listeners are cleared
	/// before one handler is added, so a click triggers only one handler.
	/// </summary>
	private void setButtons() {
		_ExtraSlotItem = Payments.getPurchasableItemWithId(HEART_SLOT_PRODUCT_ID);
		_AskLabel.text = TextManager.Instance.getText("TID_HEART_ASK_FRIEND_REFILL",false,TextManager.LANGUAGE.en);
		_AskButton = new TextButton(popupName + ".AskButton");
		_AskButton.interactiveObject.removeAllEventListeners();
			// The handler is chosen once, from the session state when the buttons are built. With
			// a session the button sends a heart request; without one it starts a login. After a
			// login, facebookReadyLogin rebuilds the buttons, so the handler switches.
			if(FacebookConnectHandler.hasActiveSession) {
				_AskButton.interactiveObject.addEventListener("OnClick", askButtonClicked);
				_AskButton.text = TextManager.Instance.getText("TID_fb_heart_request_title",false,TextManager.LANGUAGE.en);
			} else {
				_AskButton.interactiveObject.addEventListener("OnClick", connectClicked);
				_AskButton.text = TextManager.Instance.getText("TID_popup_connect_fb_title",false,TextManager.LANGUAGE.en);
			}
		if(!HandleServerRequestsHTTP.NetworkAccess) {
			_AskButton.setActive(false);
		}
		addButton(_AskButton.gameObject,false);
		
		
		_BuyRefillButton = new TextButton(popupName + ".ReFillContentPanel.BuyRefillButton", GeneralManager.HEART_REFILL_COST.ToString());
		_BuyRefillButton.interactiveObject.removeAllEventListeners();
		_BuyRefillButton.interactiveObject.addEventListener("OnClick", buyRefillButtonClicked);
		addButton(_BuyRefillButton.gameObject,false);
		

		_BuySlotButton = new TextButton(popupName + ".ExtraContentPanel.BuyExtraButton", _ExtraSlotItem.localizedPriceString);
		_BuySlotButton.interactiveObject.removeAllEventListeners();
		_BuySlotButton.interactiveObject.addEventListener("OnClick", buyExtraSlotClicked);
		addButton(_BuySlotButton.gameObject, false);
		
		// When the store returns an empty price, a row of currency symbols fills the button
		// instead.
		if(string.Empty.Equals(_BuySlotButton.text)) {
			_BuySlotButton.text = "€$£¥";
		}
		// The video container is optional and is only wired when it has been assigned.
		if(_ReFillWithVideoContainer != null) {
			_ReFillVideoButton = new TextButton(popupName + ".ReFillWithVideoPanel", string.Empty);
			_ReFillVideoButton.interactiveObject.removeAllEventListeners();
			_ReFillVideoButton.interactiveObject.addEventListener("OnClick", videoAdClicked);
			addButton(_ReFillVideoButton.gameObject, false);
			_ReFillVideoLabel.text = TextManager.Instance.getText("TID_watch_video_heart",false,TextManager.LANGUAGE.en);
		}
		// The call is forced because _SlotErrors starts at 0, which equals the no-error state.
		// Without force, a first pass with no errors would skip setting the buy button active.
		updateBuyButtons(true);
	}

	public override void clean() {
		_BuySlotButton.interactiveObject.removeAllEventListeners();
		_BuyRefillButton.interactiveObject.removeAllEventListeners();
		_AskButton.interactiveObject.removeAllEventListeners();
		_AskLabel = null;
		base.clean();
	}
	
	/// <summary>
	/// Error bits are combined so the label only changes when the set of errors changes, unless
	/// forced. Network loss wins over full slots, which wins over the store being down. _SlotErrors
	/// keeps the set last drawn.
	/// </summary>
	private void updateBuyButtons(bool force) {
		// For example, with the network lost and the slots full, errors = 2 | 1 = 3. The network
		// branch is tested first, so the label shows the no-connection text and the buy button
		// stays hidden.
		int errors = 0;
		errors |= HeartManager.instance.canBuyHeartSlot() ? 0 : BIT_SLOTS_FULL;
		errors |= HandleServerRequestsHTTP.NetworkAccess ? 0 : BIT_NO_NEWTWORK;
		// The store counts as unavailable when its setup reached CRITICAL_ERROR or native payments
		// report unavailable.
		errors |= ((GeneralManager.UnibillerInitState == UnibillState.CRITICAL_ERROR || !OBJCPlugin.paymentsAvailable()) ? BIT_NO_UNIBILL : 0);

		if(force || errors != _SlotErrors) {
			if(errors == 0) {
				_BuySlotLabel.text = TextManager.Instance.getText("TID_HEART_BUY_EXTRA",false,TextManager.LANGUAGE.en);
				_BuySlotButton.gameObject.SetActive(true);
			} else {
				_BuySlotButton.gameObject.SetActive(false);
				if((errors & BIT_NO_NEWTWORK) != 0) { // No Heart buying and No Friend Req
					_BuySlotLabel.text = TextManager.Instance.getText("TID_EXTRA_HEART_NO_CONNECTION",false,TextManager.LANGUAGE.en);
				} else if((errors & BIT_SLOTS_FULL) != 0) {
					_BuySlotLabel.text = TextManager.Instance.getText("TID_HEART_BUY_EXTRA_CANT_BUY",false,TextManager.LANGUAGE.en);
				} else {
					_BuySlotLabel.text = TextManager.Instance.getText("TID_EXTRA_HEART_NO_UNIBILL",false,TextManager.LANGUAGE.en);
				}
			}
			_SlotErrors = errors;
		}
		
		bool showRefills = !HeartManager.instance.isHeartsFull();
		// When unforced, this redraws only if showRefills differs from the active state of the
		// refill label's object.
		if(force || showRefills != _BuyRefillLabel.gameObject.activeSelf) {
			if(showRefills) {
				_BuyRefillLabel.text = TextManager.Instance.getText("TID_HEART_BUY_REFILL",false,TextManager.LANGUAGE.en);
			} else {
				_BuyRefillLabel.text = TextManager.Instance.getText("TID_HEART_REFILL_CANT_BUY",false,TextManager.LANGUAGE.en);
			}
			_BuyRefillButton.gameObject.SetActive(showRefills);
		}
	}
	
	/// <summary>
	/// Network, store or heart state may have changed while the app was away, so the buttons are
	/// redrawn.
	/// </summary>
	void OnApplicationFocus(bool focusStatus) {
		updateBuyButtons(true);
	}
	
	public void OnApplicationPause(bool p) {
		updateBuyButtons(true);
	}
	
	// Question Request button
	private void askButtonClicked(IBaseEvent baseEvent = null) {
		// handleButton decides whether this click is allowed while a tutorial is running.
		if(TutorialManager.handleButton("FBLogin")){
			FacebookConnectHandler.startHeartRequest(null, heartsRequestDone);
		}
	}
	
	private void heartsRequestDone(IAppRequestResult response) {
		closePopup();
	}

	/// <summary>
	/// The ask button is hidden for the length of the login. facebookReadyLogin shows it again.
	/// </summary>
	private void connectClicked(IBaseEvent baseEvent = null) {
		if(ActiveButton == false){
		
			if(TutorialManager.handleButton("FBLogin")){
				_AskButton.visible = false;
				FacebookConnectHandler.login(("GetHeartsPopup"), facebookReadyLogin);
			}
		}
	}
	
	private void facebookReadyLogin() {
		// Although we don't allow switching accounts any more, we need to keep this code working to safeguard against any obscure race conditions
		if(FacebookConnectHandler.hasActiveSession && "Map".Equals(Application.loadedLevelName)) {
			SceneLoader.ReloadScene ();
		}
		_AskButton.visible = true;
		// The buttons are rebuilt so the ask button now reflects the new session state.
		setButtons();
	}
	
	/// <summary>
	/// Gold is checked before anything else. With enough gold the popup closes even if hearts are
	/// already full or the purchase returns false. For example, a balance below HEART_REFILL_COST
	/// opens the gold shop and leaves this popup open.
	/// </summary>
	private void buyRefillButtonClicked(IBaseEvent baseEvent = null) {
		if(TutorialManager.handleButton("BuyLifes")) {
			if(Payments.GetGoldBalance() >= GeneralManager.HEART_REFILL_COST) {
				if(!HeartManager.instance.isHeartsFull() && BuyHandler.buyHeartRefill()) {
					Analytics.BuyHearts();
					AudioManager.playOneShotTotal(AudioManager.ID_SFX_PURCHASE_SUCCESS);
				}
				closePopup();
			} else {
				PopupManager.instance.openPopup<HCShopPopup>("Popups/HCShopPopup");
			}
		}
	}
	
	/// <summary>
	/// This hides the top bar that initBG showed, then closes.
	/// </summary>
	public override void closePopup() {
		hideTopbar();
		base.closePopup();
	}
	
	public override void closePressed(){
		if(TutorialManager.handleButton("ClosePopup")) {
			base.closePressed();
		}
	}
	
	protected override void update() {
		if(_Spinner.gameObject.activeInHierarchy) {
			// Multiplying by deltaTime turns the spinner about 500 degrees per second whatever the
			// frame rate.
			_Spinner.Rotate(Vector3.back * 500 * Time.deltaTime);
		}
		updateBuyButtons(false);
		base.update();
	}
	
	/// <summary>
	/// Missing native payments only redraws the buttons, which hides the buy button and shows the
	/// store message. A critical store setup failure closes the popup with an error banner.
	/// Otherwise a purchase starts only when the clicked object has an InteractiveObject and the
	/// product exists.
	/// </summary>
	private void buyExtraSlotClicked(IBaseEvent baseEvent = null) {
		if(!_BuyLock) {
			if(!OBJCPlugin.paymentsAvailable()) {
				updateBuyButtons(true);
			} else if(GeneralManager.UnibillerInitState == UnibillState.CRITICAL_ERROR) {
				showError();
			} else {
				InteractiveObject IO = baseEvent.target.GetComponent<InteractiveObject>();
				if(IO != null && _ExtraSlotItem != null) {
					// The lock and the listeners are in place before initiatePurchase, so any
					// result event that follows reaches this popup.
					LockDownForBuyMode();
					Payments.initiatePurchase(_ExtraSlotItem);
				}
			}
		}
	}
	
	private void videoAdClicked(IBaseEvent baseEvent = null) {
		closePopup();
	}
	
	private void LockDownForBuyMode() {
		_BuySlotButton.gameObject.SetActive(false);
		_LockDownPanel.SetActive(true);
		hideShowBaseArt(false);
		_BuyLock = true;
		addUnibillerListeners();
	}
	
	/// <summary>
	/// The close button is hidden as well, so the popup cannot be dismissed while a purchase is
	/// pending.
	/// </summary>
	private void hideShowBaseArt (bool value){
		_CloseButton.gameObject.SetActive(value);
		_TitleLabel.enabled = value;
		if(_Girl != null) {
		_Girl.enabled = value;
		}
		_BuySlotContainer.SetActive(value);
		_BuyRefillContainer.SetActive(value);
		_AskButton.gameObject.SetActive(value);
		_AskLabel.enabled = value;
	}
	
	
	/// <summary>
	/// The null check makes this do nothing when the buy-slot button was never built.
	/// </summary>
	private void RemoveLockDownMode() {
		if(_BuySlotButton != null) {
			_BuySlotButton.gameObject.SetActive(true);
			_CompletePanel.SetActive(false);
			_LockDownPanel.SetActive(false);
			hideShowBaseArt(true);
			removeUnibillerListeners();
			_BuyLock = false;
		}
	}
	
	private void showError() {
		hideAll();
		closePopup();
		PopupManager.instance.showBanner<BannerWithText>("Popups/BannerWithText", TextManager.Instance.getText("TID_BUY_ERROR"), 5, null);
	}
	
	/// <summary>
	/// This clears the lock and the listeners, so any exit that passes through here leaves no
	/// purchase pending.
	/// </summary>
	private void hideAll() {
		_BuyLock = false;
		removeUnibillerListeners();
		hideShowBaseArt(false);
		_BuySlotButton.gameObject.SetActive(false);
		_NoConnectionPanel.SetActive(false);
		_LockDownPanel.SetActive(false);
		_ErrorPanel.SetActive(false);
		_CompletePanel.SetActive(false);
	}
	
	private void addUnibillerListeners() {
		Payments.onPurchaseComplete += onPurchaseCompleteEvent;
		Payments.onPurchaseCancelled += onPurchaseCancelled;
		Payments.onPurchaseFailed += onPurchaseFailed;
	}
	
	private void removeUnibillerListeners() {
		Payments.onPurchaseComplete -= onPurchaseCompleteEvent;
		Payments.onPurchaseCancelled -= onPurchaseCancelled;
		Payments.onPurchaseFailed -= onPurchaseFailed;
	}
	
	/// <summary>
	/// Removing the listeners first means one purchase result is handled only once. Removing them
	/// again in hideAll has no effect, since removing a delegate that is not subscribed does
	/// nothing in C#.
	/// </summary>
	private void onPurchaseCompleteEvent(string id)	{
		removeUnibillerListeners();
		HeartManager.instance.addHeartSlot();
		hideAll();
		AudioManager.playOneShotTotal(AudioManager.ID_SFX_PURCHASE_SUCCESS);
		closePopup();
		PopupManager.instance.showBanner<BannerWithText>("Popups/BannerWithText", TextManager.Instance.getText("TID_BUY_SUCCESS"), 0.0f, null);
	}
	
	private void onPurchaseFailed(string id) {
		removeUnibillerListeners();
		showError();
	}
	
	/// <summary>
	/// A cancellation restores the popup so the player can try again, instead of closing it.
	/// </summary>
	private void onPurchaseCancelled(string id) {
		removeUnibillerListeners();
		RemoveLockDownMode();
	}
	
	
}
