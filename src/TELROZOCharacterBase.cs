/*
 * A base MonoBehaviour for characters drawn with GAF movie clips, handling their part frames, hit
 * flashes, damage text, scaling and screenshots. Start ensures a four-entry tint array and builds
 * the animation state machine. It then optionally spawns the active-powerups prefab, gathers child
 * renderers, takes the game state and finds the body-part clips by child name. InitCharacter
 * stores a frame number per part and applies them through ConfigureBodyParts, which also schedules
 * the random armour pick for enemies, then clears the tint. OnTakeDamage runs a flashing coroutine
 * over the renderer list from Start, restores the stored tint_color afterwards and spawns floating
 * damage text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using GAME;
using MBS;
using GAF.Core;
using GAFInternal.Core;
using UnityEngine.UI;

public class TELROZOCharacterBase : MonoBehaviour
{
    public class InvalidTriggerFrameException : Exception
    {
        public InvalidTriggerFrameException() : base() { }
        public InvalidTriggerFrameException(string s) : base(s) { }
        public InvalidTriggerFrameException(string s, System.Exception ex) : base(s, ex) { }
    }

    /// <summary>
    /// Static, so assigning one of these depths changes it for every character at once.
    /// </summary>
    public static float z_attack_depth = -450f;
    public static float z_depth = -350f;
    public static float z_effects = -100f;

    public bool IsCollectable { get { return m_isCollectable; } set { m_isCollectable = value; } }
    /// <summary>
    /// Health at or below zero counts as dead, so damage that drives health negative still reads as
    /// dead.
    /// </summary>
    public bool isDead { get {  return currentHealth <= 0; } }
    public Vector3 Position { get { return transform.position; } }
    /// <summary>
    /// Write-only; it replaces just the z of the position and keeps x and y.
    /// </summary>
    public float ZDepth
    {
        set {
            Vector3 v = transform.position;
            v.z = value;
            transform.position = v;
        }
    }

    public Transform AttackLayer
    {
        // GameObject.Find searches the scene on every access and returns null when no active
        // object has this name.
        get
        {
            GameObject o = GameObject.Find("GAFLayerAttack");
            return !o ? null : o.transform;
        }
    }

    public Transform IdleLayer
    {
        get
        {
            GameObject o = GameObject.Find("GAFLayer");
            return !o ? null : o.transform;
        }
    }

    public bool IsEnemy
    {
        // True for TELROZOCharacterEnemy and any class derived from it.
        get
        {
            TELROZOCharacterEnemy e = this as TELROZOCharacterEnemy;
            return null != e;
        }
    }

    /// <summary>
    /// Lazily caches the first DB entry whose Prefab or Name contains this object's name, so "Orc"
    /// would also match an entry named "OrcBoss". The "(Clone)" suffix is stripped from the
    /// object's name itself. The two excluded names, and names with no match (which log a warning),
    /// leave the cache null, so the search runs again on every access.
    /// </summary>
    public DBTypes.ENEMIES enemyType
    {
        get
        {
            if (null == _enemy_type)
            {
                name = name.Replace("(Clone)", string.Empty);
                if (name == "KnightAS3" || name == "Rusty")
                {
                    return null;
                }
                foreach (DBTypes.ENEMIES enemy in DB.ENEMIES)
                {
                    if (enemy.Prefab.IndexOf(name) >= 0 || enemy.Name.IndexOf(name) >= 0)
                    {
                        _enemy_type = enemy;
                        break;
                    }
                }
                if (null == _enemy_type)
                {
                    Debug.LogWarning(name);
                }
            }
            return _enemy_type;
        }
    }

    /// <summary>
    /// The NonSerialized fields are public but not saved by Unity, so they are filled at runtime
    /// rather than in the inspector.
    /// </summary>
    [NonSerialized]
    public GAFMovieClip      characterClip;
    [NonSerialized]
    public GAFMovieClip      weaponClip;
    [NonSerialized]
    public GAFMovieClip      shieldClip;
    [NonSerialized]
    public GAFMovieClip      helmetClip;
    [NonSerialized]
    public GAFMovieClip      bodyClip;
    [NonSerialized]
    public GAFMovieClip      shoulderLClip;
    [NonSerialized]
    public GAFMovieClip      shoulderRClip;
    [NonSerialized]
    public GAFMovieClip      mouthClip;
    [NonSerialized]
    public GAFMovieClip      headClip;
    [NonSerialized]
    public GAFMovieClip      effectClip;
    [NonSerialized]
    public TELROZOActivePowerups powerups_parent;
    [NonSerialized]
    public Vector3 powerups_parent_pos;
    [NonSerialized]
    public Vector3 startPosition;

    [NonSerialized]
    public GKSGAMESTATE              game_state;
    [NonSerialized]
    public mbsStateMachine<eAnimationState> state;
    [NonSerialized]
    public bool               call_GC;
    [NonSerialized]
    public bool               is_poisoned;
    [NonSerialized]
    public bool               load_powerups_prefab;
    /// <summary>
    /// The colour (four floats) that hit flashes return to; TintToColor reads indices 0 to 3.
    /// </summary>
    [NonSerialized]
    public float[]            tint_color;
    [NonSerialized]
    public int                currentHealth;
    /// <summary>
    /// Called by animation_stop with the name of the sequence that was playing.
    /// </summary>
    public  Action<string>           onClipEnded;
    [NonSerialized]
    public bool               m_isCollectable = false;
    [NonSerialized]
    public bool               performing_special_move = false;
    [NonSerialized]
    public bool               m_initialised = false;
    [NonSerialized]
    public bool               m_isAttacking = false;

    /// <summary>
    /// Frame numbers per part, stored by InitCharacter and applied by ConfigureBodyParts.
    /// </summary>
    protected uint shield, weapon, helmet, body, shoulder_l, shoulder_r, head;
    
    [NonSerialized]
    public AudioClip[] enemy_hit_audio;
    [NonSerialized]
    public AudioClip[] enemy_die_audio;

    protected int effect_strength = 0;
    /// <summary>
    /// Renderers under this object, inactive ones included, minus any with a UI Image; shared by
    /// the tint routines.
    /// </summary>
    protected List<Renderer> all_transforms;
    protected List<Renderer> weapons_only;
    protected List<Renderer> effects_only;
    protected TinyPNG tiny_png;

    private DBTypes.ENEMIES _enemy_type;
    /// <summary>
    /// Keeps the _HitTints loop running; cleared when tinting fails.
    /// </summary>
    private bool being_tinted;

    public virtual void Start()
    {
        // Guarantees the four entries TintToColor indexes, even if a subclass left the array null
        // or short.
        if (null == tint_color || tint_color.Length < 4) tint_color = new float[4];

        SetupStateMachine();

        tiny_png = GetComponent<TinyPNG>();

        if (load_powerups_prefab)
        {
            TELROZOActivePowerups source = Resources.Load<TELROZOActivePowerups>("Prefabs/ActivePowerupsPrefab");
            // The instance is not parented to this character, which is why OnDestroy destroys it
            // explicitly.
            powerups_parent = GameObject.Instantiate(source);
        }

        GetAllRenderers();

        game_state = GAME.GKSGAMESTATEBASE.Instance;

        FindBodyParts();

        // Overwrites any earlier scale, including a mirrored x set by FlipX before Start.
        transform.localScale = new Vector3(1.1f, 1.1f, 1);
    }

    /// <summary>
    /// Rebuilds the list on each call; the UnityEngine.Object bool conversion makes the check true
    /// when a renderer has no Image component.
    /// </summary>
    private void GetAllRenderers()
    {
        all_transforms = new List<Renderer>();
        Renderer[] r = transform.GetComponentsInChildren<Renderer>(true);
        if (null != r)
        {
            foreach (Renderer renderer in r)
            {
                if (false == renderer.GetComponent<Image>())
                {
                    all_transforms.Add(renderer);
                }
            }
        }
    }

    /// <summary>
    /// Touches only the first GAF clip found and only when its zLayerScale is exactly 1, so a clip
    /// already at 0.5 is left alone.
    /// </summary>
    private void SetZScale()
    {
        GAFMovieClip[] clips = transform.GetComponentsInChildren<GAFMovieClip>(true);
        if (null != clips)
        {
            if (clips.Length >= 1 && clips[0].settings.zLayerScale == 1.0f)
            {
                clips[0].settings.zLayerScale = 0.2f;
            }
        }
    }

    /// <summary>
    /// Registers every enum value from Init up to, but not including, Max with no handler, then
    /// enters Init. The null guard makes repeated calls do nothing.
    /// </summary>
    public void SetupStateMachine()
    {
        if (null != state) return;

        state = new mbsStateMachine<eAnimationState>();
        for (eAnimationState i = eAnimationState.Init; i < eAnimationState.Max; ++i)
        {
            state.AddState(i, null);
        }
        state.SetState(eAnimationState.Init);
    }

    public virtual void OnDestroy()
    {
        // Drops the separately instantiated powerups object along with this character, then clears
        // the references held here.
        if (null != powerups_parent)
        {
            GameObject.Destroy(powerups_parent.gameObject);
        }
        game_state  = null;
        onClipEnded = null;
        characterClip = null;
        weaponClip = null;
        shieldClip = null;
        helmetClip = null;
        bodyClip = null;
        shoulderLClip = null;
        shoulderRClip = null;
        mouthClip = null;
        headClip = null;
        effectClip = null;
    }

    public virtual void animation_stop(IGAFMovieClip t)
    {
        // Translates the current sequence index to its name before notifying; without a subscriber
        // nothing is looked up.
        if (null == onClipEnded) return;
        uint index = t.getCurrentSequenceIndex();
        string name = t.sequenceIndexToName(index);
        onClipEnded(name);
    }

    public virtual void UpdateMaterials(IGAFMovieClip t)
    {
        // DontRequireReceiver lets the message go out even when no component on this object
        // handles it.
        SendMessage("HandleTextureUpdate", SendMessageOptions.DontRequireReceiver);
    }

    public void PlayAnimation(string animation_name, GAFWrapMode wrapmode = GAFWrapMode.Loop)
    {
        // The wrap mode is set before the sequence so the new sequence starts with it; needs
        // characterClip from FindBodyParts.
        characterClip.setAnimationWrapMode(wrapmode);
        characterClip.setSequence(animation_name, true);
    }
    #region Layering
    protected void SetSortingLayer(List<Renderer> list, string layername, bool print_msg = true)
    {
        // A null list is ignored; every renderer in it moves to the given sorting layer.
        if (null == list) return;
        for (int i = 0; i < list.Count; i++)
        {
            list[i].sortingLayerName = layername;
        }
    }

    public void ShowInExternalScenes()
    {
        TELROZOExtensionFunctions.SetSortingLayer(gameObject, "PreGameGafCharacters", false);
    }
    #endregion

    /// <summary>
    /// Each present part jumps to its stored frame and stops; parts that were not found are
    /// skipped. Only the character, body, weapon, shield, helmet and effect clips are registered
    /// with ShowSortingLayers.
    /// </summary>
    public void ConfigureBodyParts()
    {
        if (weaponClip)    weaponClip.gotoAndStop(weapon);
        if (shieldClip)    shieldClip.gotoAndStop(shield);
        if (helmetClip)    helmetClip.gotoAndStop(helmet);
        if (bodyClip)      bodyClip.gotoAndStop(body);
        if (shoulderLClip) shoulderLClip.gotoAndStop(shoulder_l);
        if (shoulderRClip) shoulderRClip.gotoAndStop(shoulder_r);
        if (headClip)      headClip.gotoAndStop(head);

        ShowSortingLayers show = GetComponent<ShowSortingLayers>();
        if (null != show)
        {
            if (characterClip) show.SetClip(characterClip);
            if (bodyClip)      show.SetClip(bodyClip);

            if (weaponClip)    show.SetClip(weaponClip);
            if (shieldClip)    show.SetClip(shieldClip);
            if (helmetClip)    show.SetClip(helmetClip);
            if (effectClip)    show.SetClip(effectClip);
        }

        name = name.Replace("(Clone)", string.Empty);
        // The short delay lets the frames set above apply first, so enemies then have them
        // replaced by random picks.
        Invoke("PickRandomBodyParts", 0.01f);
    }

    // The clips of the character's art by name.
    public void FindBodyParts()
    {
        characterClip = BodyPart(this, "character_clip");
        weaponClip    = BodyPart(this, "weapon_clip");
        shieldClip    = BodyPart(this, "shield_clip");
        helmetClip    = BodyPart(this, "helmet_clip");
        bodyClip      = BodyPart(this, "body_clip");
        shoulderLClip = BodyPart(this, "shoulderL_clip");
        shoulderRClip = BodyPart(this, "shoulderR_clip");
        mouthClip     = BodyPart(this, "mouth_clip");
        headClip      = BodyPart(this, "head_clip");
        effectClip    = BodyPart(this, "effect_clip");
    }

    // A body-part clip of the owner's art, found by name.
    public static GAFMovieClip BodyPart(Component owner, string clip_name)
    {
        foreach (GAFMovieClip clip in owner.GetComponentsInChildren<GAFMovieClip>(true))
        {
            if (clip.name == clip_name) return clip;
        }
        return null;
    }

    // Enemies of a kind wear a random pick of the armour frames (frames start at 1).
    private void PickRandomBodyParts()
    {
        if (!IsEnemy) return;
        foreach (GAFMovieClip clip in new GAFMovieClip[] { shieldClip, helmetClip, bodyClip, shoulderLClip, shoulderRClip, headClip })
        {
            clip.gotoAndStop((uint)UnityEngine.Random.Range(1, (int)clip.getFramesCount() + 1));
        }
    }

    public void HideWeapon(bool hide)
    {
        // Renderers of a hidden weapon stay in all_transforms, but the tint routines skip inactive
        // objects.
        weaponClip.gameObject.SetActive(!hide);
    }

    // The weapon glow of an element (sequence e.g. "FIRE2"); level 0 puts it out.
    public void PlayEffect(string effect, int level = 0)
    {
        effectClip.gameObject.SetActive(level > 0);
        if (level > 0) effectClip.setSequence(effect + level, true);
    }

    public void SpeakFor(float seconds)
    {
        StartCoroutine(StopSpeaking(seconds));
    }

    #region Coroutines

    /// <summary>
    /// The mouth loops "Default" for the given time, then switches to Once and restarts it so it
    /// plays through once more and stops.
    /// </summary>
    IEnumerator StopSpeaking(float time)
    {
        mouthClip.setAnimationWrapMode(GAFWrapMode.Loop);
        mouthClip.setSequence("Default", true);
        yield return new WaitForSeconds(time);
        mouthClip.setAnimationWrapMode(GAFWrapMode.Once);
        mouthClip.setSequence("Default", true);
    }

    #endregion

    /// <summary>
    /// Every part defaults to frame 0. The effect clip is hidden, and RestoreTint(true) makes the
    /// cleared tint the one later flashes return to.
    /// </summary>
    public void InitCharacter(   uint weapon = 0
                                ,uint shield = 0
                                ,uint helmet = 0
                                ,uint body = 0
                                ,uint shoulder_l = 0
                                ,uint shoulder_r = 0
                                ,uint head = 0
                            )
    {
        this.weapon = weapon;
        this.shield = shield;
        this.helmet = helmet;
        this.body = body;
        this.shoulder_l = shoulder_l;
        this.shoulder_r = shoulder_r;
        this.head = head;

        if (effectClip)
        {
            effectClip.gameObject.SetActive(false);
        }

        ConfigureBodyParts();

        RestoreTint(true);
    }

    public virtual void OnTakeDamage(int amount)
    {
        // The overridable entry point; it always plays the hit animation.
        OnTakeDamage(amount, true);
    }

    /// <summary>
    /// Frozen enemies get neither hit animation nor flash; the flash lasts 0.2 s with the animation
    /// and 1 s without. Chests and NPCs return before any damage text is spawned. Health itself is
    /// not changed here.
    /// </summary>
    public void OnTakeDamage(int amount, bool play_hit)
    {
        TELROZOCharacterEnemy frozen_check = this as TELROZOCharacterEnemy;
        bool frozen = null != frozen_check && TELROZOExtentionCharacters.ShouldBeFrozen(frozen_check);
        if (play_hit && !frozen) PlayAnimation("Hit", GAFWrapMode.Once);
        if (!frozen) HitTints(play_hit ? 0.2f : 1);
        TELROZOCharacterEnemy enemy = this as TELROZOCharacterEnemy;
        if (null != enemy)
        {
            if (enemy.IsChest || enemy.IsNPC)
            {
                return;
            }
        }

        RiseToTarget dmg = Instantiate(Resources.Load<RiseToTarget>("Prefabs/FloatingText"));
        Text dmg_tx = dmg.gameObject.GetComponent<Text>();
        // An amount of 25 shows as "-25".
        dmg_tx.text = string.Format("-{0}", amount);
        dmg.transform.position = transform.position + new Vector3(-35, 120);
        // SetParent keeps the world position by default, so the offset set above survives
        // reparenting.
        dmg.transform.SetParent(GameObject.Find("Interface").transform);
    }

    public void FlipX()
    {
        // Ignored during a special move; two calls restore the original facing.
        if (performing_special_move) return;
        Vector3 s = transform.localScale;
        s.x = s.x * -1;
        transform.localScale = s;
    }

    /// <summary>
    /// Moves x scale by speed per second, waiting a frame before each step, with y following the
    /// absolute value. Growing clamps at value; shrinking clamps at zero. From 0 to 1.1 at the
    /// default speed of 1.5 takes about 0.73 s.
    /// </summary>
    public IEnumerator Scale(float value, float speed = 1.5f, bool up = true)
    {
        float direction = up ? 1 : -1;
        Vector3 scale = transform.localScale;
        float new_value = scale.x;
        while (true == up ? (transform.localScale.x < value) : (transform.localScale.x > 0))
        {
            yield return 1;
            float amt = speed * Time.deltaTime * direction;
            new_value += amt;
            if (new_value < 0) new_value = 0;
            else if (true == up && new_value > value) new_value = value;
            scale.x = new_value;
            scale.y = Math.Abs(new_value);
            transform.localScale = scale;
        }
        // Snaps to the exact target once the loop ends.
        transform.localScale = new Vector3(value, Math.Abs(value), 1);
    }

    public void HitTints(float hitDuration = 0.15f)
    {
        // Coroutines cannot be started on an inactive GameObject, so no flash is started then.
        if (!gameObject.activeSelf)
        {
            return;
        }

        StartCoroutine(_HitTints(hitDuration));
    }

    private IEnumerator _HitTints(float hitDuration = 0.15f)
    {
        being_tinted = true;
        // The flash cycles yellow, white and red, repeated three times.
        Vector4[] tint = new Vector4[]
        {
            new Vector4(1f, 1f, 0f),
            new Vector4(1f, 1f, 1f),
            new Vector4(1f, 0f, 0f),

            new Vector4(1f, 1f, 0f),
            new Vector4(1f, 1f, 1f),
            new Vector4(1f, 0f, 0f),

            new Vector4(1f, 1f, 0f),
            new Vector4(1f, 1f, 1f),
            new Vector4(1f, 0f, 0f),
        };

        float waitTime = 0.02f;
        float duration = 0f;
        int tintPosition = 0;
        float tintAmount = 0.8f;

        // Each step waits 0.02 s but adds only the frame's Time.deltaTime to duration, so the step
        // count depends on frame rate: at 60 fps a 0.2 s flash takes about 12 steps.
        while (duration < hitDuration && being_tinted)
        {
            try
            {
                foreach (Renderer child in all_transforms)
                {
                    if (child.gameObject.activeSelf)
                    {
                        // Reading material gives each renderer its own material copy, so the flash
                        // does not reach other objects that share the asset.
                        child.material.SetFloat("_FlashAmount", tintAmount);
                        child.material.SetVector("_FlashColor", tint[tintPosition]);
                    }
                }
            }
            catch
            {
                // A renderer destroyed mid-flash ends the loop and clears the tint without storing
                // it.
                Debug.LogWarning("Can't continue tinting as the objects are destroyed");
                being_tinted = false;
                RestoreTint(false);
                break;
            }
            yield return new WaitForSeconds(waitTime);

            tintPosition++;
            if (tintPosition >= tint.Length)
            {
                tintPosition = 0;
            }

            duration += Time.deltaTime;
        }

        // Waits for the end of the frame before putting the stored tint back.
        yield return new WaitForEndOfFrame();
        if (tint_color == new float[] { 0, 0, 0, 0 })
        {
            RestoreTint(false);
        }
        else
        {
            TintToColor(tint_color); //restore the correct tint
        }
    }

    /// <summary>
    /// With the default intensity of 0 the flash amount is zeroed and only the colour is set.
    /// Inactive renderers and those without a material are skipped, and a failure on one renderer
    /// is logged without stopping the rest.
    /// </summary>
    public void TintToColor(float[] values, float intensity = 0)
    {
        if (null != all_transforms)
        {
            if (all_transforms.Count > 0)
            {
                for (int i = 0; i < all_transforms.Count; i++)
                {
                    try
                    {
                        if (all_transforms[i].gameObject.activeSelf && all_transforms[i].sharedMaterial)
                        {
                            all_transforms[i].sharedMaterial.SetFloat("_FlashAmount", intensity);
                            all_transforms[i].sharedMaterial.SetVector("_FlashColor", new Vector4(values[0], values[1], values[2], values[3]));
                        }
                    }
                    catch
                    {
                        Debug.LogWarning(">>>> something went wrong during tinting!!!");
                    }
                }
            }
        }
    }

    public void RestoreTint(bool permanent = false)
    {
        // Zero colour with zero intensity; permanent also makes it the tint that later flashes
        // return to.
        float[] restoreColor = new float[] { 0, 0, 0, 0 };
        TintToColor(restoreColor);
        if (permanent) tint_color = restoreColor;
    }

    protected void CaptureHeroAttackScreenShot()
    {
        // Index 1 is used for hero attacks and 2 for enemy attacks.
        StartCoroutine(CaptureScreenShot(1));
    }

    protected void CaptureEnemyAttackScreenShot()
    {
        StartCoroutine(CaptureScreenShot(2));
    }

    private IEnumerator CaptureScreenShot(int index)
    {
        // Waits a random 0 to 1 s before capturing.
        float delay = UnityEngine.Random.Range(0f, 1f);
        yield return new WaitForSeconds(delay);
        TELROZOScreenshots.CaptureScreenshot(index, false);
    }
}
