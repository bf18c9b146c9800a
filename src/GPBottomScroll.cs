/*
 * Runs one powerup slot at the bottom of the game screen. The slot holds a powerup and its stock,
 * shows the icon, name and count, and spends one powerup when used. When the store closes, each
 * slot refreshes itself. The slot that opened the store refreshes at once, and the others wait a
 * delay scaled by _id. A slot keeps its powerup while the inventory still has stock. Otherwise it
 * clears itself and takes the first saved key that no entry of GPPowerupManager.scrolls is
 * showing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GPBottomScroll : MonoBehaviour
{//This class controls the buttons at the bottom of the game screen for controlling powerups.
    //A picture is expected to be displayed inside this widget

    public GameObject open_tile;
    public UIPowerupIcons icons;
    public GAME.GKSGAMESTATE parent_object;

    public Image empty_icon;
    public Image icon;
    public Sprite plus_icon;
    public Sprite minus_icon;

    public Button store_button; // if owner shows this, someone needs to register for the on click event
    public TextMeshProUGUI powerup_name;
    public TextMeshProUGUI counter_text_;
    public Animator tile_animator;

    [System.NonSerialized] public int stock = 0, counter = 0;
    [System.NonSerialized] public DBTypes.POWERUPS powerup;

    public int _id;
    public string casting_sound = "POWERUPUSE";

    private void Start()
    {
        TELROZOEvents.Instance.onStoreClosed += OnStoreClosed;
        powerup_name.characterSpacing = DTranslation.characterSpacing;

        // A slot gets the plus sprite and an active store button only when _id is below
        // defined.Count - 1. For example, with three defined powerups, slots 0 and 1 qualify and
        // slots 2 and 3 show minus. With one defined powerup, no slot qualifies.
        empty_icon.sprite = (_id < (Inventory.Powerups.defined.Count - 1) && Inventory.Powerups.defined.Count > 1) ? plus_icon : minus_icon;
        store_button.interactable = (_id < (Inventory.Powerups.defined.Count - 1) && Inventory.Powerups.defined.Count > 1);
    }

    private void OnDestroy()
    {
        TELROZOEvents.Instance.onStoreClosed -= OnStoreClosed;
    }

    public void SetSpell(DBTypes.POWERUPS spell = null)
    {
        powerup = spell;
        // The icon object stays visible only if a sprite came back.
        icon.sprite = icons.FetchSprite(powerup);
        icon.gameObject.SetActive (null != icon.sprite);

        if (null != spell)
        {
            powerup_name.text = powerup.Name.ToString();
            powerup_name.lineSpacing = -30;
            powerup_name.characterSpacing = DTranslation.characterSpacing;
            // Stock and counter are reset only when a spell is assigned. Clearing with null leaves
            // them as they were, so callers that clear also call SetStock(0).
            counter = stock = 0;
        }
    }

    void OnStoreClosed()
    {
        // The slot recorded by OpenShop refreshes immediately and then clears the record. Every
        // other slot refreshes after a delay.
        if (null != HPowerup.opened_by_slot)
        {
            if (_id == HPowerup.opened_by_slot)
            {
                UpdatePowerupsPostStoreClosed();
                HPowerup.opened_by_slot = null;
            }
            else
            {
                // Slots refresh one after another, so each scan sees what earlier slots have
                // already claimed. The delay is 0.05 s for slot 0 and 0.2 s for slot 3.
                Invoke("UpdatePowerupsPostStoreClosed", (_id + 1) * 0.05f);
            }
        }
        else
        {
            Invoke("UpdatePowerupsPostStoreClosed", (_id + 1) * 0.05f);
        }
    }

    void UpdatePowerupsPostStoreClosed()
    {
        bool accounted_for = false;
        // If purchased the same powerup twice and used one up, need to pick that up again.
        if(null != powerup)
        {
            int amount = Inventory.GetPowerupStock(powerup.ID);
            Debug.LogWarning("Looking for " + powerup.ID + " stock and found " + amount);
            // Any stock left keeps the current powerup. Otherwise the slot is emptied and falls
            // through to the scan below.
            if ( amount > 0)
            {
                accounted_for = true;
                SetStock(amount);
                Debug.LogWarning("Testing " + _id + " for " + powerup.Name + " and found " + amount);
            }
                        
            if (!accounted_for)
            {
                SetSpell(null);
                SetStock(0);
                Debug.LogWarning("Testing " + _id + " and found " + accounted_for);
            }
        }

        if (accounted_for)
            return;

        // Scan the saved slots.
        string key = string.Empty;
        bool found = false;
        // This reads saved slots 0 to 3 and stops at the first empty key, so keys after a gap are
        // never reached.
        for (int i = 0; i < 4; ++i)
        {
            key = Inventory.GetPowerup(i);
            found = (string.Empty != key);
            if (!found)
                break;

            found = true;
            // A key that any slot already shows is rejected, which stops two slots from taking the
            // same powerup.
            foreach (GPBottomScroll sc in GPPowerupManager.scrolls)
            {
                if (null == sc.powerup)
                    continue;

                if (sc.powerup.ID == key)
                {
                    found = false;
                    break;
                }
            }

            // The first unclaimed key is taken with its inventory stock, and the scan ends.
            if (found)
            {
                SetSpell(DB.POWERUPS[key]);
                SetStock(Inventory.GetPowerupStock(key));
                return;
            }
        }
    }

    public void UpdateStock(int qty)
    {
        SetStock(stock + qty);
    }

    public void SetStock(int amount)
    {
        stock = amount;
        // The animator's "Stock" integer follows the count, so the tile's look changes with it.
        tile_animator.SetInteger("Stock", stock);
        counter_text_.text = stock.ToString();
    }

    public void UsePowerup()
    {
        // Use is refused when there is no stock, the hero is busy, a powerup is already in play,
        // the wave is cleared, a chain is being drawn, or the game is not idle.
        if (stock < 1 || !TELROZOCharacterHero.IsIdle || TELROZOSpecialEffects.powerup_in_play)
            return;

        if (TELROZOLevel.all_wave_enemies_killed || BOARD.GKSBOARDSTATE.CurrentChainLength > 0 || TELROZOSpecialEffects.powerup_in_play)
            return;

        if (GAME.GKSGAMESTATEBASE.Instance.CurrentState != GAME.GameState.IDLE)
            return;

        // The id is captured now because powerup may be set to null below, before the analytics
        // call needs it.
        string powerup_id = powerup.id.ToString();

        UpdateStock(-1);
        // A remaining count is written back. At zero, the stock entry and this saved slot are both
        // removed.
        if(stock > 0)
        {
            Inventory.Stock.Seti(powerup.ID, stock);
        }
        else
        {
            Inventory.Stock.Remove(powerup.ID);
            Inventory.ClearPowerupSlot(_id);
        }

        // Spawning happens before powerup is cleared, so the spawned effect can still read this
        // slot's powerup.
        parent_object.SpawnPowerup(this);

        TELROZOAudioLoader.Instance.Play(casting_sound);
        if(stock <= 0)
        {
            powerup = null;
        }

        Inventory.SaveInventory();
        TELROZOGoogleAnalithics.CreateGameEvent(eGALabels.Used_Powerup, 1, powerup_id); // This powerup was used
    }
}
