/*
 * Lets a tester try out GAF sorting layers and triggers from the keyboard. S steps the enemy
 * through the enemy_scale values, L swaps which of the two layers the enemy and the effects use,
 * and E activates the next effect child. T and R add or remove a trigger on the last frame of the
 * active effect clip. Start caches the renderers, inactive ones included, only once, so renderers
 * created later keep their layers. Start's SwopLayers call turns first_layer from false to true,
 * which puts the enemy on "GAF" and the effects on "GafOverlay".
 */
using GAF.Core;
using UnityEngine;

public class TestSortingLayersOnGaf : MonoBehaviour
{
    public GameObject enemy_character, effects;
    private Renderer[] enemy_renderers, effects_renderers;
    private string sortingLayer1 = "GAF", sortingLayer2 = "GafOverlay";
    public float[] enemy_scale;
    int current_scale;
    bool first_layer;

    /// <summary>
    /// This starts at -1 so the first ShowNextEffect has nothing to hide and selects child 0. With
    /// 3 children it then cycles 1, 2, 0.
    /// </summary>
    int current_effect = -1;
    GAFMovieClip active_clip;

    void OnGUI()
    {
        GUILayout.Label("press S to cycle scale and L to toggle layers\nE to swap effects\nT to add a trigger\nR to remove the trigger");
    }

    void Start()
    {
        enemy_renderers = enemy_character.GetComponentsInChildren<Renderer>(true);
        effects_renderers = effects.GetComponentsInChildren<Renderer>(true);

        SwopLayers();
        ShowNextEffect();
        
    }

    void ShowNextEffect()
    {
        if (current_effect >= 0) effects.transform.GetChild(current_effect).gameObject.SetActive(false);
        if (++current_effect >= effects.transform.childCount) current_effect = 0;
        effects.transform.GetChild(current_effect).gameObject.SetActive(true);

        // The first GAFMovieClip under the newly shown effect becomes the target for AddTrigger
        // and RemoveTrigger.
        active_clip = effects.transform.GetChild(current_effect).GetComponentInChildren<GAFMovieClip>();
        this.UpdateLayers();
    }

    /// <summary>
    /// Switcheroo the 2 sorting layers
    /// </summary>
    void SwopLayers()
    {
        first_layer = !first_layer;
        this.UpdateLayers();
    }

    void UpdateLayers()
    {
        // The enemy and effects renderers always take opposite layers of the pair.
        foreach (Renderer r in this.enemy_renderers) r.sortingLayerName = (first_layer ? this.sortingLayer1 : this.sortingLayer2);
        foreach (Renderer r in this.effects_renderers) r.sortingLayerName = (first_layer ? this.sortingLayer2 : this.sortingLayer1);

    }

    /// <summary>
    /// Scale around
    /// </summary>
    void ScaleMummy()
    {
        // current_scale starts at 0, so with three scales the presses give indexes 1, 2, 0. With
        // an empty array the index resets to 0 and the scale is left unchanged.
        if (++current_scale >= this.enemy_scale.Length) current_scale = 0;
        if (current_scale < this.enemy_scale.Length)
        {
            this.enemy_character.transform.localScale = Vector3.one * this.enemy_scale[current_scale];
        }
    }

    void GafTriggeredEvent(GAFInternal.Core.GAFBaseClip clip)
    {
        Debug.LogWarning("Triggered event running on frame "+clip.currentFrameNumber);
    }

    void AddTrigger()
    {
        // Registers GafTriggeredEvent on the clip's last frame index, the frame count minus one.
        active_clip.addTrigger(GafTriggeredEvent, active_clip.getFramesCount() - 1);
    }

    void RemoveTrigger()
    {
        // Uses the same handler and frame as AddTrigger.
        active_clip.removeTrigger(GafTriggeredEvent, active_clip.getFramesCount() - 1);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S)) ScaleMummy();
        if (Input.GetKeyDown(KeyCode.L)) this.SwopLayers();
        if (Input.GetKeyDown(KeyCode.E)) this.ShowNextEffect();
        if (Input.GetKeyDown(KeyCode.T)) this.AddTrigger();
        if (Input.GetKeyDown(KeyCode.R)) this.RemoveTrigger();
    }
}
