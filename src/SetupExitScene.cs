/*
 * On Start, sends SetSceneToLoad to this object with the base scene name, taken from the map when
 * fromMap is set.
 */
using UnityEngine;

[System.Serializable]
public class SetupExitScene : MonoBehaviour
{
    public bool fromMap = false;
    
    public virtual void Start ()
    {
        if (fromMap)    gameObject.SendMessage ("SetSceneToLoad", Player.GetBaseSceneNameFromMap ());
        else    gameObject.SendMessage ("SetSceneToLoad", Player.GetBaseSceneName ());
    }
}
