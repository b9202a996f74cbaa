/*
 * Logs an error naming the object whenever this component gets disabled.
 */
using System;
using UnityEngine;

[Serializable]
public class Track_Disable : MonoBehaviour
{
    public void OnDisable()
    {
        Debug.LogError("Tracked Disable on :" + gameObject.name);
    }
    public new void Main()
    {
    }
}
