/*
 * Ties a FranceRegion value to its region texture and background texture, both set at
 * construction.
 */
using UnityEngine;

class Region
{
    public FranceRegion id;
    public Texture regionTexture;
    public Texture bgTexture;

    public Region(FranceRegion a_id, Texture a_region, Texture a_bg)
    {
        id = a_id;
        regionTexture = a_region;
        bgTexture = a_bg;
    }
}
