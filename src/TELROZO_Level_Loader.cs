/*
 * Defines the level data model, the loading screen and a tap-to-play audio trigger.
 * `TELROZOLevelData` reads its level row through `data` from its base class. It turns the
 * per-enemy rate strings into lookup tables, counts enemy waves and maps wave-start dialogue. It
 * also builds objective prefabs, picks a scoring method and paces collectible drops from cycling
 * rate tables. `TELROZOLevelLoader` shows a rotating loading text, decides whether the level's
 * dialogue should replay, and loads the requested scene asynchronously. Afterwards it resets the
 * request back to the world map, so the next load goes there unless a caller sets `level_to_load`
 * again.
 */
using GAF.Core;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DBTypes;
using System.Collections.Generic;
using TMPro;
using GAME;

/// <summary>
/// A grid cell given by column and row. `Equals`, `==` and `!=` compare both fields rather than
/// references, so two separate instances for the same cell count as equal.
/// </summary>
public class MPosition : IDisposable
{
	public int col;
	public int row;

	public MPosition(int col, int row)
	{
		this.col = col;
		this.row = row;
	}

	public override bool Equals(object obj)
	{
		MPosition other = obj as MPosition;
		return null != (object)other && col == other.col && row == other.row;
	}

	public override int GetHashCode()
	{
		int hash = 13;
		hash = hash * 7 + col.GetHashCode();
		hash += hash * 7 + row.GetHashCode();
		return hash;
	}

	public virtual void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	public virtual void Dispose(bool disposing)
	{
		if (disposing)
		{
			ReleaseResources();
		}
		ReleaseResources();
	}

	~MPosition()
	{
		Dispose(false);
	}

	private void ReleaseResources()
	{
	}

	public static bool operator ==(MPosition v1, MPosition v2)
	{
		if (ReferenceEquals(v1, null) || ReferenceEquals(v2, null))
			return ReferenceEquals(v1, v2);
		return v1.col == v2.col && v1.row == v2.row;
	}

	public static bool operator !=(MPosition v1, MPosition v2)
	{
		if (ReferenceEquals(v1, null) || ReferenceEquals(v2, null))
			return !ReferenceEquals(v1, v2);
		return v1.col != v2.col || !(v1.row == v2.row);
	}
}

/// <summary>
/// Level row wrapper whose constructor pre-parses enemy rates and wave dialogue, so everything it
/// derives is ready before the game scene asks for it.
/// </summary>
public class TELROZOLevelData : TELROZOTriggers
{
    public TELROZOLevelData(int id)
        : base(id)
    {
        ear = ArrayToDictionary(data.EnemyAttackRate);
        ead = ArrayToDictionary(data.EnemyAttackDamage);
        esr = ArrayToDictionary(data.EnemySpecialRate);
		TELROZOLevel.TotalKills = 0;
        // Must run before `NPCText` is allocated, because the array is sized by `EnemyWaveCount`.
        CountEnemyWaves();

        NPCText = new int[EnemyWaveCount];
        for (int i = 0; i < NPCText.Length; i++)
        {
            int j = 0;

            NPCText[i] = -1;
            // Every trigger is scanned and later matches overwrite earlier ones, so when two
            // WAVESTART/DIALOGUE triggers hit the same wave, the last one in the sheet wins.
            for (j = 0; j < data.Trigger.Length; j++)
            {
                int js = TriggerV(j);
                if (data.Trigger[j] == "WAVESTART" && data.Action[j] == "DIALOGUE" && js == i)
                {
                    // dialogue
                    NPCText[i] = int.Parse(data.ActionValue[j]);
                } // dialogue
            }
        }

        TELROZODialogueBubble.StartAtTurn = DialogueIntro;
    }
    public eScoringMethod ScoringMethod { get; private set; }
    /// <summary>
    /// Keyed by the group index from `ArrayToDictionary`, which is the enemy or level slot used by
    /// the lookups below.
    /// </summary>
    Dictionary<int, int[]> ear;
    Dictionary<int, int[]> ead;
    Dictionary<int, int[]> esr;
    int continues_used = 0;

    /// <summary>
    /// Returns the cost for the current count and only then advances the count when `increment` is
    /// set. The count stops at the last entry, so every continue past the end of `ContinuePlayCost`
    /// costs the last value. Example: costs [10,20,30] give 10, 20, 30, 30 on successive
    /// incrementing calls.
    /// </summary>
    public int ContinueCost(bool increment = false)
    {
        int cost_index = continues_used;
        if (increment)
        {
            continues_used++;
            if (continues_used >= data.ContinuePlayCost.Length)
            {
                continues_used = data.ContinuePlayCost.Length - 1;
            }
        }

        return data.ContinuePlayCost[cost_index];
    }

    /// <summary>
    /// Rebuilds the objective list from the sheet columns and then derives `ScoringMethod` from it.
    /// Clearing the list does not destroy earlier objective objects; `Dispose` is what destroys
    /// them.
    /// </summary>
    public void GenerateObjectives()
    {
        if (null == objectives)
        {
            objectives = new List<TELROZOLevelObjectives>();
        }
        objectives.Clear();

        // 20171128 special case for gameplay scene where we need to sort the objectives so that the 
        // counters are uniform and dependable.
        bool isGameScene = SceneManager.GetActiveScene().name == eTELROZOLevelNames._3_GameScene.ToString(); // 20171128
        GameObject goalPanelObject = null; // 20171128
        if (isGameScene)
        {
            goalPanelObject = GameObject.Find("Objectives");
        }
        // end 20171128
        for (int i = 0; i < data.Objectives.Length; ++i)
        {
            if (data.Objectives[i] != string.Empty)
            {
                // ER027 - prefix the objective with the parameter eg.. COLLECT_Emerald
                string[] i_Split = data.Objectives[i].Split('_');
                // Example: objective "COLLECT_X" with value 10 calls Init("COLLECT", "10", "X"). A
                // bare "COLLECT" passes an empty parameter.
                string[] v_Split = (i_Split.Length <= 1) ? new string[] { data.ObjectiveValue[i].ToString(), string.Empty } : new string[] { data.ObjectiveValue[i].ToString(), i_Split[1] };

                TELROZOLevelObjectives go = UnityEngine.Object.Instantiate<TELROZOLevelObjectives>(Resources.Load<TELROZOLevelObjectives>("GoalPrefab"));
                go.name = "Objective_" + data.Objectives[i];
                go.Init(i_Split[0], v_Split[0], v_Split[1]);
                // Only in the game scene are goals parented under the "Objectives" panel, so their
                // order in the panel follows the sheet order.
                if (isGameScene)
                {
                    go.transform.SetParent(goalPanelObject.transform);
                }
                objectives.Add(go);
            }
        }
        SetScoringMethod();
    }

    /// <summary>
    /// Defaults to enemy kills and switches to Collectable at the first COLLECT objective whose
    /// parameter names a tile of type COLLECTABLE in `DB.TILES`.
    /// </summary>
    void SetScoringMethod()
    {
        ScoringMethod = eScoringMethod.EnemyKilled;

        for (int i = 0; i < objectives.Count; ++i)
        {
            // NOTE: the tiles to become collectible will be semi static
            //
            if (objectives[i].objective == LevelObjectiveTypes.COLLECT && DB.TILES[objectives[i].s_param].TileType == DBTypes.TILES.eTileType.COLLECTABLE)
            {
                ScoringMethod = eScoringMethod.Collectable;
                return;
            }
        }
    }

    // called from the Game Scene
    public void ResetObjectiveAchievements()
    {
        foreach (TELROZOLevelObjectives obj in objectives)
        {
            obj.ResetAchievement();
        }
    }

    /// <summary>
    /// `EnemyWaves` holds two enemy slots per wave, so its length must be even. A wave counts only
    /// if at least one slot is neither empty nor "NONE". Example: ["A","NONE","","NONE","B","C"]
    /// gives 2 waves.
    /// </summary>
    private void CountEnemyWaves()
    {
        int wave_count = 0;

        for (int i = 0; i < data.EnemyWaves.Length; i += 2) // -- looks at pairs so only half the list is needed
        {
            string enemy1 = data.EnemyWaves[i];
            string enemy2 = data.EnemyWaves[i + 1];

            if ((enemy1 == string.Empty || enemy1 == "NONE") && (enemy2 == string.Empty || enemy2 == "NONE"))
                continue;

            wave_count++;
        }

        enemy_wave_count = wave_count;
    }

    int enemy_wave_count = 0;
    public int EnemyWaveCount
    {
        get { return enemy_wave_count; }
    }

    /// <summary>
    /// Builds a fresh column-major grid on every read. Each cell takes two consecutive strings, so
    /// cell (col 1, row 0) reads entries 2*rows and 2*rows+1.
    /// </summary>
    public Dictionary<int, List<string[]>> Tiles
    {
        get
        {
            int load_with_index = 0;
            Dictionary<int, List<string[]>> ret = new Dictionary<int, List<string[]>>();
            for (int i = 0; i < TELROZOJewelsPanel.cols; ++i)
            {
                ret[i] = (new List<string[]>());
                for (int j = 0; j < TELROZOJewelsPanel.rows; ++j)
                {
                    string[] blocks = new string[2];
                    blocks[0] = data.Tiles[load_with_index++];
                    blocks[1] = data.Tiles[load_with_index++];
                    ret[i].Add(blocks);
                }
            }
            return ret;
        }
    }

    // NOTE: small performance optimizations and removal of redundant records
    public int EnemyAttackRates(int level_index, ref int offset)
    {
        if (offset >= ear[level_index].Length)
        {
            offset = 0;
        }
        return ear[level_index][offset];
    }

    /// <summary>
    /// Returns the first entry when no entry equals `attack_rate`.
    /// </summary>
    public int EnemyAttackDamage(int level_index, int attack_rate)
    {
        for (int ii = 0; ii < ead[level_index].Length; ii++)
        {
            if (ead[level_index][ii] == attack_rate)
            {
                return ead[level_index][ii];
            }
        }
        return ead[level_index][0];
    }

    /// <summary>
    /// True only when the enemy has a rate list, `rate_index` is inside it, and the entry equals
    /// `test_value` and is not zero, so a zero rate never allows a special.
    /// </summary>
    public bool CanPerformSpecial(int enemy_index, int rate_index, int test_value)
    {
        if (esr.ContainsKey(enemy_index) && esr[enemy_index].Length > rate_index && esr[enemy_index][rate_index] == test_value && esr[enemy_index][rate_index] != 0)
        {
            return true;
        }
        return false;
    }

    public int SpecialRateCount(int level_index)
    {
        if (esr.ContainsKey(level_index))
        {
			return esr[level_index].Length;
        }
		return 0;
    }

	public DBTypes.LEVEL_DATA.eSheetLayout SheetLayouts
	{
		get { return data.SheetLayout; }
	}

	/// <summary>
	/// Splits on '|' into groups and on ',' inside each group, dropping empty pieces. Each group is
	/// stored under its position. Example: "3,4|" gives {0:[3,4], 1:[5]}.
	/// </summary>
	private Dictionary<int, int[]> ArrayToDictionary(string data)
	{
		Dictionary<int, int[]> ret = new Dictionary<int, int[]>();
		string[] data_splt = data.Split(new char[] { '|' });
		for (int i = 0; i < data_splt.Length; ++i)
		{
			string[] sub_split = data_splt[i].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			// An empty group still gets one value, the default 5, so lookups on any parsed index
			// never see an empty array.
			int[] array_values = new int[sub_split.Length == 0 ? 1 : sub_split.Length];
			if (sub_split.Length == 0)
			{
				array_values[0] = 5;
			}
			else
			{
				for (int j = 0; j < sub_split.Length; ++j)
				{
					array_values[j] = 5;
					int.TryParse(sub_split[j], out array_values[j]);
				}
			}
			ret[i] = array_values;
		}

		return ret;
	}

	public int Defense(int level_index)
	{
		return data.EnemyDefense[level_index];
	}

	public int Health(int level_index)
	{
		return data.EnemyHealth[level_index];
	}

	public string Special(int level_index)
	{
		return data.EnemySpecialType[level_index];
	}

	public string GoalText(int index)
	{
		// Indexes past the text column fall back to a format string, which callers can fill with
		// the objective number.
		return index >= data.ObjectiveText.Length ? "Objective {0}" : data.ObjectiveText[index];
	}

	public int GoldBonus
	{
		// first time, only display the gold amount that the level mech will award 20171009
		get { return data.coins[Inventory.LevelXP(ID) <= 0 ? 0 : 1]; } 
	}

	public int LevelObjectivesCount
	{
		get { return null != objectives ? objectives.Count : 0; }
	}

	/// <summary>
	/// Destroys each objective's GameObject before dropping the list, then runs the base class's
	/// disposal.
	/// </summary>
	public override void Dispose()
	{
		if (null != objectives)
		{
			while (objectives.Count > 0)
			{
                if (null != objectives[0])
                {
                    UnityEngine.Object.Destroy(objectives[0].gameObject); //20171128
                }
				objectives.RemoveAt(0);
			}
		}
		base.Dispose();
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	public override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
		if (disposing)
		{
			ReleaseResources();
		}
		ReleaseResources();
	}

	~TELROZOLevelData()
	{
		Dispose(false);
	}

	private void ReleaseResources()
	{
		objectives = null;
		ear = esr = ead = null;
	}

	// stored as a list to serve as an indexer, coordinated with the goalpanel
	public List<TELROZOLevelObjectives> objectives;

    // part of the unlock level process
    public int DialogueIntro
    {
        get { return data.DialogueIntro; }
    }

    // call at the generate objective stage
    public int CollectionXP
    {
        // `CollectableXP` must hold at least [xp, moves]. With fewer entries, both properties log
        // an error and return 0.
        get
        {
            if (data.CollectableXP.Length < 2)
            {
                Debug.LogError("Collection level values not defined in sheets");
                return 0;
            }
            return data.CollectableXP[0];
        }
    }

    public int CollectionMoves
    {
        get
        {
            if (data.CollectableXP.Length < 2)
            {
                Debug.LogError("Collection level values not defined in sheets");
                return 0;
            }
            return data.CollectableXP[1];
        }
    }

    public int TavernDialogue
    {
        get { return data.TavernDialogue; }
    }

    public int TavernNameIndex
    {
        get { return data.TavernName; }
    }

    public int CollectibleCount
    {
        get { return data.CollectableObjects.Length; }
    }

    public string Background
    {
        get { return data.Background; }
    }

    public string BackgroundMusic
    {
        get { return data.BackgroundMusic; }
    }

    public string Tileset
    {
        get { return data.Tileset; }
    }

    public string[] EnemyWaves
    {
        get { return data.EnemyWaves; }
    }

    public string[] Collectibles
    {
        get { return data.CollectableObjects; }
    }

    public int[] StarRequirements
    {
        get { return data.StarRequirements; }
    }

    public int[] ObjectiveValues
    {
        get { return data.ObjectiveValue; }
    }

    //	NPC Dialogue Ids
    public int[] NPCText;


    // Logic to manage the collectible drop frequency, controlled but overly complicated...
    public int CollectiblesToDrop { get; private set; }

    /// <summary>
    /// Call once per tick. A drop happens when the counter reaches the current `ColDropRate` entry,
    /// and then the rate and count indices each advance and wrap on their own. Example: rates [3,5]
    /// and counts [1,2] give a drop of 1 on the 3rd call, a drop of 2 five calls later, and then
    /// the cycle repeats.
    /// </summary>
    public bool ScanForCollectibleDrop()
    {
        CollectiblesToDrop = 0;
        if (data.ColDropCount.Length < 1 || data.ColDropRate.Length < 1 || data.CollectableObjects.Length < 1)
        {
            return false;
        }

        if ((++collectible_counter) >= data.ColDropRate[collectible_drop_rate])
        {
            collectible_counter = 0;
            CollectiblesToDrop = data.ColDropCount[collectible_drop_counter];

            if (collectible_drop_rate < (data.ColDropRate.Length - 1))
            {
                collectible_drop_rate++;
            }
            else
            {
                collectible_drop_rate = 0;
            }

            if (collectible_drop_counter < (data.ColDropCount.Length - 1))
            {
                collectible_drop_counter++;
            }
            else
            {
                collectible_drop_counter = 0;
            }

            return true;
        }

        return false;
    }
    /// <summary>
    /// Pacing state for `ScanForCollectibleDrop`; it persists for the life of this level data
    /// object.
    /// </summary>
    int collectible_counter = 0;
    int collectible_drop_rate = 0;
    int collectible_drop_counter = 0;
}

/// <summary>
/// Loading-screen behaviour. The static fields carry the requested scene and the text rotation
/// across scene loads.
/// </summary>
public class TELROZOLevelLoader : MonoBehaviour
{
    int loadingTextsCount;

    public static bool show_text = true;

    public static int loadingTextCounter = 1;
    public static eTELROZOLevelNames level_to_load = eTELROZOLevelNames._1_WorldMap;

    public GameObject loadingText;

    AsyncOperation async;

    IEnumerator Start()
    {
        // Counts the copy entries whose id contains "loading_", so the rotation below covers all
        // of them.
        for (int i = 0; i < DB.COPY.Length; ++i)
        {
            if (DB.COPY[i].did.IndexOf("loading_") != -1)
            {
                loadingTextsCount++;
            }
        }

        GKSIAPAndroid.init();

        Resources.UnloadUnusedAssets();

        HPowerup.opened_by_slot = null;
        Inventory.SaveInventory();

        loadingText.GetComponent<TextMeshProUGUI>().text = DB.COPY["loading_" + loadingTextCounter].copy;
        loadingText.SetActive(show_text);
        // Moves to the next loading text and wraps after the last one. Example: with 3 texts, the
        // shown index runs 1, 2, 3, 1.
        loadingTextCounter++;
        if (loadingTextCounter > loadingTextsCount)
        {
            loadingTextCounter = 1;
        }

        // Must run before `level_to_load` is reset, because it reads the requested level.
        DetermineReplayStatus();

        eTELROZOLevelNames loadlevel = level_to_load;
        level_to_load = eTELROZOLevelNames._1_WorldMap;

        WMap.auto_open_map = -1;
        TELROZOModalBackground.popups_active = 0;

        Resources.UnloadUnusedAssets();

        async = SceneManager.LoadSceneAsync(loadlevel.ToString());
        yield return async;
        show_text = true;
    }

    /// <summary>
    /// Going to the world map leaves the flag as it is. Otherwise the dialogue shows for a
    /// different level or once `ReplayDialogueTimeout` seconds have passed, and only then are the
    /// time and level recorded. Example: with a 300 s timeout, a replay at 120 s skips the dialogue
    /// and a replay at 400 s shows it.
    /// </summary>
    private void DetermineReplayStatus()
    {
        if (level_to_load == eTELROZOLevelNames._1_WorldMap)
        {
            return;
        }

        TimeSpan ttl = DateTime.Now - TELROZOLevel.LastTimePlayed;
        if (TELROZOLevel.CurrentLevelInfo.ID != TELROZOLevel.last_level_played ||
            ttl.TotalSeconds >= DB.GAMEDATA[0].ReplayDialogueTimeout)
        {
            TELROZOLevel.show_dialogue = true;
            TELROZOLevel.LastTimePlayed = System.DateTime.Now;
            TELROZOLevel.last_level_played = TELROZOLevel.CurrentLevelInfo.ID;
        }
        else
        {
            TELROZOLevel.show_dialogue = false;
        }
    }
}



/// <summary>
/// Plays `clip_id` through the audio loader on each tap while `can_play` is set.
/// </summary>
public class TELROZOSheetAudio : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
{
	public string clip_id;
	public bool can_play = true;
	public void OnPointerClick(UnityEngine.EventSystems.PointerEventData data)
	{
		if (can_play)
		{
			TELROZOAudioLoader.Instance.Play(clip_id);
		}
	}
}
