using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A named pair of colours plus trunk materials, with a 50x50 two-colour icon built at runtime.
/// </summary>
[System.Serializable]
public class Palette
{
    public Color main_color;
    public Color secondary_color;
    public string name_palette = "Default";
    public bool custom_secondary = false;
    [System.NonSerialized] public Texture2D texture_icon;

    [SerializeField]
    public List<Material> list_trunk_materials;

    /*
     Metodo que crea la textura de la palette. 
     Ver Refresh().
    */
    public void CreateTexture()
    {
        texture_icon = new Texture2D(50, 50);
        // The icon is excluded from saving and the inspector, so it must be rebuilt after load;
        // CreateTexture or Refresh does this.
        texture_icon.hideFlags = HideFlags.HideAndDontSave | HideFlags.HideInInspector;
        texture_icon.wrapMode = TextureWrapMode.Clamp;
        Refresh();      
    }
    /*
    Metodo que establece el color complementario y pasa a actualizar la textura de la palette.
    */
    public void Refresh()
    {
        // Unless custom_secondary is set, secondary_color is overwritten with the complement of
        // main_color on every refresh.
        if (custom_secondary == false)
            secondary_color = ColorComplementary.ReturnComplementary(main_color);

        RefreshTextureIcon();
    }

    /*
     Metodo que actualiza la textura de la palette asignando el main_color a la primera mitad de la textura, y el secondary_color a la segunda mitad de la textura.
         */ 
    void RefreshTextureIcon()
    {
        if(texture_icon == null)
        {
            texture_icon = new Texture2D(50, 50);
            texture_icon.wrapMode = TextureWrapMode.Clamp;
        }

        for (int x = 0; x < texture_icon.width; x++)
        {
            for (int y = 0; y < texture_icon.height; y++)
            {
                // Left half is main colour: with width 50, columns 0-24 get main_color and 25-49
                // get secondary_color.
                if (x < (texture_icon.width / 2))
                {
                    texture_icon.SetPixel(x, y, main_color);
                }
                else
                {
                    texture_icon.SetPixel(x, y, secondary_color);
                }

            }
        }
        texture_icon.Apply();

    }
}
