/*
 * Holds one translated string per language and picks it through a shared static language setting,
 * along with that language's font, text materials and layout numbers. SetLanguage reads the saved
 * language from Inventory, loads the matching font into _normalFont and fills textMaterials from a
 * per-language Resources folder; the normalFont getter runs it lazily on first read. The copy,
 * Name and Text getters return the field named after the current language, and Vars, ListVars, the
 * indexer and ToArray format or split that string. Bubble widths per character live in a table
 * built once on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#region DTranslation Class
public class DTranslation
{
	/// <summary>
	/// getStyle builds the asset path from these member names, so renaming a member changes which
	/// material file it loads.
	/// </summary>
	public enum TextStyle
	{
		Default,
		TextWhiteGreenOutlineNormal,
		TextGoldHeader,
		TextMainHeader,
		TextRedOutline,
		TextBrownOutline,
		TextBrown,
		TextWhiteOutline,
		TextLoading,
		TextWhite,
		TextBrownLight,
		TextCurrency,
		TextCurrencyWhite,
		TextCurrencyWhiteGreen,
		TextNumberBrown,
		TextBrownOutlineUnselected,
		TextEquipStats,
		TextRedOutlineNumber,
		TextBlack,
		TextYellow,
		TextTavern,
	}

	/// <summary>
	/// SetLanguage fills this by indexer assignment, so each call replaces the earlier entries;
	/// Default never gets an entry.
	/// </summary>
	public static Dictionary<TextStyle, Material> textMaterials = new Dictionary<TextStyle, Material>();

	public enum dialogType
	{
		hero,
		enemy,
		barkeep,
		shamus,
	}

	/// <summary>
	/// SetLanguage and the language screen cast the integer Inventory.Language to this enum, so
	/// reordering members changes which language a saved value selects.
	/// </summary>
	public enum eLanguage
	{
		en,
		es,
		zh_CN,
		zh_TW,
		ja,
		ko,
		fr,
		de, 
		it, 
		pt_PT, 
		ru, 
		ar
	}

	/// <summary>
	/// Shared by every instance: copy, Name, Text and the spacing and width lookups all read this
	/// one value.
	/// </summary>
	public static eLanguage language = eLanguage.en;
	public int id;
	public string did;
	public string en;
	public string es;
	public string zh_CN;
	public string zh_TW;

	public string ja;
	public string ko;

	public string fr;
	public string de;
	public string it;
	public string pt_PT;
	public string ru;
	public string ar;

	/// <summary>
	/// Set only by SetLanguage; stays null until the first normalFont read or an explicit
	/// SetLanguage call.
	/// </summary>
	private static TMPro.TMP_FontAsset _normalFont;
	public static TMPro.TMP_FontAsset normalFont
	{
		get
		{
			// The first read runs SetLanguage, which also fills textMaterials as a side effect.
			if (_normalFont == null) SetLanguage();
			return _normalFont;
		}
	}

	/// <summary>
	/// Each eLanguage maps to its SystemLanguage; en, and any value without a case, maps to
	/// English.
	/// </summary>
	public static SystemLanguage LanguageName(eLanguage language) 
	{
		switch (language)
		{
			case eLanguage.ar:
				return SystemLanguage.Arabic;
			case eLanguage.de:
				return SystemLanguage.German;
			case eLanguage.es:
				return SystemLanguage.Spanish;
			case eLanguage.fr:
				return SystemLanguage.French;
			case eLanguage.it:
				return SystemLanguage.Italian;
			case eLanguage.ja:
				return SystemLanguage.Japanese;
			case eLanguage.ko:
				return SystemLanguage.Korean;
			case eLanguage.pt_PT:
				return SystemLanguage.Portuguese;
			case eLanguage.ru:
				return SystemLanguage.Russian;
			case eLanguage.zh_CN:
				return SystemLanguage.ChineseSimplified;
			case eLanguage.zh_TW:
				return SystemLanguage.ChineseTraditional;
		}
		return SystemLanguage.English;
	}

	/// <summary>
	/// Three switches together cover the same languages as LanguageName; plain Chinese maps to
	/// zh_CN, and anything unmatched, Arabic included, falls to en.
	/// </summary>
	public static eLanguage FromSystemLanguage(SystemLanguage language) 
	{
		switch(language)
		{
			case SystemLanguage.Italian:
				return eLanguage.it;
			case SystemLanguage.Japanese:
				return eLanguage.ja;
			case SystemLanguage.Korean:
				return eLanguage.ko;
			case SystemLanguage.Portuguese:
				return eLanguage.pt_PT;
			case SystemLanguage.Russian:
				return eLanguage.ru;
		}
		switch (language)
		{
			case SystemLanguage.German:
				return eLanguage.de;
			case SystemLanguage.French:
				return eLanguage.fr;
			case SystemLanguage.ChineseSimplified:
				return eLanguage.zh_CN;
			case SystemLanguage.ChineseTraditional:
				return eLanguage.zh_TW;
		}

		switch (language)
		{
			case SystemLanguage.Spanish:
				return eLanguage.es;
			case SystemLanguage.Chinese:
				return eLanguage.zh_CN;
			default:
			return eLanguage.en;
		}

	}

	/// <summary>
	/// Reads Inventory.Language as an eLanguage and passes it through LanguageName so the switch
	/// below works on SystemLanguage values. Japanese, Korean, Russian and both Chinese variants
	/// load their own font. For example a saved eLanguage.ru loads Fonts/Russian SDF and materials
	/// from Fonts/Styles_Russian.
	/// </summary>
	public static void SetLanguage(bool overrideLanguage = false, eLanguage languageTo = eLanguage.en) 
	{
		bool loadedCustomFont = false;
		SystemLanguage lang = SystemLanguage.English;
		language = (eLanguage)Inventory.Language;
		lang = LanguageName(language);
		switch (lang) {
			case SystemLanguage.Italian:
				language = eLanguage.it;
				break;
			case SystemLanguage.Japanese:
				language = eLanguage.ja;
				_normalFont = Resources.Load("Fonts/Japanese", typeof(TMPro.TMP_FontAsset)) as TMPro.TMP_FontAsset;
				loadedCustomFont = true;
				break;
			case SystemLanguage.Korean:
				language = eLanguage.ko;
				_normalFont = Resources.Load("Fonts/Korean", typeof(TMPro.TMP_FontAsset)) as TMPro.TMP_FontAsset;
				loadedCustomFont = true;
				break;
			case SystemLanguage.Portuguese:
				language = eLanguage.pt_PT;
				break;
			case SystemLanguage.Russian:
				language = eLanguage.ru;
				_normalFont = Resources.Load("Fonts/Russian SDF", typeof(TMPro.TMP_FontAsset)) as TMPro.TMP_FontAsset;
				loadedCustomFont = true;
				break;
			case SystemLanguage.ChineseSimplified:
				language = eLanguage.zh_CN;
				_normalFont = Resources.Load("Fonts/Chinese Simplified SDF", typeof(TMPro.TMP_FontAsset)) as TMPro.TMP_FontAsset;
				loadedCustomFont = true;
				break;
			case SystemLanguage.ChineseTraditional:
				language = eLanguage.zh_TW;
				_normalFont = Resources.Load("Fonts/Chinese Traditional SDF", typeof(TMPro.TMP_FontAsset)) as TMPro.TMP_FontAsset;
				loadedCustomFont = true;
				break;
			case SystemLanguage.French:
				language = eLanguage.fr;
				break;
			case SystemLanguage.German:
				language = eLanguage.de;
				break;
			case SystemLanguage.Spanish:
				language = eLanguage.es;
				break;
			case SystemLanguage.Chinese:
				language = eLanguage.zh_CN;
				_normalFont = Resources.Load("Fonts/Chinese Simplified SDF", typeof(TMPro.TMP_FontAsset)) as TMPro.TMP_FontAsset;
				loadedCustomFont = true;
				break;

			// Arabic ends up here because LanguageName turns it into SystemLanguage.Arabic, which
			// has no case, so language is set to en.
			default:
				language = eLanguage.en;
				lang = SystemLanguage.English;
				break;
		}

		// Runs only when no case above loaded a script-specific font; every other language uses
		// the English SDF font.
		if (!loadedCustomFont) _normalFont = Resources.Load("Fonts/English SDF", typeof(TMPro.TMP_FontAsset)) as TMPro.TMP_FontAsset;

		// Only the five non-Latin languages get their own style folder; the rest share
		// Styles_English.
		string fontPath = "Fonts/Styles_";

		switch (language) {
			case eLanguage.zh_TW:
				fontPath += "ChineseTraditional";
				break;
			case eLanguage.zh_CN:
				fontPath += "ChineseSimplified";
				break;
			case eLanguage.ja:
				fontPath += "Japanese";
				break;
			case eLanguage.ko:
				fontPath += "Korean";
				break;
			case eLanguage.ru:
				fontPath += "Russian";
				break;
			default:
				fontPath += "English";
				break;
		}

		textMaterials[TextStyle.TextWhiteGreenOutlineNormal] = Resources.Load(fontPath + "/TextWhiteGreenOutlineNormal", typeof(Material)) as Material;
		textMaterials[TextStyle.TextGoldHeader] = Resources.Load(fontPath + "/TextGoldHeader", typeof(Material)) as Material;
		textMaterials[TextStyle.TextRedOutline] = Resources.Load(fontPath + "/TextRedOutline", typeof(Material)) as Material;
		textMaterials[TextStyle.TextMainHeader] = Resources.Load(fontPath + "/TextMainHeader", typeof(Material)) as Material;
		textMaterials[TextStyle.TextBrownOutline] = Resources.Load(fontPath + "/TextBrownOutline", typeof(Material)) as Material;
		textMaterials[TextStyle.TextBrown] = Resources.Load(fontPath + "/TextBrown", typeof(Material)) as Material;
		textMaterials[TextStyle.TextWhiteOutline] = Resources.Load(fontPath + "/TextWhiteOutline", typeof(Material)) as Material;
		textMaterials[TextStyle.TextLoading] = Resources.Load(fontPath + "/TextLoading", typeof(Material)) as Material;
		textMaterials[TextStyle.TextWhite] = Resources.Load(fontPath + "/TextWhite", typeof(Material)) as Material;
		textMaterials[TextStyle.TextBrownLight] = Resources.Load(fontPath + "/TextBrownLight", typeof(Material)) as Material;
		// Currency and number styles always come from Styles_English whatever the language, and
		// two load a differently named file: TextCurrencyWhite uses TextWhite and
		// TextRedOutlineNumber uses TextRedOutline.
		textMaterials[TextStyle.TextCurrency] = Resources.Load("Fonts/Styles_English/TextCurrency", typeof(Material)) as Material;
		textMaterials[TextStyle.TextCurrencyWhite] =Resources.Load("Fonts/Styles_English/TextWhite", typeof(Material)) as Material;
		textMaterials[TextStyle.TextCurrencyWhiteGreen] =Resources.Load("Fonts/Styles_English/TextCurrencyWhiteGreen",typeof(Material)) as Material;
		textMaterials[TextStyle.TextNumberBrown] = Resources.Load("Fonts/Styles_English/TextNumberBrown", typeof(Material)) as Material;
		textMaterials[TextStyle.TextBrownOutlineUnselected] = Resources.Load(fontPath + "/TextBrownOutlineUnselected", typeof(Material)) as Material;
		textMaterials[TextStyle.TextEquipStats] = Resources.Load("Fonts/Styles_English/TextEquipStats", typeof(Material)) as Material;
		textMaterials[TextStyle.TextRedOutlineNumber] = Resources.Load("Fonts/Styles_English/TextRedOutline", typeof(Material)) as Material;
		textMaterials[TextStyle.TextYellow] = Resources.Load(fontPath + "/TextYellow", typeof(Material)) as Material;
		textMaterials[TextStyle.TextBlack] = Resources.Load(fontPath + "/TextBlack", typeof(Material)) as Material;
		textMaterials[TextStyle.TextTavern] = Resources.Load(fontPath + "/TextTavern", typeof(Material)) as Material;


	}

	/// <summary>
	/// Loads a style material for any language without touching textMaterials or the current
	/// language; getStyle(ja, TextGoldHeader) loads Fonts/Styles_Japanese/TextGoldHeader. The file
	/// name is the enum name itself, so unlike SetLanguage there is no redirect of currency or
	/// number styles to Styles_English or to another file name, and a missing asset makes
	/// Resources.Load return null.
	/// </summary>
	public static Material getStyle(eLanguage a_language, TextStyle style) 
	{	
		string fontPath = "English";			
		switch (a_language)
		{
			case eLanguage.es:
				fontPath = "English";
				break;
			case eLanguage.zh_CN:
				fontPath = "ChineseSimplified";
				break;
			case eLanguage.zh_TW:
				fontPath = "ChineseTraditional";
				break;
			case eLanguage.ja:
				fontPath = "Japanese";
				break;
			case eLanguage.ko:
				fontPath = "Korean";
				break;
			case eLanguage.fr:
				fontPath = "English";
				break;
			case eLanguage.de:
				fontPath = "English";
				break;
			case eLanguage.it:
				fontPath = "English";
				break;
			case eLanguage.pt_PT:
				fontPath = "English";
				break;
			case eLanguage.ru:
				fontPath = "Russian";
				break;
			default:
				fontPath = "English";
				break;
		}
		Debug.Log("Loading Material Fonts/Styles_" + fontPath+"/"+style.ToString());

		return Resources.Load("Fonts/Styles_" + fontPath+"/"+style.ToString(), typeof(Material)) as Material;

	}

	/// <summary>
	/// Returns the field for the current static language; Arabic has no branch, so it and any
	/// unlisted value fall back to en. Name and Text choose the same way.
	/// </summary>
	public string copy
	{
		get {
			if (language == eLanguage.en) {
				return en;
			} else if (language == eLanguage.es) {
				return es;
			} else if (language == eLanguage.zh_CN) {
				return zh_CN;
			} else if (language == eLanguage.zh_TW) {
				return zh_TW;
			} else if (language == eLanguage.ja) {
				return ja;
			} else if (language == eLanguage.ko) {
				return ko;
			} else if (language == eLanguage.fr) {
				return fr;
			} else if (language == eLanguage.de) {
				return de;
			} else if (language == eLanguage.it) {
				return it;
			} else if (language == eLanguage.pt_PT) {
				return pt_PT;
			} else if (language == eLanguage.ru) {
				return ru;
			}
			return en;
		}
	}

	public string Name
	{
		get {
			if (language == eLanguage.en) {
				return en;
			} else if (language == eLanguage.es) {
				return es;
			} else if (language == eLanguage.zh_CN) {
				return zh_CN;
			} else if (language == eLanguage.zh_TW) {
				return zh_TW;
			} else if (language == eLanguage.ja) {
				return ja;
			} else if (language == eLanguage.ko) {
				return ko;
			} else if (language == eLanguage.fr) {
				return fr;
			} else if (language == eLanguage.de) {
				return de;
			} else if (language == eLanguage.it) {
				return it;
			} else if (language == eLanguage.pt_PT) {
				return pt_PT;
			} else if (language == eLanguage.ru) {
				return ru;
			}
			return en;
		}
	}

	public string Text
	{
		get {
			if (language == eLanguage.en) {
				return en;
			} else if (language == eLanguage.es) {
				return es;
			} else if (language == eLanguage.zh_CN) {
				return zh_CN;
			} else if (language == eLanguage.zh_TW) {
				return zh_TW;
			} else if (language == eLanguage.ja) {
				return ja;
			} else if (language == eLanguage.ko) {
				return ko;
			} else if (language == eLanguage.fr) {
				return fr;
			} else if (language == eLanguage.de) {
				return de;
			} else if (language == eLanguage.it) {
				return it;
			} else if (language == eLanguage.pt_PT) {
				return pt_PT;
			} else if (language == eLanguage.ru) {
				return ru;
			}
			return en;
		}

		// Writes only the field of the current language, leaving the other translations untouched.
		set
		{
			if (language == eLanguage.en) {
				en = value;
			} else if (language == eLanguage.es) {
				es = value;
			} else if (language == eLanguage.zh_CN) {
				zh_CN = value;
			} else if (language == eLanguage.zh_TW) {
				zh_TW = value;
			} else if (language == eLanguage.ja) {
				ja = value;
			} else if (language == eLanguage.ko) {
				ko = value;
			} else if (language == eLanguage.fr) {
				fr = value;
			} else if (language == eLanguage.de) {
				de = value;
			} else if (language == eLanguage.it) {
				it = value;
			} else if (language == eLanguage.pt_PT) {
				pt_PT = value;
			} else if (language == eLanguage.ru) {
				ru = value;
			}
		}
	}

	/// <summary>
	/// Chinese uses the tightest value at -65, Japanese -55, Russian -30, and fr, ko and ar fall
	/// through to -39.
	/// </summary>
	public static float lineSpacing
	{
		get
		{
			switch(language)
			{
				case eLanguage.zh_TW:
					return -65;
				case eLanguage.zh_CN:
					return -65;
				case eLanguage.ja:
					return -55;
				case eLanguage.en:
				case eLanguage.es:
				case eLanguage.de:
				case eLanguage.it:
				case eLanguage.pt_PT:
					return -32;
				case eLanguage.ru:
					return -30;
			}
			return -39;
		}
	}

	/// <summary>
	/// en, es, de, it and pt_PT get -2, Russian -1, and fr, ja, ko, both Chinese variants and ar
	/// get 0.
	/// </summary>
	public static float characterSpacing
	{
		get
		{
			switch(language)
			{
				case eLanguage.en:
				case eLanguage.es:
				case eLanguage.de:
				case eLanguage.it:
				case eLanguage.pt_PT:
					return -2;
				case eLanguage.ru:
					return -1f;
			}
			return 0;
		}
	}

	/// <summary>
	/// Per language, a map from character to default bubble width; built once by SetupDefaultWidths
	/// and never rebuilt.
	/// </summary>
	private static Dictionary<eLanguage, Dictionary<eCharacter, int>> _default_widths;

	private static void SetupDefaultWidths()
	{
		// The guard matters because AddDefaultWidths uses Dictionary.Add, which throws on a
		// repeated key.
		if (_default_widths != null) return;

		_default_widths = new Dictionary<eLanguage, Dictionary<eCharacter, int>>();

		// German
		AddDefaultWidths(eLanguage.de, new int[] { 460, 520, 430, 375 });
		// Spanish
		AddDefaultWidths(eLanguage.es, new int[] { 460, 450, 430, 375 });
		// French
		AddDefaultWidths(eLanguage.fr, new int[] { 460, 520, 430, 375 });
		// Italian
		AddDefaultWidths(eLanguage.it, new int[] { 460, 450, 430, 375 });
		// Japanese
		AddDefaultWidths(eLanguage.ja, new int[] { 460, 450, 430, 375 });
		// Korean
		AddDefaultWidths(eLanguage.ko, new int[] { 460, 450, 430, 375 });
		// Portugese
		AddDefaultWidths(eLanguage.pt_PT, new int[] { 460, 450, 430, 375 });
		// Russian
		AddDefaultWidths(eLanguage.ru, new int[] { 460, 520, 430, 375 });
		// Chinese Simplified
		AddDefaultWidths(eLanguage.zh_CN, new int[] { 220, 250, 230, 375 });
		// Chinese Traditional
		AddDefaultWidths(eLanguage.zh_TW, new int[] { 220, 250, 230, 375 });

		// default
		AddDefaultWidths(eLanguage.en, new int[] { 460, 450, 430, 375 });
	}

	/// <summary>
	/// values is read by position: [0] Hero, [1] Wizard, [2] Skeleton, [3] White, so German's {
	/// 460, 520, 430, 375 } gives Wizard 520 and White 375; the array needs at least four entries.
	/// </summary>
	private static void AddDefaultWidths(eLanguage language, int[] values)
	{
		Dictionary<eCharacter, int> o = new Dictionary<eCharacter, int>();
		o.Add(eCharacter.White, values[3]);
		o.Add(eCharacter.Skeleton, values[2]);
		o.Add(eCharacter.Wizard, values[1]);
		o.Add(eCharacter.Hero, values[0]);
		_default_widths.Add (language, o);
	}

	/// <summary>
	/// Looks up the current language, then the character; a language or character with no entry
	/// makes the dictionary indexer throw KeyNotFoundException.
	/// </summary>
	public static int DefaultBubbleWidth(eCharacter who)
	{
		if (_default_widths == null) SetupDefaultWidths();

		return _default_widths[language][who];
	}

	/// <summary>
	/// The translated copy is the format string: with copy "Level {0}", Vars(3) gives "Level 3".
	/// With no arguments copy comes back unformatted, braces untouched; string.Format throws
	/// FormatException when copy names an index past the arguments given.
	/// </summary>
	public string Vars(params object[] args )
	{
		if (args == null || args.Length == 0) return copy;
		
		return string.Format (copy, args);
	}

	/// <summary>
	/// Same as Vars but takes a list, turned into an array for string.Format; null or empty returns
	/// copy unformatted.
	/// </summary>
	public string ListVars(List<string> args)
	{
		if (args == null || args.Count == 0) return copy;
		
		return string.Format (copy, args.ToArray());
	}

	/// <summary>
	/// Treats copy as a comma-separated list: for "Sword, Shield", [1] gives "Shield" and [5] gives
	/// the whole string. An index past the end returns copy instead of throwing, but a negative
	/// index throws IndexOutOfRangeException.
	/// </summary>
	public string this [int idx] 
	{
		get 
		{
			string[] parts = copy.Split (',');
			if (idx < parts.Length) {
				return parts [idx].Trim();
			} else {
				return copy;
			}
		}
	}

	/// <summary>
	/// Splits copy on commas and trims each part; text without commas yields a one-element array.
	/// </summary>
	public string[] ToArray()
	{
		string[] parts = copy.Split (',');

		return parts.Select (p => p.Trim ()).ToList ().ToArray ();
	}

}
#endregion
