/*
 * Serializable bundle of a colour, a text anchor and a Red, Black or Green colour type. The
 * parameterless constructor leaves each field at its default.
 */
using UnityEngine;

[System.Serializable]
public class TextProperties
{
    public enum  ColorType
    {
        Red,
        Black,
        Green,
        
    }
    public Color color;
    public TextAnchor textAnchor;
    public ColorType colorType;


    public TextProperties(Color m_Color, TextAnchor m_TextAnchor, ColorType m_ColorType)
    {
        color = m_Color;
        textAnchor = m_TextAnchor;
        colorType = m_ColorType;
    }

    public TextProperties()
    {
    }
}
