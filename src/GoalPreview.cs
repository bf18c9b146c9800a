/*
 * Builds a level-start goal badge. SpawnInstance loads the prefab. SetIcon picks an icon sprite
 * and formatted text for one objective, then resizes the text and the badge's own RectTransform to
 * fit that text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GoalPreview : MonoBehaviour {
    public TextMeshProUGUI goal_text;
    public Image goal_icon;
    /// <summary>
    /// These labels are indexed by the objective's enum value, but only in the MINTILES, MAXKILLS
    /// and CLEAR cases. The other cases take their text from DB.COPY.
    /// </summary>
    public string[] goal_labels = new string[] {"Defeat {0}","Find {0}","Collect {0}","Defeat max {0}" };
    public Sprite moves, minkills, gems, fancygems, key, meat,
        veggies, drink, fire, ice, lightning, poison, maxkills, stone_clear, fire_clear, ice_clear, poison_clear;
    
    public static GoalPreview SpawnInstance()
    {
        return Instantiate(Resources.Load<GoalPreview>("Prefabs/LevelStartGoalPrefab"));
    }

    public void SetIcon(LevelObjectiveTypes objective, int value, string specify, int goal_index)
    {
        goal_text.characterSpacing = DTranslation.characterSpacing;

        int index = (int)objective;

        switch (objective)
        {
            case LevelObjectiveTypes.MINKILLS:
                goal_icon.sprite = minkills;
                goal_text.text = string.Format(DB.COPY.level_start_defeatmonsters.copy, value);
                break;
            case LevelObjectiveTypes.MINTILES:
                // The match is case-insensitive. An unmatched name leaves the sprite as it was.
                switch (specify.ToLower())
                {
                    case "fire":
                        goal_icon.sprite = fire;
                        break;
                    case "ice":
                        goal_icon.sprite = ice;
                        break;
                    case "lightning":
                        goal_icon.sprite = lightning;
                        break;
                    case "poison":
                        goal_icon.sprite = poison;
                        break;
                    case "gem":
                        goal_icon.sprite = gems;
                        break;
                    case "meat":
                        goal_icon.sprite = meat;
                        break;
                    case "veggies":
                        goal_icon.sprite = veggies;
                        break;
                    case "drink":
                        goal_icon.sprite = drink;
                        break;
                    case "key":
                        goal_icon.sprite = key;
                        break;
                }
                // The value fills {0} and the upper-cased specify fills {1}. A label with no {1}
                // simply ignores the name.
                goal_text.text = string.Format(goal_labels[index], value, specify.ToUpper());
                break;
            case LevelObjectiveTypes.MAXKILLS:
                goal_icon.sprite = maxkills;
                goal_text.text = string.Format(goal_labels[index], value);
                break;
            case LevelObjectiveTypes.COLLECT:
                // Gems and fancy gems share one text. If specify matches nothing, neither the
                // sprite nor the text is set.
                switch (specify.ToLower())
                {
                    case "fancygem":
                        goal_icon.sprite = fancygems;
                        goal_text.text = string.Format(DB.COPY.level_start_collectgems.copy, value);
                        break;
                    case "gem":
                        goal_icon.sprite = gems;
                        goal_text.text = string.Format(DB.COPY.level_start_collectgems.copy, value);
                        break;
                    case "meat":
                        goal_icon.sprite = meat;
                        goal_text.text = string.Format(DB.COPY.level_start_collectmeat.copy, value);
                        break;
                    case "veggies":
                        goal_icon.sprite = veggies;
                        goal_text.text = string.Format(DB.COPY.level_start_collectveggies.copy, value);
                        break;
                    case "drink":
                        goal_icon.sprite = drink;
                        goal_text.text = string.Format(DB.COPY.level_start_collectales.copy, value);
                        break;
                    case "key":
                        goal_icon.sprite = key;
                        goal_text.text = string.Format(DB.COPY.level_start_collectkeys.copy, value);
                        break;
                }
                break;
            case LevelObjectiveTypes.CLEAR:
                // Unlike the other switches, this match is case-sensitive against upper-case
                // names, and specify itself fills {0}.
                switch (specify)
                {
                    case "STONE":
                        goal_icon.sprite = stone_clear;
                        break;
                    case "FIRE":
                        goal_icon.sprite = fire_clear;
                        break;
                    case "ICE":
                        goal_icon.sprite = ice_clear;
                        break;
                    case "POISON":
                        goal_icon.sprite = poison_clear;
                        break;
                }
                goal_text.text = string.Format(goal_labels[index], specify);
                break;
        }
        // The mesh is rebuilt now so preferredWidth and preferredHeight reflect the new text
        // before sizing.
        goal_text.ForceMeshUpdate();

        goal_text.rectTransform.sizeDelta = new Vector2(goal_text.preferredWidth, goal_text.preferredHeight);
        // The text is shifted right by half its width plus 60. A 200-wide text lands at x = 160.
        goal_text.rectTransform.localPosition = new Vector2(goal_text.preferredWidth/2+60, 0);
        RectTransform back = GetComponent<RectTransform>();
        // The background is 60 wider than the text and a fixed 60 high, so a 200-wide text gives a
        // 260 x 60 badge.
        back.sizeDelta = new Vector2(goal_text.rectTransform.sizeDelta.x+60, 60);
    }
}
