/*
 * Waits four frames so the map arrays exist, then writes its field type into the cell under its
 * own position.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class WorldmapElement : MonoBehaviour {

  public eField mapObject = eField.empty;

  public IEnumerator Start() {
    yield return null;
    yield return null;
    yield return null;
    yield return null;
    Vector3  mPos  = Map.World2Cube(transform.position);
    int  i  = (int) mapObject;
    Map.Set(mPos, (eMapObject)i);
  }
}
