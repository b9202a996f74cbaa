using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class TeamColorManager : MonoBehaviour
{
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
        if (TeamColorManager.instance)
        {
            return;
        }
        if (TeamColorManager.IsDestroyed())
        {
            Debug.LogError("TeamColorManager.Init called after destroyed");
            return;
        }
        GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("_PARAMETERS/TeamColorManager") as GameObject);
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
        TeamColorManager.instance = (TeamColorManager)gameObject.GetComponent(typeof(TeamColorManager));
        if (TeamColorManager.texture == null)
        {
            TeamColorManager.texture = new UnityEngine.Texture[TeamColorManager.instance.maxTextureNum];
            for (int i = 0; i < TeamColorManager.instance.maxTextureNum; i++)
            {
                TeamColorManager.texture[i] = Resources.Load(RuntimeServices.op_Addition("FLAGS/Flag_", i)) as UnityEngine.Texture;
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
    public static FlagSetup GetSetup(eTeam team)
    {
        if (!TeamColorManager.instance)
        {
            TeamColorManager.Init();
        }
        FlagSetup flagSetup = null;
        FlagSetup[] array = TeamColorManager.instance.flagSetup;
        for (int i = 0; i < array.Length; i++)
        {
            FlagSetup flagSetup2 = array[i];
            if (flagSetup2.team == team)
            {
                flagSetup = flagSetup2;
                break;
            }
        }
        return flagSetup;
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
        m.SetColor("_Color1", setup.color1);
        m.SetColor("_Color2", setup.color3);
    }
    public static FlagSetup GetColors(int race)
    {
        if (!TeamColorManager.instance)
        {
            TeamColorManager.Init();
        }
        return TeamColorManager.instance.flagSetup[(int)TeamColorManager.raceIndex[race]];
    }
    public static void ChangeColor(int race, UnityEngine.Color color1, UnityEngine.Color color2, UnityEngine.Color color3, int textureNum)
    {
        if (!TeamColorManager.instance)
        {
            TeamColorManager.Init();
        }
        FlagSetup flagSetup = TeamColorManager.instance.flagSetup[(int)TeamColorManager.raceIndex[race]];
        flagSetup.color1 = color1;
        flagSetup.color2 = color2;
        flagSetup.color3 = color3;
        flagSetup.textureNum = textureNum;
        Player.RaiseChangesCounter();
    }
    public static void ClearAllMembers()
    {
        if (!TeamColorManager.instance)
        {
            return;
        }
        UnityEngine.GameObject gameObject = TeamColorManager.instance.gameObject;
        TeamColorManager.instance = null;
        UnityEngine.Object.Destroy(gameObject);
        TeamColorManager.Init();
    }
    public static JSONObject GetSave()
    {
        if (!TeamColorManager.instance)
        {
            TeamColorManager.Init();
        }
        JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
        string str = RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, TeamColorManager.raceIndex.Length), "@");
        for (int i = 0; i < TeamColorManager.raceIndex.Length; i++)
        {
            FlagSetup flagSetup = TeamColorManager.instance.flagSetup[(int)TeamColorManager.raceIndex[i]];
            str = RuntimeServices.op_Addition(str, RuntimeServices.op_Addition(TeamColorManager.Color2String(flagSetup.color1), "@"));
            str = RuntimeServices.op_Addition(str, RuntimeServices.op_Addition(TeamColorManager.Color2String(flagSetup.color2), "@"));
            str = RuntimeServices.op_Addition(str, RuntimeServices.op_Addition(TeamColorManager.Color2String(flagSetup.color3), "@"));
            str = RuntimeServices.op_Addition(str, RuntimeServices.op_Addition(flagSetup.textureNum, "@"));
        }
        jSONObject.AddField("FS", str);
        return jSONObject;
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
        string text = string.Empty;
        save.GetField(ref text, "FS");
        string[] array = text.Split(new char[]
        {
            "@"[0]
        });
        if (array.Length < 5)
        {
            return;
        }
        int num = int.Parse(array[0]);
        for (int i = 0; i < num && i < TeamColorManager.raceIndex.Length; i++)
        {
            FlagSetup flagSetup = TeamColorManager.instance.flagSetup[(int)TeamColorManager.raceIndex[i]];
            int num2 = 1 + i * 4;
            flagSetup.color1 = TeamColorManager.String2Color(array[num2]);
            flagSetup.color2 = TeamColorManager.String2Color(array[num2 + 1]);
            flagSetup.color3 = TeamColorManager.String2Color(array[num2 + 2]);
            flagSetup.textureNum = int.Parse(array[num2 + 3]);
        }
    }
    public static string Color2String(UnityEngine.Color c)
    {
        int num = (int)(c.r * 99f);
        int num2 = (int)(c.g * 99f);
        int num3 = (int)(c.b * 99f);
        num2 *= 100;
        num3 *= 10000;
        int i = num + num2 + num3;
        return RuntimeServices.op_Addition(string.Empty, i);
    }
    public static UnityEngine.Color String2Color(string s)
    {
        int num = int.Parse(s);
        float r = (float)(num % 100);
        num /= 100;
        float g = (float)(num % 100);
        num /= 100;
        float b = (float)(num % 100);
        return new UnityEngine.Color(r / 99f, g / 99f, b / 99f);
    }
    public new void Main()
    {
    }
}
