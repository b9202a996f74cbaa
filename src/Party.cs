/*
 * Static per-party lookups: a hostility table, lazily loaded hex materials, and colour tables for
 * icons, unit windows and text. Every colour getter and setter takes an int party index, and when
 * the hero flag is set, party 0 is remapped to slot 5. Colours are stored on a 0–255 scale and
 * divided by 255 when applied.
 */
using UnityEngine;
using System;

[Serializable]
public class Party : MonoBehaviour
{
    /// <summary>
    /// Flattened 5×5 table read as enemy[a + b * 5]; for example, AreEnemies(0, 1) reads index 5
    /// (true) and AreEnemies(1, 0) reads index 1 (true).
    /// </summary>
    [NonSerialized]
    public static bool[] enemy = new [] {false, true, false, false, false, true, false, false, true, true, false, false, false, false, false, false, true, false, false, false, false, true, false, false, false};
    [NonSerialized]
    public static Material[] mat;
    
    /// <summary>
    /// Three colours per party slot, read at p * 3, p * 3 + 1 and p * 3 + 2; the 18 entries cover
    /// slots 0–5, including the hero slot.
    /// </summary>
    private static readonly Color[] color = new [] {new Color(1, 131, 45), new Color(58, 83, 17), new Color(255, 254, 252), new Color(188, 30, 30), new Color(221, 86, 28), new Color(255, 207, 122), new Color(66, 66, 66), new Color(188, 188, 188), new Color(188, 188, 188), new Color(11, 49, 47), new Color(21, 159, 159), new Color(21, 159, 159), new Color(120, 10, 10), new Color(64, 64, 64), new Color(64, 64, 64), new Color(1, 131, 45), new Color(201, 211, 1), new Color(255, 254, 252)};
    
    private static readonly Color[] iconColor = new [] {new Color(0, 90, 0), new Color(170, 50, 30), new Color(140, 140, 80) * 0.8F, /*friend*/ new Color(20, 80, 160), new Color(120, 40, 120), new Color(20, 90, 0)};
    
    private static readonly Color[] unitWindowColor = new [] {new Color(37, 98, 57), new Color(82, 2, 2), new Color(140, 140, 80) * 0.6F, new Color(50, 80, 160) * 0.9F, new Color(90, 30, 90), new Color(37, 98, 57)};
    
    private static readonly Color[] textColor = new [] {new Color(116, 184, 125, 255), new Color(255, 207, 122, 210), new Color(188, 188, 188, 255), new Color(84, 182, 182, 255), new Color(255, 207, 122, 210), new Color(116, 184, 125, 255)};
    
    public static bool AreEnemies (int a, int b)
    {
        return enemy[a + b * 5];
    }
    
    
    public static Material GetMaterial (eParty p)
    {
        // Loaded on first call and cached for all later calls; any material missing from Resources
        // stays null.
        if (mat == null) {
            mat = new Material[5];
            mat[0] = Resources.Load("Party/hexPlayer") as Material;
            mat[1] = Resources.Load("Party/hexEnemy") as Material;
            mat[2] = Resources.Load("Party/hexNeutral") as Material;
            mat[3] = Resources.Load("Party/hexFriend") as Material;
            mat[4] = Resources.Load("Party/hexRage") as Material;
        }
        // Works only for eParty values 0–4, the five loaded materials.
        return mat[(int) p];
    }
    

    public static void SetIconColors (int p, Material m, bool hero, int level)
    {
        // Level is clamped to 1–5, then shifted to 0–4 below, so the third texture moves in steps
        // of 0.125: level 1 gives offset 0 and level 5 gives 0.5.
        if (level < 1) level = 1;
        if (level > 5) level = 5;
        if (hero && p == 0) p = 5;
        m.SetColor("_Color1", color[p * 3] / 255);
        m.SetColor("_Color2", color[p * 3 + 1] / 255);
        m.SetColor("_Color3", color[p * 3 + 2] / 255);
        level--;
        m.SetTextureOffset("_MainTex3", new Vector2(0.125F * level, 0));
    }
    
    
    public static Color GetIconColor (int p, bool hero)
    {
        if (hero && p == 0) p = 5;
        return iconColor[p] / 255.0F;
    }
    
    
    public static void SetUnitWindowColor (int p, Material m, bool hero)
    {
        if (hero && p == 0) p = 5;
        m.SetColor("_Color", unitWindowColor[p] / 255);
    }
    
    
    public static Color GetTextColor (int p, bool hero)
    {
        if (hero && p == 0) p = 5;
        return textColor[p] / 255;
    }
}
