/*
 * Turns packed 0xRRGGBB integers into opaque Unity colours and colours back into hex rich-text
 * tags. GetEquipColor maps a grade onto GetColor's named colours, and both overloads of
 * GetStringWithColor end in the same tag format.
 */
using UnityEngine;

/// <summary>
/// Colours for texts: rich-text colour tags and the colour of an item's grade.
/// </summary>
public static class ColorUtil
{
    public static Color RGBToColor(int rgb)
    {
        // Bits 16–23, 8–15 and 0–7 become red, green and blue from 0 to 1, and alpha is fixed at
        // 1; e.g. 0xFF8A00 gives r 1, g 138/255 ≈ 0.541, b 0.
        return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, 1f);
    }

    public static Color GetColor(ColorEnum colorEnum)
    {
        switch (colorEnum)
        {
            case ColorEnum.Blue:
                return RGBToColor(0x00A2FF);
            case ColorEnum.Purple:
                return RGBToColor(0xC040FF);
            case ColorEnum.Orange:
                return RGBToColor(0xFF8A00);
            case ColorEnum.Red:
                return RGBToColor(0xFF2020);
            // Any ColorEnum value without its own case, White among them, falls back to opaque
            // white.
            default:
                return RGBToColor(0xFFFFFF);
        }
    }

    /// <summary>
    /// Grades 1 to 6: white, blue, purple, orange, gold, red.
    /// </summary>
    public static Color GetEquipColor(int grade)
    {
        switch (grade)
        {
            case 2:
                return GetColor(ColorEnum.Blue);
            case 3:
                return GetColor(ColorEnum.Purple);
            case 4:
                return GetColor(ColorEnum.Orange);
            case 5:
                return RGBToColor(16774656);
            case 6:
                return GetColor(ColorEnum.Red);
            default:
                return GetColor(ColorEnum.White);
        }
    }

    public static string GetStringWithColor(string str, ColorEnum colorEnum)
    {
        return GetStringWithColor(str, GetColor(colorEnum));
    }

    public static string GetStringWithColor(string str, Color color)
    {
        // Each channel is scaled back to 0–255 and rounded by adding 0.5 before truncation, so a
        // colour made by RGBToColor yields its own hex digits again, e.g. g 0.541 → 138.5 → 138 →
        // 8A.
        return string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (int)(color.r * 255f + 0.5f), (int)(color.g * 255f + 0.5f), (int)(color.b * 255f + 0.5f), str);
    }
}
