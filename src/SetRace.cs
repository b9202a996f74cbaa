/*
 * Sets the player's current race to this object's race on Click.
 */
using UnityEngine;

[System.Serializable]
public class SetRace : MonoBehaviour
{
    public eRace race;
    
    public virtual void Click ()
    {
        Player.SetCurrentRace(race);
    }
}
