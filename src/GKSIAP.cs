/*
 * Runs the coin-purchase popup: Start fills each pack slot from the DB.IAP table and the store
 * inventory, subscribes to purchase events and slides the panel in. A pack click runs
 * WaitForStoreResponse, which shows a spinner, calls TELROZONative.BuyItem and waits for
 * OnItemPurchaseSuccess or OnItemPurchaseFailed to set store_response_received, or for a timeout.
 * On success the coins are saved at once, while a coin shower counts the displayed total up in
 * steps and then closes the popup. Closing always goes through OnCloseClicked and the DestroyThis
 * coroutine, which restore the previous back-button focus.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using System.Collections.Generic;

public class GKSIAP : MonoBehaviour, IBackButton
{
    /// <summary>
    /// Each entry pairs with DB.IAP at the same index, so coins.Length must not exceed
    /// DB.IAP.Length.
    /// </summary>
    [SerializeField]
    public GKSIAPDATA[] coins;
    /// <summary>
    /// Falls back to a fixed screen point when no shower_target is assigned in the inspector.
    /// </summary>
    private Vector3 ShowerTarget { get { return (null == shower_target) ? new Vector3(-312, 524) : shower_target.position; } }

    public UIPanelSlide slider;
    public TextMeshProUGUI header;
    public GameObject spinner;
    public Vector3 coin_randomize = new Vector3(55, 25);
    public Transform shower_target;
    public string IAPOPEN = "IAPSCREENOPEN";
    public Button close_button;
    private Button[] _buttons;
    public float spinner_speed = 5.0f;
    /// <summary>
    /// coin_count is how many coins the shower spawns; coin_value is the amount each coin adds to
    /// the running coins_countup figure.
    /// </summary>
    private int coin_count = 10, coin_value, total_coin_value, coins_countup;
    /// <summary>
    /// Set true by AwardCoinsOnStartup and by the Android init, and cleared when this popup starts,
    /// so consumes that complete afterwards are reported as live purchases.
    /// </summary>
    public static bool startup_function_still_loaded = false;

    private eBackButtonFocus PreviousFocus;
    public eBackButtonFocus Focus;
    TELROZOShamusDialogue shamus;
    bool store_response_received = false;
    /// <summary>
    /// Time.time before which back presses are ignored, so the popup cannot be dismissed in the
    /// same moment it opens.
    /// </summary>
    private float min_display_time;

    private void Start()
    {
        startup_function_still_loaded = false;
        min_display_time = Time.time + 0.4f;
        PreviousFocus = BackButtonScanner.current_focus;
        BackButtonScanner.current_focus = Focus;

        TELROZOEvents.Instance.onItemPurchaseSuccess += OnItemPurchaseSuccess;
        TELROZOEvents.Instance.onItemPurchaseFailed += OnItemPurchaseFailed;
        TELROZOAudioLoader.Instance.Play(IAPOPEN, 0);

        GameObject root = GameObject.Find("PreGamePopups");

        if (null != root)
            transform.SetParent(root.transform);

        _buttons = GetComponentsInChildren<Button>(true);
        // Counts the revive screen as one already-open popup; OnCloseClicked checks this count to
        // decide where the modal background goes.
        TELROZOModalBackground.popups_active = TELROZOLevelGameOver.revive_screen_open ? 1 : 0;

        if (TELROZOModalBackground.Instance)
        {
            TELROZOModalBackground.Instance.transform.SetAsLastSibling();
            TELROZOModalBackground.EnableModal();
        }

        header.text = DB.COPY.iap_coins_title.copy;
        // For each slot, the price text is copied only from a store product whose SKU equals that
        // pack's googleid; with no match, the price labels keep whatever text they already had.
        for (int i = 0; i < coins.Length; i++)
        {
            foreach (GoogleProductTemplate gpt in AndroidInAppPurchaseManager.Instance.Inventory.Products)
            {
                Debug.Log("ANDROID gpt.SKU " + gpt.SKU + " DB.IAP[i].googleid : " + DB.IAP[i].googleid + " gpt.LocalizedPrice: " + gpt.LocalizedPrice);
                if (gpt.SKU == DB.IAP[i].googleid)
                {
                    TextMeshProUGUI price_locked = coins[i].price_locked;
                    string price_text = gpt.LocalizedPrice;
                    coins[i].price.text = price_text;
                    price_locked.text = price_text;
                }
            }

            coins[i].ribbon.SetActive(true);
            coins[i].label_text.text = DB.IAP[i].Name;
            coins[i].reward_text.text = string.Format("{0:N0}", DB.IAP[i].reward);
        }

        slider.SlideIn();
        RegisterBackButton();
        LoadShamus();

        //LOG TO GA
        TELROZOGoogleAnalithics.LogScreen("IAP");
    }

    private void OnDestroy()
    {
        TELROZOEvents.Instance.onItemPurchaseFailed -= OnItemPurchaseFailed;
        TELROZOEvents.Instance.onItemPurchaseSuccess -= OnItemPurchaseSuccess;
        UnregisterBackButton();
    }


    public void OnCloseClicked()
    {
        DisableButtons();
        slider.SlideOut();
        if (TELROZOModalBackground.Instance)
        {
            TELROZOModalBackground.DisableModal();
        }
        // When another popup is still counted, the modal background moves to the top of its
        // parent's children so it stays in place behind that popup.
        if (TELROZOModalBackground.popups_active > 0) {
            TELROZOModalBackground.Instance.transform.SetAsFirstSibling();
        }
        StartCoroutine(DestroyThis());
    }

    /// <summary>
    /// Steps run in this order: the character is sent off and returned to its pool, 0.4 s pass for
    /// the slide-out, focus is handed back, and only then is the popup destroyed.
    /// </summary>
    IEnumerator DestroyThis()
    {
        if (null != shamus)
        {
            shamus.Speak(-1);
            yield return StartCoroutine(TELROZOCharacterPool.ReturnAfterScale(shamus.shamus.transform));
        }

        if (null != shamus)
            Destroy(shamus.gameObject);

        yield return new WaitForSeconds(0.4f);

        BackButtonScanner.current_focus = PreviousFocus;
        UnregisterBackButton();

        if (null != gameObject)
            Destroy(gameObject);
    }

    /// <summary>
    /// Credits a pack that is consumed while the startup flag is set, with no popup or animation.
    /// The flag stays true after this call.
    /// </summary>
    public static void AwardCoinsOnStartup(String identifier)
    {
        startup_function_still_loaded = true;
        int index = GetIAPIndex(identifier);

        if (index < 0)
            return;

        Inventory.Coins += DB.IAP[index].reward;
        Inventory.SaveInventory();
        TELROZONative.LogCatWarning("Product " + identifier + " successfully consumed on startup");

        TELROZOGoogleAnalithics.CreateIAPEvent(eGALabels.IAP_ID, DB.IAP[index].reward, "Success", identifier);
    }

    private void OnItemPurchaseSuccess(String identifier)
    {
        int index = GetIAPIndex(identifier);

        if (index < 0)
            return;

        // Example: a 1,000-coin reward with coin_count 10 gives coin_value 100. The saved balance
        // jumps at once, while the display starts from the old balance and rises 100 per coin.
        // With an uneven reward, for example 1,005, the integer division leaves a remainder that
        // only FinishShower shows.
        total_coin_value = DB.IAP[index].reward;
        coin_value = total_coin_value / coin_count;
        coins_countup = Inventory.Coins;
        Inventory.Coins += total_coin_value;

        Inventory.SaveInventory();
        TELROZOEvents.OnGoldUpdated(Inventory.Coins);

        store_response_received = true;
        DisableButtons();

        // The button at index + 1 among the child buttons collected in Start is used as the launch
        // point, shifted 400 units left.
        UICoinShower.SpawnInstance((_buttons[index + 1].transform.position - new Vector3(400, 0)), ShowerTarget, coin_randomize, GetSomeCoins, FinishShower, coin_count);
    }

    private void OnItemPurchaseFailed(String identifier, int error)
    {
        EnableButtons();
        store_response_received = true;

        shamus.Speak(DB.SHAMUSDATA[0].AppStoreError);

        Invoke("EnableButtons", 0.5f);

        TELROZOGoogleAnalithics.CreateIAPEvent(eGALabels.IAP_ID, error, "Error", identifier);
    }

    /// <summary>
    /// Buttons stay disabled for the whole wait. They are re-enabled here only on timeout;
    /// otherwise the success or failure handler decides.
    /// </summary>
    IEnumerator WaitForStoreResponse(int index)
    {
        shamus.Speak(DB.SHAMUSDATA[0].ContactingAppStore);
        spinner.SetActive(true);

        // Cleared before the purchase starts, so an earlier response cannot end this wait early.
        store_response_received = false;
        float timeout = Time.time + DB.GAMEDATA[0].iTunesTimeout;

        DisableButtons();

        //Just loads the spinner for a bit before interacting with the store
        yield return new WaitForSeconds(1.0f);

        // Mutes the close button's sound while the store is busy; it is turned back on once the
        // wait ends.
        TELROZOSheetAudio sa = close_button.GetComponent<TELROZOSheetAudio>();
        sa.can_play = false;

        // Adds another 1.5 s of spinning after the one-second delay, so the store request goes out
        // about 2.5 s after the click.
        float continue_time = Time.time + 1.5f;

        do
        {
            yield return new WaitForFixedUpdate();
            spinner.transform.Rotate(0, 0, Time.fixedDeltaTime * spinner_speed);
        } while (Time.time < continue_time);

        TELROZONative.BuyItem(index);

        do
        {
            yield return new WaitForFixedUpdate();
            spinner.transform.Rotate(0, 0, Time.fixedDeltaTime * spinner_speed);
        } while (!store_response_received && Time.time < timeout);

        sa.can_play = true;
        spinner.SetActive(false);
        store_response_received = false;

        if (Time.time >= timeout)
            EnableButtons();
    }

    private void GetSomeCoins()
    {
        coins_countup += coin_value;
        TELROZOEvents.OnFakeGoldUpdate(coins_countup);
    }

    private void FinishShower()
    {
        // Replaces the stepped display value with the real saved balance, which also covers any
        // remainder lost in the per-coin division.
        TELROZOEvents.OnFakeGoldUpdate(Inventory.Coins);
        Invoke("OnCloseClicked", 1.5f);
    }

    void LoadShamus()
    {
        shamus = TELROZOShamusDialogue.SpawnInstance(DB.SHAMUSDATA[0].BuyGold, 0, true);
        shamus.HideTopBlocker(false);
    }

    /// <summary>
    /// Matches the identifier against either the internal ID or the Google SKU and returns the
    /// first matching row. On no match it shows an error popup, logs the ID and returns -1, and
    /// every caller checks for that.
    /// </summary>
    private static int GetIAPIndex(String identifier)
    {
        int inAppIndex = -1;

        for (int i = 0; i < DB.IAP.Length; i++)
        {
            if (DB.IAP[i].ID == identifier || DB.IAP[i].googleid == identifier)
            {
                inAppIndex = i;
                break;
            }
        }

        if (inAppIndex < 0)
        {
            IOSNativePopUpManager.showMessage("Purchase error", "Product '" + identifier + "' not found! Please contact the developer and quote the product");
            TELROZONative.LogCatError("Invalid product ID: " + identifier);
        }

        return inAppIndex;
    }

    public void OnPurchaseClicked(int index)
    {
        DBTypes.IAP iap = DB.IAP[index];

        StartCoroutine(WaitForStoreResponse(index));

        TELROZOGoogleAnalithics.CreateIAPEvent(eGALabels.IAP_ID, iap.reward, "Clicked", iap.ID);
    }

    void EnableButtons()
    {
        SetButtonsInteractable(true);
    }

    void DisableButtons()
    {
        SetButtonsInteractable(false);
    }

    void SetButtonsInteractable(bool interactable)
    {
        close_button.interactable = interactable;

        foreach (GKSIAPDATA d in coins)
        {
            // The pack buttons are not switched off themselves; an overlay object is shown over
            // each of them to block clicks.
            d.disabled_button.SetActive(!interactable);
        }
    }

    public void RegisterBackButton()
    {
        TELROZOEvents.Instance.onBackEvent += BackButtonResponse;
    }

    public void UnregisterBackButton()
    {
        if (null != TELROZOEvents.Instance)
            TELROZOEvents.Instance.onBackEvent -= BackButtonResponse;
    }

    public void BackButtonResponse()
    {
        // Ignores the back event unless this popup holds the current focus, which Start set to
        // Focus.
        if (BackButtonScanner.current_focus != Focus)
            return;

        if (Time.time <= min_display_time)
            return;

        OnCloseClicked();
    }
}
