/*
 * Paints team colors onto the materials of objects that sit under a Team. In Start each component
 * walks up its parents to find its Team and registers itself in a shared fixed-size array, then
 * paints its material one frame later. UpdateColors repaints every registered component.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class TeamColors : MonoBehaviour
{
    /// <summary>
    /// Chooses which TeamColorManager routine UpdateColorsLocal calls: clothes, horse, or the flag
    /// routine for any other value.
    /// </summary>
    public eMat type = eMat.flag;
    private Team team;
    [NonSerialized]
    private static TeamColors[] ar;
    public IEnumerator Start()
    {
        this.team = null;
        Transform parent = base.transform;
        // Checks this object first and then each ancestor, stopping at the first Team found.
        while (parent && !this.team)
        {
            this.team = (Team)parent.gameObject.GetComponent(typeof(Team));
            parent = parent.parent;
        }
        if (!this.team)
        {
            Debug.Log("Team not found" + gameObject.name);
            // Without a Team there is nothing to color by, so the component removes itself and
            // never registers.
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
            // There are 1024 fixed slots. A component takes the first empty slot, and destroyed
            // components count as empty under Unity's null check. If every slot is full, the
            // component is silently left unregistered.
            TeamColors.ar = new TeamColors[1024];
        }
        for (int i = 0; i < TeamColors.ar.Length; i++)
        {
            if (!TeamColors.ar[i])
            {
                TeamColors.ar[i] = tc;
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
        for (int i = 0; i < TeamColors.ar.Length; i++)
        {
            if (TeamColors.ar[i])
            {
                TeamColors.ar[i].UpdateColorsLocal();
            }
        }
    }
    public void UpdateColorsLocal()
    {
        // renderer.material gives this renderer its own material instance, so team colors do not
        // spread to other objects that share the asset.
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
