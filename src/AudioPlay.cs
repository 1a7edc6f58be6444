/*
 * Plays the game's four sound effects through one persistent AudioSource, keeping the first
 * instance across scene loads and destroying later copies.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioPlay : MonoBehaviour
{
    [SerializeField] AudioClip clickClip;
    [SerializeField] AudioClip wrongClip;
    [SerializeField] AudioClip rightClip;
    [SerializeField] AudioClip timeOutClip;
    public AudioSource myAudio = null;

    public static AudioPlay Inst;

    void Awake()
    {
        if (Inst == null)
        {
            Inst = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Inst != this)
            Destroy(gameObject);
    }

    void Start()
    {
        // RequireComponent guarantees the AudioSource exists; the Play methods need Start to have
        // run first.
        myAudio = GetComponent<AudioSource>();
    }

    public void PlayClick()
    {
        // PlayOneShot lets clips overlap instead of cutting off one that is already playing.
        myAudio.PlayOneShot(clickClip);
    }
    public void PlayWrong()
    {
        myAudio.PlayOneShot(wrongClip);
    }
    public void PlayRight()
    {
        myAudio.PlayOneShot(rightClip);
    }
    public void PlayTimeOut()
    {
        myAudio.PlayOneShot(timeOutClip);
    }
}
