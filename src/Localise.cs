using UnityEngine;
using TMPro;

// A label that shows one of two COPY entries in the current language (e.g. log in / log out).
public class Localise : MonoBehaviour
{
	public TextMeshProUGUI text;
	public string copy_id = "options_button_login";
	public string alt_copy_id = "options_button_logout";

	public void SetText(bool alt)
	{
		text.text = DB.COPY[alt ? alt_copy_id : copy_id].copy;
	}
}
