// Stand-in for the LWF animation player: Load asks the data loader for the animation's data and
// prints whether it came, and its size. No animation is drawn.
using UnityEngine;

public class LWFObject : MonoBehaviour
{
    private System.Func<string, byte[]> dataLoader;

    public void SetLoader(System.Func<string, byte[]> dataLoader, System.Func<string, Texture2D> textureLoader, System.Func<string, object> otherLoader)
    {
        this.dataLoader = dataLoader;
    }

    public void Load(string path, string texturePrefix, params object[] options)
    {
        var data = dataLoader(path);
        Engine.Log("LWF " + path + ": " + (data == null ? "no data" : data.Length + " bytes"));
    }
}
