/*
 * Plays star awards one at a time through a static queue shared by every instance. Receive adds a
 * star and starts it if no star is busy. OnStarSettled shrinks that star's sun beam, removes the
 * queue's head, and starts the next star. When the queue is empty, it sets the victory screen's
 * stars_completed flag, which Start cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TELROZOStarAward : MonoBehaviour
{
    public static List<TELROZOStarAward> queue;
    public static bool busy = false;

    public Animator animator;
    public GameObject star_full;
    public GameObject sun_beam;
    public TELROZOLevelVictory victory_screen;
    public float sunburst_fade_speed = 0.5f;
    public string star_sound = "STARSTOMPER";

    private AudioSource audiosource;

	void Start ()
    {
        victory_screen.stars_completed = false;

        if (null == queue)
        {
            queue = new List<TELROZOStarAward>();
        }

        audiosource = GetComponent<AudioSource>();
        audiosource.clip = TELROZOAudioLoader.Instance.GetSelectedTrack(star_sound);
        audiosource.volume = DB.AUDIO[star_sound].volume * Inventory.SFXVolume;
        // The beam starts at scale 1.2. At a sunburst_fade_speed of 0.5 per second,
        // ScaleDownSunBeam takes about 2.4 s to reach zero.
        sun_beam.transform.localScale = Vector3.one * 1.2f;
    }

    void OnStamped()
    {
    }

    /// <summary>
    /// Receive an award from some class.
    /// </summary>
    public void Receive()
    {
        queue.Add(this);
        if(!busy)
        {
            SpawnStar();
        }
    }

    public void SpawnStar()
    {
        busy = true;
        animator.enabled = true;
        star_full.SetActive(true);
        sun_beam.SetActive(true);
        audiosource.Play();
    }

    public void OnStarSettled()
    {
        StartCoroutine(ScaleDownSunBeam());
        busy = false;
        // The head is taken to be the star that just settled, because only the head is started.
        queue.RemoveAt(0);
        if(queue.Count > 0)
        {
            queue[0].SpawnStar();
        }
        else
        {
            victory_screen.stars_completed = true;
        }
    }

    IEnumerator ScaleDownSunBeam()
    {
        Vector3 current = sun_beam.transform.localScale;

        do
        {
            float amt = (sunburst_fade_speed * Time.deltaTime);
            current.x -= amt;
            current.y -= amt;
            // Overshooting below zero snaps x and y to 0 while keeping z at 1, which ends the
            // loop.
            if (current.x < 0)
                current = new Vector3(0, 0, 1.0f);

            sun_beam.transform.localScale = current;
            yield return 1;
        } while (current.x > 0);
    }
}
