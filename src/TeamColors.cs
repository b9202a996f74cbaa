using Boo.Lang.Runtime;
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class TeamColors : MonoBehaviour
{
    public eMat type = eMat.flag;
    private Team team;
    [NonSerialized]
    private static TeamColors[] ar;
    public IEnumerator Start()
    {
        this.team = null;
        Transform parent = base.transform;
        while (parent && !this.team)
        {
            this.team = (Team)((GameObject)parent.gameObject).GetComponent(typeof(Team));
            parent = parent.parent;
        }
        if (!this.team)
        {
            Debug.Log(RuntimeServices.op_Addition("Team not found",((UnityEngine.GameObject)base.gameObject).name));
            UnityEngine.Object.Destroy(this);
            yield break;
        }
        TeamColors.Add(this);
        yield return null;
        this.UpdateColorsLocal();
    }
    public static void Add(TeamColors tc)
    {
        if (TeamColors.ar == null)
        {
            TeamColors.ar = new TeamColors[1024];
        }
        TeamColors[] array = TeamColors.ar;
        for (int i = 0; i < array.Length; i++)
        {
            if (!array[i])
            {
                array[i] = tc;
                break;
            }
        }
    }
    public static void UpdateColors()
    {
        if (TeamColors.ar == null)
        {
            return;
        }
        TeamColors[] array = TeamColors.ar;
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i])
            {
                array[i].UpdateColorsLocal();
            }
        }
    }
    public void UpdateColorsLocal()
    {
        if (this.type == eMat.clothes)
        {
            TeamColorManager.SetupMaterialColors(this.team.team, base.renderer.material);
            return;
        }
        if (this.type == eMat.horse)
        {
            TeamColorManager.SetupMaterialHorse(this.team.team, base.renderer.material);
            return;
        }
        TeamColorManager.SetupMaterial(this.team.team, base.renderer.material);
    }
    public new void Main()
    {
    }
}
