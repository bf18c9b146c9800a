using UnityEngine;

// The dimming layer behind popups; popups_active counts the popups that hold it (and block the board).
public class TELROZOModalBackground : MonoBehaviour
{
	public static TELROZOModalBackground Instance;
	public static int popups_active;

	public static bool ModalAvailble
	{
		get { return null != Instance; }
	}

	void Awake()
	{
		Instance = this;
		gameObject.SetActive(popups_active > 0);
	}

	public static void EnableModal()
	{
		popups_active++;
		if (ModalAvailble)
		{
			Instance.gameObject.SetActive(true);
		}
	}

	public static void DisableModal()
	{
		if (popups_active > 0)
		{
			popups_active--;
		}
		if (ModalAvailble && popups_active == 0)
		{
			Instance.gameObject.SetActive(false);
		}
	}
}
