/*
 * Writes the fog settings into global shader values used by all materials, in Awake or in Start
 * depending on onAwake.
 */
using UnityEngine;

[System.Serializable]
public class SetupFog : MonoBehaviour
{
    public Color fogColor = Color.white;
    public float fogBase = -10;
    public float fogHeight = 1;
    public Texture fogTexture;
    public float fogUVMul = 1f;
    public bool onAwake = false;
    
    public virtual void Awake ()
    {
        if (onAwake)
            Setup ();
    }
    
    public virtual void Start ()
    {
        if (!onAwake)
            Setup ();
    }
    
    public virtual void Setup ()
    {
        // The UV scale is 0.008 times fogUVMul, so 2 gives 0.016, while the fog factor is always
        // 1.3.
        Shader.SetGlobalFloat ("_FogUV", 0.008f * fogUVMul);
        Shader.SetGlobalFloat ("_FogMul", 1.3f);
        Shader.SetGlobalColor ("_ColorFog", fogColor);
        Shader.SetGlobalFloat ("_FogBase", fogBase);
        Shader.SetGlobalFloat ("_FogHeight", fogHeight);
        Shader.SetGlobalTexture ("_FogTexture", fogTexture);
    }
}
