/*
 * Displays a screenshot-sharing window that fades all its child images in on start and out on
 * close, destroying itself when the fade-out ends. SpawnInstance loads the prefab from Resources
 * and sets the sprite and caption; the post methods pass the caption and the sprite's texture to
 * IOSSocialManager. Result handlers added in Awake and removed in OnDestroy show a native popup
 * and start the fade-out only on success.
 */
using UnityEngine;
using UnityEngine.UI;

public class TELROZOScreenshotShare : MonoBehaviour
{
    public float speed = 2;
    public Image to_share;

    enum eFadeDirection
    {
        None,
        In,
        Out
    }

    Image[] images;

    eFadeDirection fade_direction;

    Color current_color;

	string message;

    // The screenshot's texture, none for a slot never captured
    Texture2D SharedTexture { get { return null == to_share.sprite ? null : to_share.sprite.texture; } }

    /// <summary>
    /// Awake runs during Instantiate, but Start comes later, so the sprite and message are set
    /// before the window caches its images.
    /// </summary>
    public static TELROZOScreenshotShare SpawnInstance(Sprite s,string msg)
    {
        TELROZOScreenshotShare a = Instantiate(Resources.Load<TELROZOScreenshotShare>("Prefabs/ScreenShotsSharePrefab"));
        a.to_share.sprite = s;
		a.message = msg;
        return a;
    }

    public void CloseWindow()
    {
        fade_direction = eFadeDirection.Out;
    }

    private void Awake()
    {
        // The events are static, so every live share window receives each result.
        IOSSocialManager.OnFacebookPostResult += HandleOnFacebookPostResult;
        IOSSocialManager.OnTwitterPostResult += HandleOnTwitterPostResult;
		IOSSocialManager.OnMailResult += OnMailResult;

    }

    private void OnDestroy()
    {
        IOSSocialManager.OnFacebookPostResult -= HandleOnFacebookPostResult;
        IOSSocialManager.OnTwitterPostResult -= HandleOnTwitterPostResult;
        IOSSocialManager.OnMailResult -= OnMailResult;
    }

    // Use this for initialization
    void Start()
    {
        // Includes this object's own Image; every cached image is then given the same white colour
        // with the fade alpha.
        images = GetComponentsInChildren<Image>();
        current_color = Color.white;
        current_color.a = 0;
        fade_direction = eFadeDirection.In;
    }

    // Update is called once per frame
    void Update()
    {
        if (null != images)
        {
            switch (fade_direction)
            {
                case eFadeDirection.In:
                    {
                        // Alpha rises by speed per second; with speed 2 a fade takes half a
                        // second.
                        if (( current_color.a += Time.deltaTime * speed) >1)
                        {
                            current_color.a = 1;
                            fade_direction = eFadeDirection.None;
                        }

                        break;
                    }
                case eFadeDirection.Out:
                    {
                         if (( current_color.a -= Time.deltaTime * speed) <0)
                        {
                            current_color.a = 0;
                            fade_direction = eFadeDirection.None;
                            // Destroying the window runs OnDestroy, which unsubscribes the result
                            // handlers.
                            Destroy(gameObject);
                        }
                        break;
                    }
            }

            for (int cnt = 0; cnt < images.Length; cnt++)
            {
                images[cnt].color = current_color;
            }
        }
    }

    public void PostScreenshot()
    {
        IOSSocialManager.instance.ShareMedia(message, SharedTexture);
	
    }

    public void PostTwitterScreenshot()
    {
        IOSSocialManager.instance.TwitterPost(message, null, SharedTexture);
	
    }

    public void PostFBScreenshot()
    {
        IOSSocialManager.instance.FacebookPost(message, null, SharedTexture);
	
    }

    void HandleOnTwitterPostResult(ISN_Result res)
    {
        if (res.IsSucceeded)
        {
			IOSNativePopUpManager.showMessage("Posting "+message, "Post Success!");
            fade_direction = eFadeDirection.Out;

        }
        else
        {
			// On failure the window stays open so the user can try another post.
			IOSNativePopUpManager.showMessage("Posting "+message, "Post Failed");
        }
    }

    void HandleOnFacebookPostResult(ISN_Result res)
    {

        if (res.IsSucceeded)
        {
			IOSNativePopUpManager.showMessage("Posting "+message, "Post Success!");
			fade_direction = eFadeDirection.Out;

        }
		else
		{
			IOSNativePopUpManager.showMessage("Posting "+message, "Post Failed");
		}
    }

    void OnMailResult(ISN_Result result)
    {
        if(result.IsSucceeded) {
			
			IOSNativePopUpManager.showMessage("Posting "+message, "Mail Sent");
			fade_direction = eFadeDirection.Out;
			
        } else {
			
			IOSNativePopUpManager.showMessage("Posting "+message, "Mail Failed");
			
        }
    }

}
