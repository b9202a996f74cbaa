/*
 * Waits four frames, marks the cell under itself as owned by its nation, then destroys its own
 * game object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class WorldmapNation : MonoBehaviour {

  public eNation nation;

  public IEnumerator Start() {
    yield return null;
    yield return null;
    yield return null;
    yield return null;
    Vector3  mPos  = Map.World2Cube(transform.position);
    Worldmap.SetNation(mPos, nation);
    Destroy(this.gameObject);
  }
}
