using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class Track_Disable : MonoBehaviour
{
    public void OnDisable()
    {
        Debug.LogError(RuntimeServices.op_Addition("Tracked Disable on :", ((UnityEngine.GameObject)base.gameObject).name));
    }
    public new void Main()
    {
    }
}
