using UnityEngine;
using UnityEngine.UI;

// Banners over the battle: the damage of a critical hit, and the overkill bonus for a short while.
public class TELROZODamageTextDisplay : MonoBehaviour
{
	public Text critical_text;
	public Text overkill_text;
	public float overkill_time = 1.5f;

	void Awake()
	{
		CloseCritical();
		CloseOverkill();
	}

	public void ShowCritical(int damage)
	{
		critical_text.text = damage.ToString();
		critical_text.gameObject.SetActive(true);
	}

	public void CloseCritical()
	{
		critical_text.gameObject.SetActive(false);
	}

	public void ShowOverkill(int overkill)
	{
		overkill_text.text = "+" + overkill;
		overkill_text.gameObject.SetActive(true);
		CancelInvoke("CloseOverkill");
		Invoke("CloseOverkill", overkill_time);
	}

	void CloseOverkill()
	{
		overkill_text.gameObject.SetActive(false);
	}
}
