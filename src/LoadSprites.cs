/*
 * Loads UI sprites from asset bundles for each registered LoadAssetBundleTexture. SetSprites
 * starts each entry and counts them. Each load runs here as a coroutine that sets the image, then
 * either continues to a followup entry or, at the end of a chain, lowers the counter. When the
 * counter reaches zero with no connection error, the retry hook is dropped and downloading is
 * marked finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadSprites : MonoBehaviour
{
    public List<LoadAssetBundleTexture> sprites = new List<LoadAssetBundleTexture>();
    public static LoadSprites instance;
    /// <summary>
    /// Number of load chains still running; only the end of a chain decrements it.
    /// </summary>
    private int counter = 0;

    void Awake()
    {
        instance = this;
    }

	// Use this for initialization
	void Start ()
    {
        SetSprites();
    }

    public void SetSprites()
    {
        Analytics.gua.sendEventHit("AssetBundleLoad", "Start UI Sprites");
        counter = 0;
        // The hook is removed again only once every chain ends without a connection error. It is
        // taken out first, so a retry that runs SetSprites again does not register it twice.
        AssetBundleManager.instance.retryDelegate -= instance.SetSprites;
        AssetBundleManager.instance.retryDelegate += instance.SetSprites;
        AssetBundleManager.instance.hasConnectionError = false;
        foreach (LoadAssetBundleTexture sprite in sprites)
        {
            sprite.loadSprites();
            counter++;
        }
    }

    public void LoadSprite(Image image, int index, LoadAssetBundleTexture followup)
    {
        StartCoroutine(GetSprite(image, index, followup));
    }

    private IEnumerator GetSprite(Image image, int index, LoadAssetBundleTexture followup)
    {
        // Stepping the enumerator by hand forwards each of its yields, and its last yielded value
        // is taken as the sprite.
        IEnumerator wait = AssetBundleManager.instance.LoadSpritePackAssetBundle(AssetBundleManager.instance.SpritePacks[index], index);
        while (wait.MoveNext())
        {
            yield return wait.Current;
        }
        image.sprite = wait.Current as Sprite;
        
        if (followup != null)
        {
            followup.loadSprites();
        }
        else
        {
            counter--;
            if (counter == 0)
            {
                // On an error the retry hook stays registered, so a retry can call SetSprites
                // again.
                if (AssetBundleManager.instance.hasConnectionError)
                    yield break;

                AssetBundleManager.instance.hasConnectionError = false;
                AssetBundleManager.instance.retryDelegate -= instance.SetSprites;
                AssetBundleManager.instance.SetDownloadingFiles(false);
                Analytics.gua.sendEventHit("AssetBundleLoad", "Complete UI Sprites");
            }
        }
    }
}
