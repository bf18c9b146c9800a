/*
 * Draws an IMGUI window that lists the sorting layer of each registered GAF clip. SetClip records
 * the first Renderer under the clip, inactive ones included, and Dictionary.Add throws if the same
 * clip is registered twice. draw lists only renderers whose name contains "_clip", one row every
 * 25 pixels starting at y 30. GUI.DragWindow lets the window, with id 1, be dragged.
 */
using GAF.Core;
using UnityEngine;
using System.Collections.Generic;
using System;

public class ShowSortingLayers : MonoBehaviour
{
    public GAFMovieClip characterClip;

    public GAFMovieClip weaponClip;
    public GAFMovieClip shieldClip;
    public GAFMovieClip helmetClip;
    public GAFMovieClip bodyClip;
    public GAFMovieClip shoulderLClip;
    public GAFMovieClip shoulderRClip;
    public GAFMovieClip headClip;
    public GAFMovieClip effectClip;

    public bool show_sortingLayers = true;
    private Rect windowRect = new Rect(80,30,300,180);
    private Dictionary<GAFMovieClip, Renderer> renderers;


    public void SetClip(GAFMovieClip clip)
    {
        if (null == this.renderers)
            this.renderers = new Dictionary<GAFMovieClip, Renderer>();

        // This takes element 0 of the renderers found, including those on inactive children.
        Renderer r = clip.gameObject.GetComponentsInChildren<Renderer>(true)[0];
        if (null != r) this.renderers.Add(clip, r);
    }

    void OnGUI()
    {
        if (!this.show_sortingLayers) return;

        this.windowRect = GUI.Window(1, this.windowRect, this.draw, string.Empty);
    }

    void draw(int window_id)
    {
        float y = 30f;
        if (renderers != null)
        {
            foreach (KeyValuePair<GAFMovieClip, Renderer> entry in renderers)
            {
                if (entry.Value.name.IndexOf("_clip") >= 0)
                    ShowLayer(entry.Key, entry.Value, ref y);
            }
        }

        GUI.DragWindow();
    }

    void ShowLayer(GAFMovieClip clip, Renderer r, ref float y)
    {
        GUI.Label(new Rect(20f, y, 300f, 20f), clip.name + "\t" + r.sortingLayerName);
        y += 25f;
    }

}
