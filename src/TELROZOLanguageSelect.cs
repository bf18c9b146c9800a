/*
 * Clicking a language entry saves the child button's language to the inventory, applies it to
 * translations and refreshes the language screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

using DBTypes;


public class TELROZOLanguageSelect : MonoBehaviour, IPointerClickHandler
{
    LanguageButton this_language;

    void Start()
    {
        this_language = GetComponentInChildren<LanguageButton>();
    }

    public void OnPointerClick(PointerEventData data)
    {
        Inventory.Language = (int)this_language.language;
        DTranslation.SetLanguage(true, this_language.language);
        TELROZOLanguageScreen.instance.UpdateLanguage();
    }
}
