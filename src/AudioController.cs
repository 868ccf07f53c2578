using UnityEngine;

/// <summary>
/// Plays the game's sounds through one source, which UIController.SetSound enables and disables.
/// Clip 0 is the button click and clip 7 the coin.
/// </summary>
public class AudioController : MonoBehaviour {

    public static AudioController Instance;
    public AudioSource audio;
    public AudioClip[] Clip;
    void Awake() {
        Instance = this;
    }
    public void PlayAudio() {
        PlayAudio(Clip[0]);
    }
    public void PlayAudio(AudioClip clip) {
        audio.PlayOneShot(clip);
    }
}
