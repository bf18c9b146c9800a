/*
 * Runs a tutorial step that makes the player equip the first powerup. Start finds the first
 * SSPowerupSelect under ItemArea, puts this object's root under the HPowerup object, and waits for
 * the mystery gift to close. ContinueTutorial then unsubscribes and spawns the dialogue. A click
 * equips the powerup and makes the dialogue speak, and DestroyThis waits for the character to
 * scale back before destroying the dialogue and this object's parent. The click needs
 * ContinueTutorial to have run first, because shamus is set only there.
 */
using GAF.Core;
using MBS;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class ForcePowerupEq : MonoBehaviour, IPointerClickHandler
{
    public static void SpawnInstance()
    {
        Instantiate(Resources.Load("Prefabs/ForcePowerupEq"));
    }

    SSPowerupSelect first_powerup;

    TELROZOShamusDialogue shamus;

    void Start()
    {
        GameObject itemarea = GameObject.Find("ItemArea");
        HPowerup mp = FindObjectOfType<HPowerup>();

        first_powerup = itemarea.transform.GetChild(0).GetComponent<SSPowerupSelect>();

        transform.root.SetParent(mp.transform);
        TELROZOEvents.Instance.onMysteryGiftClosed += this.ContinueTutorial;
    }

    private void ContinueTutorial()
    {
        TELROZOEvents.Instance.onMysteryGiftClosed -= this.ContinueTutorial;
        shamus = TELROZOShamusDialogue.SpawnInstance(DB.SHAMUSDATA[0].EqMagicTraining, 0f, true);
    }

    public void OnPointerClick(PointerEventData data)
    {
        first_powerup.Equip();
        shamus.Speak(-3);

        StartCoroutine(this.DestroyThis());
    }

    IEnumerator DestroyThis()
    {
        shamus.Speak(-3);
        yield return StartCoroutine(TELROZOCharacterPool.ReturnAfterScale(shamus.shamus.transform));

        Destroy(shamus.gameObject);

        Destroy(transform.parent.gameObject);
    }
}
