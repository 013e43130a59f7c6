/*
 * Loads an LWF animation named by source from Resources. The data path is LWFAssets/NAME.swf/NAME
 * and the texture prefix is LWFAssets/NAME.swf/, where NAME is the value of source.
 */
using UnityEngine;

public class LWFLoader : LWFObject
{
    public string source;

    void Start()
    {
        // Installs the resource callbacks first, then calls Load.
        SetLoader();
        Load("LWFAssets/" + source + ".swf/" + source,
            "LWFAssets/" + source + ".swf/",
            string.Empty,
            0f,
            1f,
            0,
            null,
            null,
            true,
            false,
            null,
            null,
            null,
            null,
            null,
            null);
    }

    private void SetLoader()
    {
        // Both callbacks look names up through Resources.Load. Each returns null when nothing is
        // found or when the asset is not a TextAsset or a Texture2D, respectively.
        SetLoader((name) =>
        {
            var asset = Resources.Load(name) as TextAsset;
            if (asset == null)
            {
                return null;
            }
            return asset.bytes;
        }, (name) =>
        {
            var texture2d = Resources.Load(name) as Texture2D;
            if (texture2d == null)
            {
                return null;
            }
            return texture2d;
        }, null);
    }
}
