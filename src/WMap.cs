using System;
using System.Collections;
using UnityEngine;

// The world map: its level nodes, the map hero's walk to a chosen node, and the screens it opens on
// TELROZOEvents.onSelectScene (level start, armoury, magic shop) or on arrival (tavern, level).
public class WMap : MonoBehaviour, IBackButton
{
	public static int auto_open_map = -1;
	public static bool auto_open_equipment;

	public AudioClip map_tune;
	public GKSSLevelStart level_start;
	public GameObject nav_armoury;
	public Transform map_hero;
	public float walk_time = 1f;
	public string level_sound = "UNLOCKEDLEVEL";
	public string locked_level_sound = "LOCKEDLEVEL";
	public string tavern_sound = "ENTERTAVERN";
	public string locked_tavern_sound = "LOCKEDTAVERN";
	public eBackButtonFocus Focus = eBackButtonFocus.Map;

	WMapArea[] areas;

	void Start()
	{
		areas = GetComponentsInChildren<WMapArea>(true);
		foreach (WMapArea area in areas)
		{
			area.ShowNode();
		}
		nav_armoury.SetActive(Inventory.ShowArmoury);

		if (null == HPowerup._instance)
		{
			HPowerup.SpawnInstance().transform.SetParent(transform, false);
		}
		level_start.parchment_animator.onFinshSlideOut += OnLevelStartClosed;
		TELROZOEvents.Instance.onSelectScene += ShowScene;
		RegisterBackButton();

		if (!TELROZOLevel.load_main_menu)
		{
			BackButtonScanner.current_focus = Focus;
			if (auto_open_equipment)
			{
				Invoke("OpenArmoury", 1f);
			}
		}
	}

	void OnDestroy()
	{
		UnregisterBackButton();
		if (null != TELROZOEvents.Instance)
		{
			TELROZOEvents.Instance.onSelectScene -= ShowScene;
		}
	}

	void ShowScene(eTELROZOLevelNames scene)
	{
		switch (scene)
		{
			case eTELROZOLevelNames._1_WorldMap: BackButtonScanner.current_focus = Focus; break;
			case eTELROZOLevelNames.Config_0_WeaponEquip: HEquipment.ShowArmory(); break;
			case eTELROZOLevelNames.Config_1_MagicSelect: HPowerup.ShowStock(); break;
		}
	}

	// A tap on a node: a battle level opens its level start, a tavern is walked to and entered.
	public void SelectLevel(WMapArea area)
	{
		TELROZOLevel.selected_map = area.level;
		bool tavern = TELROZOLevel.CurrentLevelInfo.TavernDialogue > 0;
		if (!area.Unlocked)
		{
			TELROZOAudioLoader.Instance.Play(tavern ? locked_tavern_sound : locked_level_sound);
			return;
		}
		TELROZOAudioLoader.Instance.Play(tavern ? tavern_sound : level_sound);
		if (tavern)
		{
			StartCoroutine(WalkTo(area, EnterTavern));
		}
		else
		{
			TELROZOEvents.OnSelectScene(eTELROZOLevelNames._4_LevelStart);
		}
	}

	// The level start slid out; when it was left to play (auto_open_map >= 0) the hero walks to the level.
	void OnLevelStartClosed()
	{
		if (auto_open_map < 0)
		{
			return;
		}
		foreach (WMapArea area in areas)
		{
			if (area.level == TELROZOLevel.selected_map)
			{
				StartCoroutine(WalkTo(area, level_start.onTargetDestinationReached));
			}
		}
	}

	IEnumerator WalkTo(WMapArea area, Action arrived)
	{
		Vector3 from = map_hero.position;
		for (float t = 0f; t < 1f; t += Time.deltaTime / walk_time)
		{
			map_hero.position = Vector3.Lerp(from, area.transform.position, t);
			yield return null;
		}
		map_hero.position = area.transform.position;
		arrived();
	}

	void EnterTavern()
	{
		TELROZOCharacterPool.RequisitionTavern();
	}

	public void OpenArmoury()
	{
		TELROZOEvents.OnSelectScene(eTELROZOLevelNames.Config_0_WeaponEquip);
	}

	public void ShowMapNode(int level)
	{
		foreach (WMapArea area in areas)
		{
			if (area.level == level)
			{
				area.ShowNode();
			}
		}
	}

	public void PlayMapTune()
	{
		TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.Ambient, map_tune, Inventory.BGVolume);
	}

	public void RegisterBackButton()
	{
		TELROZOEvents.Instance.onBackEvent += BackButtonResponse;
	}

	public void UnregisterBackButton()
	{
		if (null != TELROZOEvents.Instance)
		{
			TELROZOEvents.Instance.onBackEvent -= BackButtonResponse;
		}
	}

	// Back on the map returns to the title menu (after this back event has gone round).
	public void BackButtonResponse()
	{
		if (BackButtonScanner.current_focus == Focus)
		{
			Invoke("ShowMainMenu", 0f);
		}
	}

	public void ShowMainMenu()
	{
		TELROZOEvents.OnSelectScene(eTELROZOLevelNames._0_MenuScene);
	}
}
