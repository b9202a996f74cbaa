/*
 * Holds per-team flag colors and flag textures in one prefab-backed instance that is reached only
 * through static methods, and applies them to materials. Each accessor first calls Init, which
 * instantiates the TeamColorManager prefab from Resources, keeps it across scene loads and loads
 * the flag textures once into a static array. ChangeColor and LoadSave edit the instance's
 * FlagSetup entries in place, GetSave serializes them, and ClearAllMembers resets them to the
 * prefab's values. Colors are stored as compact integers through Color2String and String2Color.
 */
using System;
using UnityEngine;

[Serializable]
public class TeamColorManager : MonoBehaviour
{
    /// <summary>
    /// Number of textures Init loads, named Flag_0 up to Flag_(maxTextureNum-1); a
    /// FlagSetup.textureNum outside this range fails when SetupMaterial uses it as an index into
    /// the texture array.
    /// </summary>
    public int maxTextureNum = 9;
    public FlagSetup[] flagSetup;
    [NonSerialized]
    public static eTeam[] raceIndex = new eTeam[]
    {
        eTeam.humanPlayer,
        eTeam.goblinPlayer,
        eTeam.elfPlayer,
        eTeam.dwarfPlayer
    };
    [NonSerialized]
    private static TeamColorManager instance;
    [NonSerialized]
    private static UnityEngine.Texture[] texture;
    [NonSerialized]
    private static bool destroyed;
    public void OnDestroy()
    {
    }
    public static bool IsDestroyed()
    {
        return TeamColorManager.destroyed;
    }
    public static void Init()
    {
        // This uses Unity's object truthiness, so a destroyed instance also counts as absent and a
        // fresh prefab copy is made.
        if (TeamColorManager.instance)
        {
            return;
        }
        if (TeamColorManager.IsDestroyed())
        {
            Debug.LogError("TeamColorManager.Init called after destroyed");
            return;
        }
        // The prefab must exist at this Resources path and carry a TeamColorManager component.
        // Edits made through the static methods go to this copy.
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("_PARAMETERS/TeamColorManager") as GameObject);
        UnityEngine.Object.DontDestroyOnLoad(go);
        TeamColorManager.instance = (TeamColorManager)go.GetComponent(typeof(TeamColorManager));
        if (TeamColorManager.texture == null)
        {
            TeamColorManager.texture = new UnityEngine.Texture[TeamColorManager.instance.maxTextureNum];
            for (int i = 0; i < TeamColorManager.instance.maxTextureNum; i++)
            {
                TeamColorManager.texture[i] = Resources.Load("FLAGS/Flag_" + i) as UnityEngine.Texture;
            }
        }
    }
    public static UnityEngine.Texture GetTexture(int i)
    {
        if (!TeamColorManager.instance)
        {
            TeamColorManager.Init();
        }
        return TeamColorManager.texture[i];
    }
    public static int GetMaxTextureNum()
    {
        if (!TeamColorManager.instance)
        {
            TeamColorManager.Init();
        }
        return TeamColorManager.instance.maxTextureNum;
    }
    /// <summary>
    /// Linear search on the team field where the first match wins. It returns null when no entry
    /// has that team, and the Setup methods then leave the material untouched.
    /// </summary>
    public static FlagSetup GetSetup(eTeam team)
    {
        if (!TeamColorManager.instance)
        {
            TeamColorManager.Init();
        }
        FlagSetup result = null;
        for (int i = 0; i < TeamColorManager.instance.flagSetup.Length; i++)
        {
            FlagSetup setup = TeamColorManager.instance.flagSetup[i];
            if (setup.team == team)
            {
                result = setup;
                break;
            }
        }
        return result;
    }
    public static void SetupMaterial(eTeam team, Material m)
    {
        if (!TeamColorManager.instance)
        {
            TeamColorManager.Init();
        }
        FlagSetup setup = TeamColorManager.GetSetup(team);
        if (setup == null)
        {
            return;
        }
        // Flag materials get the three colors in stored order, plus the flag texture chosen by
        // textureNum.
        m.SetColor("_Color1", setup.color1);
        m.SetColor("_Color2", setup.color2);
        m.SetColor("_Color3", setup.color3);
        m.SetTexture("_MainTex", TeamColorManager.texture[setup.textureNum]);
    }
    public static void SetupMaterialColors(eTeam team, Material m)
    {
        if (!TeamColorManager.instance)
        {
            TeamColorManager.Init();
        }
        FlagSetup setup = TeamColorManager.GetSetup(team);
        if (setup == null)
        {
            return;
        }
        // Clothes use the colors rotated by one: color2, color3 and color1 go to _Color1, _Color2
        // and _Color3. No texture is set.
        m.SetColor("_Color1", setup.color2);
        m.SetColor("_Color2", setup.color3);
        m.SetColor("_Color3", setup.color1);
    }
    public static void SetupMaterialHorse(eTeam team, Material m)
    {
        if (!TeamColorManager.instance)
        {
            TeamColorManager.Init();
        }
        FlagSetup setup = TeamColorManager.GetSetup(team);
        if (setup == null)
        {
            return;
        }
        // Horse materials take only color1 and color3, and no texture.
        m.SetColor("_Color1", setup.color1);
        m.SetColor("_Color2", setup.color3);
    }
    public static FlagSetup GetColors(int race)
    {
        if (!TeamColorManager.instance)
        {
            TeamColorManager.Init();
        }
        // Indexes flagSetup by the enum value instead of searching the team field as GetSetup
        // does, so the array order must match the enum values.
        return TeamColorManager.instance.flagSetup[(int)TeamColorManager.raceIndex[race]];
    }
    public static void ChangeColor(int race, UnityEngine.Color color1, UnityEngine.Color color2, UnityEngine.Color color3, int textureNum)
    {
        if (!TeamColorManager.instance)
        {
            TeamColorManager.Init();
        }
        // FlagSetup is a reference type, since GetSetup can return null, so setting its fields
        // updates the instance's array entry directly.
        FlagSetup flagSetup = TeamColorManager.instance.flagSetup[(int)TeamColorManager.raceIndex[race]];
        flagSetup.color1 = color1;
        flagSetup.color2 = color2;
        flagSetup.color3 = color3;
        flagSetup.textureNum = textureNum;
        // Player is notified only after all four fields are set.
        Player.RaiseChangesCounter();
    }
    public static void ClearAllMembers()
    {
        if (!TeamColorManager.instance)
        {
            return;
        }
        UnityEngine.GameObject go = TeamColorManager.instance.gameObject;
        // The instance is cleared before Destroy, which Unity defers to the end of the frame. The
        // Init call afterwards therefore sees no instance and builds a fresh copy with the
        // prefab's colors.
        TeamColorManager.instance = null;
        UnityEngine.Object.Destroy(go);
        TeamColorManager.Init();
    }
    public static JSONObject GetSave()
    {
        if (!TeamColorManager.instance)
        {
            TeamColorManager.Init();
        }
        JSONObject save = new JSONObject(JSONObject.Type.OBJECT);
        // The format is the count followed by @, then four @-terminated fields per race in
        // raceIndex order: color1, color2, color3 and textureNum. With 4 races that makes 17
        // fields plus the trailing @, for example 4@4999@0@...@2@.
        string str = string.Empty + TeamColorManager.raceIndex.Length + "@";
        for (int i = 0; i < TeamColorManager.raceIndex.Length; i++)
        {
            FlagSetup flagSetup = TeamColorManager.instance.flagSetup[(int)TeamColorManager.raceIndex[i]];
            str = str + TeamColorManager.Color2String(flagSetup.color1) + "@";
            str = str + TeamColorManager.Color2String(flagSetup.color2) + "@";
            str = str + TeamColorManager.Color2String(flagSetup.color3) + "@";
            str = str + flagSetup.textureNum + "@";
        }
        save.AddField("FS", str);
        return save;
    }
    public static void LoadSave(JSONObject save)
    {
        if (!TeamColorManager.instance)
        {
            TeamColorManager.Init();
        }
        if (!save)
        {
            return;
        }
        string str = string.Empty;
        save.GetField(ref str, "FS");
        string[] parts = str.Split(new char[]
        {
            '@'
        });
        // Fewer than five parts cannot hold the count plus one race's four fields, so such a
        // string is ignored and the current colors stay. The trailing @ makes Split yield one
        // extra empty part.
        if (parts.Length < 5)
        {
            return;
        }
        // At most min(count, raceIndex.Length) races are read. int.Parse throws on a non-numeric
        // field, so a damaged string raises an exception here.
        int count = int.Parse(parts[0]);
        for (int i = 0; i < count && i < TeamColorManager.raceIndex.Length; i++)
        {
            FlagSetup flagSetup = TeamColorManager.instance.flagSetup[(int)TeamColorManager.raceIndex[i]];
            // Race i's fields begin after the count, at 1 + 4i. Race 0 uses parts 1 to 4 and race
            // 1 uses parts 5 to 8.
            int first = 1 + i * 4;
            flagSetup.color1 = TeamColorManager.String2Color(parts[first]);
            flagSetup.color2 = TeamColorManager.String2Color(parts[first + 1]);
            flagSetup.color3 = TeamColorManager.String2Color(parts[first + 2]);
            flagSetup.textureNum = int.Parse(parts[first + 3]);
        }
    }
    public static string Color2String(UnityEngine.Color c)
    {
        // Each channel is scaled to 0..99, truncated and packed as decimal digit pairs: r in the
        // units, g in the hundreds, b in the ten-thousands. For example, (1, 0.5, 0) gives r=99,
        // g=49, b=0 and the string 4999. Alpha is not stored.
        int r = (int)(c.r * 99f);
        int g = (int)(c.g * 99f);
        int b = (int)(c.b * 99f);
        g *= 100;
        b *= 10000;
        int i = r + g + b;
        return string.Empty + i;
    }
    public static UnityEngine.Color String2Color(string s)
    {
        // Unpacks the digit pairs in the same order with % 100 and / 100. 4999 gives r=99, g=49,
        // b=0, which becomes (1, 0.495, 0) with alpha 1, so precision is about 1/99 per channel.
        int packed = int.Parse(s);
        float r = packed % 100;
        packed /= 100;
        float g = packed % 100;
        packed /= 100;
        float b = packed % 100;
        return new UnityEngine.Color(r / 99f, g / 99f, b / 99f);
    }
    public new void Main()
    {
    }
}
