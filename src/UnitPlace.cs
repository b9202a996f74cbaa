/*
 * Component with empty Start and Update; it does nothing at run time.
 */
using UnityEngine;

public class UnitPlace : MonoBehaviour 
{
 public void Start () 
 {}
 
 public void Update () 
 {}
}
