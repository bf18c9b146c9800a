/*
 * Start logs the sprite's rect, texture, texture offset and texture rect as one warning.
 * GetTexture reads the bytes of the "GafTextures/backgroundTest" TextAsset into a new 0x0 ARGB32
 * texture, and LoadImage resizes it to the image.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SpriteContents : MonoBehaviour {
    public Sprite graphic;
    
    public RawImage[] images;
    Texture2D source;
	// Use this for initialization
	void Start () {
        Debug.LogWarning("Rect: "+graphic.rect+" "+graphic.texture+" "+graphic.textureRectOffset+" "+graphic.textureRect+" "+String.Empty);

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void GetTexture()
    {
        Texture2D tex;
        TextAsset image = Resources.Load("GafTextures/backgroundTest", typeof(TextAsset)) as TextAsset;
        tex = new Texture2D(0, 0, TextureFormat.ARGB32, false);
        tex.LoadImage(image.bytes);
        tex.Apply();
    }
}
