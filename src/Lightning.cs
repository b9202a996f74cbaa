/*
 * Plays a randomly chosen clip when the sound volume is above 0.1. Each frame it reads the
 * gradient at the elapsed fraction of its lifetime to tint the material and set the light
 * intensity, and it copies CameraMove.t's rotation. Once the lifetime passes, it hides the light
 * and renderer.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Lightning : MonoBehaviour
{
    public Gradient g;
    public GradientColorKey[] gck;
    public GradientAlphaKey[] gak;
    private float maxTime = 0.8f;
    private float time;
    public AudioClip[] clip;
    public Light pLight;

    IEnumerator Start()
    {
        // Each flash gets a different lifetime: 0.8 scaled by 0.8 to 1.2 gives 0.64 to 0.96
        // seconds.
        maxTime *= Random.Range(0.8f, 1.2f);
        Destroy(gameObject, 5);
        AudioSource audios = GetComponent(typeof(AudioSource)) as AudioSource;
        if (audios)
        {
            if (!(MUI_data.GetFloat(eSlider.SOUND_VOL) <= 0.1f))
            {
                audios.clip = clip[Random.Range(0, clip.Length)];
                audios.volume = MUI_data.GetFloat(eSlider.SOUND_VOL);
                audios.Play();
            }
        }
        yield return new WaitForSeconds(0.6f);
    }

    void Update()
    {
        time += Time.deltaTime;
        if (time > maxTime)
        {
            pLight.enabled = false;
            renderer.enabled = false;
            // This removes only the component; the five-second Destroy in Start removes the
            // object.
            Destroy(this);
        }
        else
        {
            Color a = g.Evaluate(time / maxTime);
            renderer.material.SetColor("_TintColor", a * 0.5f);
            pLight.intensity = 2 * (a.g);
            transform.rotation = CameraMove.t.rotation;
        }
    }
}
