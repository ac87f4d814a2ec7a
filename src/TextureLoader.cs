using UnityEngine;

public partial class TextureLoader : MonoBehaviour {

    public Material[] instantLoadMaterials;
    public Material[] spriteAtlasMaterials;

	/*
	Retina Assets - Important! Make sure you go to File -> Build Settings...
	and add all the x2 textures to resource scene so they can be loaded!

	Also, make sure that all x2 textures are NOT named with any special file
	suffix, since we're doing this wrong all old scenes need to go to the same
	file as the new scenes.
	*/

    private string suffix;

	void Awake () 
    {
        // Screens wider than 320 pixels load the "@2x" textures.
        if(Screen.width > 320)
            suffix = "@2x";
        else
            suffix = string.Empty;

        foreach(Material m in instantLoadMaterials)
        {
            LoadMaterial(m);
        }
	}

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        // Atlases load half a second after startup, after the instant materials.
        Invoke("LoadSpriteAtlases", 0.5f);
    }

    void LoadSpriteAtlases()
    {
        foreach(Material m in spriteAtlasMaterials)
        {
            LoadMaterial(m);
        }
    }

    void OnDestroy()
    {
        // Clears texture references on the shared materials so they do not keep the textures
        // loaded.
        foreach(Material m in instantLoadMaterials)
        {
            m.mainTexture = null;
        }
        foreach(Material m in spriteAtlasMaterials)
        {
            m.mainTexture = null;
        }
    }
}
