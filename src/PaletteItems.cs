/*
 * Stores palettes as a ScriptableObject asset; GetPaletteByName scans them in order and returns
 * the first whose name_palette equals the given name exactly, or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class PaletteItems : ScriptableObject
{
    public List<Palette> list_palettes;


    public Palette GetPaletteByName( string _name )
    {
        for( int i = 0; i < list_palettes.Count; i ++)
        {
            if( list_palettes[i].name_palette == _name )
            {
                return list_palettes[ i ];
            }
        }

        return null;
    }

}
