/*
 * Loads a material's texture from Resources by its name plus a suffix.
 */
using UnityEngine;

public partial class TextureLoader : MonoBehaviour {

    void LoadMaterial(Material m)
    {
        m.mainTexture = (Texture2D)Resources.Load(m.name + suffix, typeof(Texture2D));
    }
}
