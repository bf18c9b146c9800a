/*
 * Keeps up to four captured screenshots in a static array and shows them in a panel.
 * CaptureScreenshot allocates storage lazily and raises the screenshot event for an index only
 * when that slot is empty or forced; FetchSprite wraps a stored texture in a screen-sized sprite.
 * The panel fills its first three image slots, and the fourth only when use_action_replay is set,
 * destroying the replay object otherwise. OnDestroy drops the array, so the next capture starts
 * fresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class TELROZOScreenshots : MonoBehaviour
{

    public static bool took_shot0 = false;
    public static bool took_shot1 = false;
    public static bool took_shot2 = false;
    public static bool took_shot3 = false;

    public static bool use_action_replay = false;

    public static Texture2D[] screenshots;
	
	
    Animator anim;
    public GameObject video_replay_object;

    public Image[] screenshot_images;

    public static TELROZOScreenshots SpawnInstance()
    {
        TELROZOScreenshots t = Instantiate(Resources.Load<TELROZOScreenshots>("Prefabs/ScreenShotsPanelPrefab"));

        t.transform.SetParent(GameObject.Find("OverlayCanvas").transform);
        
        return t;
    }


	
	/// <summary>
	/// index must be 0–3, the size Reset allocates.
	/// </summary>
	public static void CaptureScreenshot(int index, bool force = false)
	{
		if (null == screenshots) Reset();
		if (force || null == screenshots[index]) TELROZOEvents.OnScreenshotTaken(index);
	}

    public static Sprite FetchSprite(int index)
    {
        if (screenshots == null || null == screenshots[index])
        {
            return null;
        }

        // The rect uses the current screen size, so the stored texture must be at least that
        // large; pivot is centred at 100 pixels per unit.
        return Sprite.Create(screenshots[index], new Rect(0, 0, Screen.width, Screen.height), new Vector2(0.5f, 0.5f), 100.0f);

    }

    public static void Reset()
    {
        took_shot0 = took_shot1 = took_shot2 = took_shot3 = false;
        screenshots = new Texture2D[4];
    }

    // Use this for initialization
    void Start()
    {

        anim = GetComponent<Animator>();

        if (!use_action_replay)
        {
            Destroy(video_replay_object);
        }
        else
        {
            //set Sprite image to stored images
            screenshot_images[3].sprite = FetchSprite(3);
        }

        for (int i = 0; i < 3; i++)
        {
            //set Sprite image to stored images
            screenshot_images[i].sprite = FetchSprite(i);
        }

    }

    void OnDestroy()
    {
        // Clearing the array makes the next CaptureScreenshot call Reset and treat every slot as
        // empty.
        screenshots = null;

    }

    public void PreviewImage(int index)
    {
        // Indexes outside 0–2 share with an empty caption.
        string msg = string.Empty;
        switch (index)
        {
            case 0:
                {
                    msg = "Check out this sick chain, man!";
                    break;
                }

            case 1:
                {
                    msg = "Kicking ass and taking names!";
                    break;
                }

            case 2:
                {
                    msg = "One serious can of whoop ass!";
                    break;
                }
        }

        TELROZOScreenshotShare.SpawnInstance(screenshot_images[index].sprite,msg);
    }

    public void ClosePanel()
    {
        if (null != anim)
        {
            // Restarts the SlideOut state from its beginning on layer 0.
            anim.Play("SlideOut", 0, 0);
        }
    }

}
