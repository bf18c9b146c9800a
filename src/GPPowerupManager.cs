/*
 * Opens the powerup shop for a chosen slot and publishes the scene's slots in the static scrolls
 * array, which each GPBottomScroll scans after the store closes.
 */
using UnityEngine;
using TMPro;
/// <summary>
/// Handles the bottom of the GameScreen (GUH) power up slots and original power up panel.
/// </summary>
public class GPPowerupManager : MonoBehaviour
{
    public GPBottomScroll[] bottom_scrolls;
    public static GPBottomScroll[] scrolls = new GPBottomScroll[4];

    public void OpenShop(int slot_number)
    {
        // The shop opens only in the idle state, with at least two defined powerups, before the
        // wave is cleared and with no powerup in play.
        if (GAME.GKSGAMESTATEBASE.Instance.CurrentState != GAME.GameState.IDLE || Inventory.Powerups.defined.Count < 2
            || TELROZOLevel.all_wave_enemies_killed || TELROZOSpecialEffects.powerup_in_play )
            return;

        // The recorded slot refreshes first when the store closes.
        HPowerup.opened_by_slot = slot_number;        
        HPowerup.shop_open = true;
        GAME.GKSGAMESTATEBASE.Instance.shop.gameObject.SetActive(true);
        GAME.GKSGAMESTATEBASE.Instance.shop.Init();

        TELROZOGoogleAnalithics.LogScreen("Powerups_" + TELROZOLevel.CurrentLevelInfo.ID.ToString("000"));
    }

    public void Start()
    {
        // This copies scrolls.Length (four) entries, so bottom_scrolls needs at least four.
        for (int i = 0; i < scrolls.Length; ++i)
        {
            scrolls[i] = bottom_scrolls[i];
        }
    }
}
