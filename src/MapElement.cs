/*
 * Writes this object's footprint into the map grid. After four frames it rounds its position to a
 * hex and sets that hex's type, plus optional rock, road, shadow and armor. With mRight it does
 * the same, except armor, for the hex 5 units to its left.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MapElement : MonoBehaviour
{
    public  bool mRight = false;
    public  eMapObject mapObject = eMapObject.wall;
    public  bool shadow = true;
    public  float shadowVal = 0.1f;
    public  bool rock = false;
    public  bool road = false;
    public  int armorPercent = 0;

    IEnumerator Start()
    {
        // The waits let Map.Start allocate the grid and set its instance first.
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        Vector3 mPos = Map.World2Cube(transform.position);
        Map.Set(mPos, mapObject);
        if(rock) Map.SetRock(mPos);
        if(road) Map.SetRoad(mPos);
        if(shadow) Map.SetShadow(mPos, shadowVal);
        if(armorPercent > 0) Map.SetArmor(mPos, armorPercent);
        if(mRight) {
            mPos = Map.World2Cube(transform.position - transform.right * 5);
            Map.Set(mPos, mapObject);
            if(rock) Map.SetRock(mPos);
            if(road) Map.SetRoad(mPos);
            if(shadow) Map.SetShadow(mPos, shadowVal);
        }
    }
}
