/*
 * Provides a debug panel for the locally stored inventory. Its buttons edit the static Inventory
 * values, and it can also replace the whole inventory with one fetched from the debug server. Most
 * actions save the inventory and then show a status text that ClearStatusMessage wipes 5 seconds
 * later through Invoke. A fetch runs as a coroutine: contacting_server keeps both fetch buttons
 * disabled through ValidateDID, and FetchedResults decodes, saves and reloads the returned
 * inventory. UpdateStats does nothing until can_save_from has passed, and that time is pushed one
 * second ahead whenever the code itself moves the sliders.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using MBS;
using System;
using UnityEngine.SceneManagement;

public class DebugDBAccess : MonoBehaviour
{
    public InputField did_input, username_input;
    public Text status_message;

    public Text stat_level_text, stat_att_text, stat_def_text, stat_hp_text, stages_text;

    public Button fetch_button, backup_fetch_button;

    public Slider stages_slider, level_slider, att_slider, def_slider, hp_slider;
    public Toggle weapons_toggle, powerups_toggle;


    /// <summary>
    /// Time.time before which UpdateStats returns early. Start, CompleteReset and GodMode set it to
    /// now plus one second.
    /// </summary>
    private float can_save_from;

    string id_string
    {
        get
        {
            return did_input.text;
        }
    }

    /// <summary>
    /// Both fetch buttons are enabled only if the id field parses as an int and no request is
    /// running. For example, "12" enables them, while "12a" or an empty field disables them, and so
    /// does any ongoing ContactServer call.
    /// </summary>
    public void ValidateDID()
    {
        int result = 0;
        var interactable = int.TryParse(id_string, out result) && !contacting_server;

        backup_fetch_button.interactable = interactable;
        fetch_button.interactable = interactable;
    }

    WWW w;

    bool contacting_server;

    IEnumerator ContactServer()
    {
        // data is the MD5 of "action=Fetch", and token is the MD5 of security_string followed by
        // that same hash.
        string server_params = String.Format("action=Fetch");
        string data = Encoder.MD5(server_params);
        string token = Encoder.MD5(StoreDebugInfo.security_string) + data;

        // This is set before ValidateDID so the buttons are disabled for the whole request.
        contacting_server = true;
        this.ValidateDID();

        int id = 0;
        // The id is parsed again here; text that is not a number leaves id at 0.
        int.TryParse(this.id_string, out id);
        w = new WWW(DB.GAMEDATA[0].DebugURL + "?" + "action=Fetch" + "&id=" + id + "&data=" + data + "&token=" + token);

        yield return w;
        // If the reply parses to no nodes, for example an empty or non-CML body, a response node
        // with success=false and the WWW error as its message is added. FetchedResults can then
        // always read data[0].
        CML response = new CML(string.Empty);
        response.ParseFile(w.text);
        if (response.Count == 0)
            response.AddNode("response", "success=false; message=" + w.error);
        // Disposed only after its text and error have been read.
        w.Dispose();


        FetchedResults(response);

        // Cleared after FetchedResults so that ValidateDID can enable the buttons again.
        contacting_server = false;
        this.ValidateDID();
    }

    public void FetchFromOnline()
    {
        StartCoroutine(this.ContactServer());
    }

    /// <summary>
    /// If the inventory key exists, the saved inventory is copied under "StoredInventory" before
    /// the fetch. The fetch starts whether or not a backup was made.
    /// </summary>
    public void BackupCurrentAndFetch()
    {
        if (!PlayerPrefs.HasKey(Inventory.inventory_filename))
        {
            this.status_message.text = "No inventory found to backup";
            Invoke("ClearStatusMessage", 5f);
        }
        else
        {
            CML backup = new CML(string.Empty);
            backup.Load(Inventory.inventory_filename);
            backup.Save("StoredInventory", true);
        }

        this.FetchFromOnline();
    }

    public void SetWeapon(string which = "FISTS")
    {
        // Looks up the weapon by name in DB.WEAPONS; the default is FISTS.
        HEquipment.equipped_weapon = DB.WEAPONS[which];
    }

    /// <summary>
    /// Sets the map and main menu flags before loading the world map scene.
    /// </summary>
    public void ReturnToGame()
    {
        WMap.auto_open_map = -1;
        TELROZOLevel.load_main_menu = true;
        SceneManager.LoadScene(eTELROZOLevelNames._1_WorldMap.ToString());
    }

    /// <summary>
    /// Clears and saves an empty inventory. PrintSuccess with an empty string shows the full
    /// inventory text, and the sliders are then reset while UpdateStats is held off for one second.
    /// </summary>
    public void CompleteReset()
    {
        Inventory.inventory.Clear(false);
        Inventory.SaveInventory();
        PrintSuccess(string.Empty);
        can_save_from = Time.time + 1f;

        UpdateSliders();
        UpdateSlidersText();
        UpdateStagesSliderText();
        this.SetWeapon("FISTS");
    }

    /// <summary>
    /// When the toggle is on, each weapon is unlocked. When it is off, the weapon list is cleared
    /// and fists become both the selected and the equipped weapon.
    /// </summary>
    public void UlockAllWeapons()
    {
        if (weapons_toggle.isOn)
        {
            foreach (DBTypes.WEAPONS w in DB.WEAPONS)
            {
                w.Unlock();
            }
        }
        else
        {
            Inventory.Weapons.Clear();
            Inventory.SelectedWeapon = DB.WEAPONS.FISTS.ID;
            this.SetWeapon("FISTS");
        }
        Inventory.SaveInventory();
        PrintSuccess(Inventory.Weapons.ToString(true));
    }

    /// <summary>
    /// When the toggle is on, each powerup is unlocked; when it is off, the powerup list is
    /// cleared.
    /// </summary>
    public void UnlockAllPowerups()
    {
        if (powerups_toggle.isOn)
        {
            foreach (DBTypes.POWERUPS p in DB.POWERUPS)
            {
                p.Unlock();
            }
        }
        else
        {
            Inventory.Powerups.Clear();
        }

        Inventory.SaveInventory();
        PrintSuccess(Inventory.Powerups.ToString(true));
    }

    /// <summary>
    /// Sets StagesUnlocked to the slider value and zeroes stars, score and XP for each XPPL level
    /// at or above it. For example, with slider 5 and keys id, 3, 5 and 7, levels 5 and 7 are reset
    /// and level 3 is kept.
    /// </summary>
    public void UnlockStages()
    {
        Inventory.StagesUnlocked = (int)stages_slider.value;

        //loop xppl and clear those after this level
        cmlData xppl = Inventory.inventory.GetFirstNodeOfType("XPPL");
        if (xppl != null)
        {
            string[] keys = xppl.Keys;
            if (keys != null && keys.Length > 0)
            {
                foreach (string key in keys)
                {
                    if (key == "id") continue;

                    // Every key other than "id" must be an integer level number, because int.Parse
                    // throws otherwise.
                    int level = int.Parse(key);
                    if (level >= stages_slider.value)
                    {
                        Inventory.SetLevelStars(level, 0);
                        Inventory.SetLevelScore(level, 0);
                        Inventory.SetLevelXP(level, 0);
                    }
                }
            }
        }

        Inventory.SaveInventory();
        PrintSuccess(Inventory.inventory.GetFirstNodeOfType("Stats").ToString(true));
    }

    public void GetManyCoins()
    {
        Inventory.Coins = 500000;
        Inventory.SaveInventory();
        PrintSuccess(Inventory.inventory.Valuei("Coins", "value") + " Coins");
    }

    /// <summary>
    /// Copies the four slider values into the inventory. XP becomes HERO_LEVELS[level - 1].XP, so
    /// level 3 reads entry 2, and level 0 gives XP 0. With save false, only the in-memory values
    /// and the labels change.
    /// </summary>
    public void UpdateStats(bool save)
    {
        if (Time.time < can_save_from) return;

        Inventory.LevelAtt = (int)att_slider.value;
        Inventory.LevelDef = (int)def_slider.value;
        Inventory.LevelHP = (int)hp_slider.value;
        Inventory.Level = (int)level_slider.value;
        Inventory.XP = level_slider.value > 0f ? DB.HERO_LEVELS[(int)(level_slider.value - 1f)].XP : 0;

        this.UpdateSlidersText();

        if (save)
        {
            Inventory.SaveInventory();
            PrintSuccess();
        }
    }

    public void GodMode()
    {
        // Holds off UpdateStats while UpdateSliders moves the sliders to the new values.
        can_save_from = Time.time + 1f;

        foreach (DBTypes.WEAPONS w in DB.WEAPONS)
        {
            w.Unlock();
        }

        foreach (DBTypes.POWERUPS p in DB.POWERUPS)
        {
            p.Unlock();
        }

        Inventory.Coins = 500000;
        Inventory.Level = 15;
        Inventory.LevelAtt = 25;
        Inventory.LevelDef = 25;
        Inventory.LevelHP = 25;
        Inventory.StagesUnlocked = DB.LEVEL_DATA.Length - 1;
        // With Level 15, this reads HERO_LEVELS[14].
        Inventory.XP = DB.HERO_LEVELS[Inventory.Level - 1].XP;

        UpdateSliders();
        UpdateStagesSliderText();

        Inventory.SaveInventory();

        PrintSuccess();
    }

    void PrintSuccess(string message = "")
    {
        // Cancelling any pending ClearStatusMessage gives the new text its full 5 seconds. An
        // empty message shows the whole inventory instead.
        CancelInvoke();
        status_message.text = "Success: " + (message != string.Empty ? message : Inventory.inventory.ToString(true));
        Invoke("ClearStatusMessage", 5f);
    }

    /// <summary>
    /// Tries a Base64 decode. On failure it appends "=" to data, increments value and tries again,
    /// for at most 8 attempts. If the decode fails twice and then succeeds, data gains "==" and
    /// value ends at 2. If all 8 attempts fail, value is 8 and data is left undecoded with eight
    /// "=" added.
    /// </summary>
    void ParseResultsFromServer(ref string data, ref int value)
    {
        if (value >= 8)
        {
            return;
        }

        try
        {
            data = Encoder.Base64Decode(data);
        }
        catch
        {
            data = data + "=";
            ++value;
            this.ParseResultsFromServer(ref data, ref value);
        }
    }

    void FetchedResults(CML data)
    {
        string returned = string.Empty;

        if (data[0].Bool("success"))
        {
            CML fetched_inventory = new CML(string.Empty);
            returned = data[0].String("inv");

            int loops = 0;

            //check for padding issues that need to be checked for till we get a valid base64 string
            this.ParseResultsFromServer(ref returned, ref loops);

            // loops reaches 8 only when every decode attempt failed.
            if (loops >= 8)
            {
                this.status_message.text = "Fetching Stored Inventoy failed: " + data.ToString(true);
                Invoke("ClearStatusMessage", 5f);
                return;
            }

            // The decoded text is saved under the inventory file name. The live inventory is then
            // cleared and parsed again from the same string.
            fetched_inventory.ParseFile(returned);
            fetched_inventory.Save(Inventory.inventory_filename, true);
            Inventory.inventory.Clear(false);
            Inventory.inventory.ParseFile(returned);//just break the pointer

            // Equips the weapon named by SelectedWeapon in the fetched inventory.
            this.SetWeapon(Inventory.SelectedWeapon);
        }

        // On failure this shows the server message; on success it shows the decoded inventory
        // text.
        this.status_message.text = (!data[0].Bool("success") ? "Error:" + data[0].String("message") : "Operation successful:\n" + returned);
        this.status_message.text = "fetchresults -> " + this.status_message.text;
        Invoke("ClearStatusMessage", 5f);
    }

    void ClearStatusMessage()
    {
        this.status_message.text = string.Empty;
    }

    /// <summary>
    /// Fills the name field and loads the sliders, holding off UpdateStats for the first second.
    /// </summary>
    void Start()
    {
        this.username_input.text = USERNAME;
        can_save_from = Time.time + 1f;
        UpdateSliders();
    }

    /// <summary>
    /// Reads the "tester" pref, falling back to the OS user name.
    /// </summary>
    string USERNAME
    {
        get
        {
            return PlayerPrefs.GetString("tester", Environment.UserName);
        }
    }

    /// <summary>
    /// A blank field is replaced by the OS user name, and the value is stored trimmed under
    /// "tester".
    /// </summary>
    public void SaveUserName()
    {
        if (username_input.text.Trim() == string.Empty)
        {
            username_input.text = Environment.UserName;
        }

        PlayerPrefs.SetString("tester", username_input.text.Trim());
    }

    public void UpdateSliders()
    {

        stages_slider.value = Inventory.StagesUnlocked;

        // Each toggle is on only when its defined count equals the table length plus one.
        weapons_toggle.isOn = Inventory.Weapons.defined.Count == DB.WEAPONS.Length + 1;
        powerups_toggle.isOn = Inventory.Powerups.defined.Count == DB.POWERUPS.Length + 1;

        stages_slider.value = Inventory.StagesUnlocked;
        level_slider.value = Inventory.Level;
        hp_slider.value = Inventory.LevelHP;
        att_slider.value = Inventory.LevelAtt;
        def_slider.value = Inventory.LevelDef;

        UpdateSlidersText();
    }

    void UpdateSlidersText()
    {
        stat_level_text.text = level_slider.value.ToString();
        stat_att_text.text = att_slider.value.ToString();
        stat_def_text.text = def_slider.value.ToString();
        stat_hp_text.text = hp_slider.value.ToString();
    }

    public void UpdateStagesSliderText()
    {
        this.stages_text.text = stages_slider.value.ToString();
    }
}
