/*
 * Gives the scene one audio controller other scripts reach through Instance. The volume methods
 * write exposed mixer parameters, PlayStart swaps the menu music for the gameplay track and wind
 * loop, and the muffle pair switches the mixer between two named snapshots.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour {

    public AudioMixer mixer;
    public static AudioManager Instance;

    public AudioSource PlayBGM;
    public AudioSource Breeze;
    public AudioSource MainMenuBGM;

    // Use this for initialization
    void Awake () {
        Instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    /// <summary>
    /// Controls the MainMenu slider
    /// </summary>
    public void ChangeBGMVolume(float volume)
    {
        mixer.SetFloat("BGMVolume", volume);
    }

    public void ChangeSFXVolume(float volume)
    {
        mixer.SetFloat("SFXVolume", volume);
    }

    public void PlayStart()
    {
        PlayBGM.Play();
        Breeze.Play();
        MainMenuBGM.Stop();
    }

    public void MuffleBGM()
    {
        // A zero transition time switches at once; GameManager.SetGameState calls this for every
        // state except Playing.
        mixer.FindSnapshot("Cinematic").TransitionTo(0);
    }

    public void UnmuffleBGM()
    {
        mixer.FindSnapshot("GamePlay").TransitionTo(0);
    }
}
