using UnityEngine;

// The language an entry of the language screen stands for.
public class LanguageButton : MonoBehaviour
{
	public DTranslation.eLanguage language;
}
