/*
 * Keeps one persistent pool that holds a single Shamus and a single Knight character, plus a
 * lazily created tavern. The first instance survives scene loads, and later instances destroy
 * themselves. Callers borrow a character with Requisition, which reparents the shared instance and
 * can grow it in. ReturnCharacter parks it offscreen under the pool, either at once or after a
 * shrink. The pool deactivates itself two seconds after startup.
 */
using UnityEngine;
using System.Collections;
using GAFInternal.Core;

public class TELROZOCharacterPool : MonoBehaviour
{
	public static TELROZOCharacterPool Instance;

	TELROZOCharacterBase shamus;
	TELROZOCharacterBase knight;

	TELROZOTavern tavern;

	public float shamus_appear_speed = 5f;

	void Start()
	{
		// The first pool becomes Instance and starts both loaders, and any later pool is destroyed
		// before it can load anything.
		if(null == Instance)
		{
			DontDestroyOnLoad(gameObject);
			Instance = this;

			StartCoroutine(LoadShamus());
			StartCoroutine(LoadKnight());
		}
		else
		{
			Destroy(gameObject);
			return;
		}

		//make sure no other pools will be in the game at any point
		TELROZOCharacterPool[] others = FindObjectsOfType<TELROZOCharacterPool>();
		if(others != null && others.Length > 0)
		{
			for(int i = 0;i < others.Length; i++)
			{
				if(others[i] != Instance)
				{
					Destroy(others[i]);
				}
			}
		}

		// Both loaders finish after a 0.07-second wait, well before this deactivation, which would
		// otherwise stop their coroutines.
		Invoke("Disable", 2f);
	}

	void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The tavern prefab is instantiated on the first call only. Later calls reuse it and notify it
	/// through OnRequisitioned.
	/// </summary>
	public static TELROZOTavern RequisitionTavern()
	{
		if(null == Instance.tavern)
		{
			Instance.tavern = GameObject.Instantiate(Resources.Load<TELROZOTavern>("Prefabs/TavernPrefab"));
		}
		else
		{
			Instance.tavern.OnRequisitioned();
		}

		return Instance.tavern;
	}

	/// <summary>
	/// The shared pooled object itself is handed out, so two requisitions of the same character
	/// move the same object. When starting_scale is below 1, for example 0.5, it is grown back to
	/// 1.
	/// </summary>
	public static TELROZOCharacterBase Requisition(ePooledCharacters which, Transform parent, float starting_scale = 1.0f)
	{
		TELROZOCharacterBase ret = null;

		switch(which)
		{
			case ePooledCharacters.Shamus: ret = Instance.shamus; break;
			case ePooledCharacters.Knight: ret = Instance.knight; ret.RestoreTint(false); break;
		}

		ret.transform.localScale = new Vector3(starting_scale, starting_scale, 1.0f);
		ret.transform.parent = parent;

		if(starting_scale < 1.0f)
			ret.StartCoroutine(ret.Scale(1.0f, 2.0f, true));

		return ret;
	}

	/// <summary>
	/// Parking means the character becomes a child of the pool at local x -1500. With scale_down,
	/// the shrink coroutine runs on the character and then calls back here without scale_down.
	/// </summary>
	public void ReturnCharacter(Transform which, bool scale_down = false)
	{
		if(scale_down)
		{
			which.GetComponent<TELROZOCharacterBase>().StartCoroutine(ReturnAfterScale(which));
		}
		else
		{
			which.SetParent(Instance.transform);
			which.localPosition = new Vector3(-1500f, 0f, 0f);

			// A hero that is returned gets its own tint reapplied immediately.
			if(null != which.GetComponent<TELROZOCharacterHero>())
			{
				TELROZOCharacterHero.Instance.char_base.TintToColor(TELROZOCharacterHero.Instance.char_base.tint_color, 0f);
			}
		}
	}

	public static IEnumerator ReturnAfterScale(Transform which)
	{
		TELROZOCharacterBase character = which.GetComponent<TELROZOCharacterBase>();
		yield return character.StartCoroutine(character.Scale(0.0f, Instance.shamus_appear_speed, false));
		Instance.ReturnCharacter(which, false);
	}

	IEnumerator LoadKnight()
	{
		// The Knight is built from the first hero prefab. Its hero component is removed so it
		// serves only as a display figure.
		knight = GameObject.Instantiate(Resources.Load<TELROZOCharacterBase>("Heroes/" + DB.HEROES[0].Prefab));

		GameObject.Destroy(knight.GetComponent<TELROZOCharacterHero>());
		ReturnCharacter(knight.transform);
		yield return new WaitForSeconds(0.07f);
		knight.FindBodyParts();
		knight.call_GC = true;
		knight.gameObject.SetSortingLayer("PreGameGafCharacters");
		// With no weapon equipped, the clip id is 0 and the weapon is hidden.
		uint weapon = (uint) (HEquipment.equipped_weapon != null ? HEquipment.equipped_weapon.WeaponClipId : 0);
		knight.InitCharacter(weapon, 0, 0, 0, 0, 0, 0);
		knight.PlayAnimation("Idle", GAFWrapMode.Loop);
		knight.weaponClip.gotoAndStop(weapon);
		knight.HideWeapon(weapon == 0);

		knight.RestoreTint();
	}

	IEnumerator LoadShamus()
	{
		shamus = GameObject.Instantiate(Resources.Load<TELROZOCharacterBase>(DB.ACTORS.SHAMUS.avatar));
		ReturnCharacter(shamus.transform);
		yield return new WaitForSeconds(0.07f);
		shamus.FindBodyParts();
		shamus.call_GC = true;
		shamus.gameObject.SetSortingLayer("PreGameGafCharacters");
	}
}
