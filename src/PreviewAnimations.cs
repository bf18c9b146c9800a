using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using GAF.Assets;
using UnityEngine.SceneManagement;

/// <summary>
/// Creates a list of buttons which when clicked play the specified animation on an enemy in the scene.
/// </summary>
public class PreviewAnimations : MonoBehaviour
{
    public Font font;
    TELROZOCharacterBase[] enemies;

    /// <summary>
    /// Creates the buttons and setup the enemies there
    /// </summary>
    void Start()
    {
        //create the buttons
        for (eAnimationState state = eAnimationState.Init; (int)state < 19; ++state)
        {
            var temp = state;//note: copy the iterator so that lambda works

            //create the game object
            GameObject button = new GameObject("button_" + temp);
            button.transform.SetParent(transform);

            //add image and colour it white
            Image img = button.AddComponent<Image>();
            img.color = Color.white;

            //add button and click event
            Button btn = button.AddComponent<Button>();
            btn.onClick.AddListener(() => this.PlayAnimation(temp));

            //now add a text child to show the name on the button
            GameObject text_obj = new GameObject("Text");
            text_obj.transform.SetParent(button.transform, false);
            Text txt = text_obj.AddComponent<Text>();
            txt.rectTransform.anchorMin = Vector2.zero;
            txt.rectTransform.anchorMax = Vector2.one;
            txt.rectTransform.anchoredPosition = new Vector2(0f, 0f);
            txt.rectTransform.sizeDelta = new Vector2(0, 0);
            txt.alignment = TextAnchor.MiddleCenter;
            txt.color = Color.black;
            txt.fontSize = 20;
            txt.text = temp.ToString();
            txt.font = this.font;
        }


        //setup enemies
        enemies = FindObjectsOfType<TELROZOCharacterBase>();
        foreach (TELROZOCharacterBase enemy in enemies)
        {
            enemy.ConfigureBodyParts();
        }

        //start idle
        PlayAnimation(eAnimationState.Idle);
    }

    /// <summary>
    /// Checks if the enemy has the specified animation and plays it or idle instead.
    /// </summary>
    /// <param name="state"></param>
    void PlayAnimation(eAnimationState state)
    {
        bool found;
        for (int i = 0; i < enemies.Length; ++i)
        {
            found = false;

            try
            {
                List<GAFInternal.Data.GAFSequenceData> seqData = enemies[i].characterClip.asset.getSequences(0);
                foreach (GAFInternal.Data.GAFSequenceData seq in seqData)
                {
                    if (seq.name == state.ToString())
                    {
                        enemies[i].PlayAnimation(state.ToString(), GAFInternal.Core.GAFWrapMode.Loop);
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    //show idle
                    enemies[i].PlayAnimation(eAnimationState.Idle.ToString(), GAFInternal.Core.GAFWrapMode.Loop);
                }
            }
            catch
            {
                Debug.LogWarning("Broken enemy: " + enemies[i].name + ". If rebuilt, delete in scene, drag in the new one and replace TELROZOCharacterEnemy with TELROZOCharacterBase");
            }
        }
    }	
}
