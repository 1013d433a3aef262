/*
 * Holds three UI colours in an asset and exposes it through a static Instance. On first access
 * Instance loads the asset named ColorData from a Resources folder and then reuses the cached
 * copy.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ColorData", menuName = "Scriptables/ColorData")]
public class ColorData : ScriptableObject
{
    public Color contestActiveColor;
    public Color contestDefaultColor;
    public Color valueFilledColor;

     static ColorData _colorData;

    public static ColorData Instance
    {
        get
        {
            if (_colorData == null)
            {
                _colorData = Resources.Load<ColorData>("ColorData");
            }

            return _colorData;
        }
    }
}
