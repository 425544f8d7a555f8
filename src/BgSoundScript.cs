/*
 * Keeps this object alive across scene loads and plays one of the two background tracks, s_bg or
 * s_bg2, stopping the other; whichever of the two is silent when Start runs is the one that
 * starts.
 */
using UnityEngine;

public class BgSoundScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        // If s_bg is already playing, the s_bg2 branch takes over.
        if (!GameObject.Find("s_bg").GetComponent<AudioSource>().isPlaying)
        {
            GameObject.Find("s_bg").GetComponent<AudioSource>().Play();
            GameObject.Find("s_bg2").GetComponent<AudioSource>().Stop();

        }
        else
        {
            if (!GameObject.Find("s_bg2").GetComponent<AudioSource>().isPlaying)
            {
                GameObject.Find("s_bg2").GetComponent<AudioSource>().Play();
                GameObject.Find("s_bg").GetComponent<AudioSource>().Stop();

            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
