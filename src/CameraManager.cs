/*
 * Keeps a static reference to the most recently awakened instance and plays sound clips by name,
 * loading each from the Sounds folder and playing it through the attached AudioSource.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public static CameraManager root;
    private AudioSource audioSource;

    private void Awake()
    {
        root = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void playSound(string n)
    {
        audioSource.PlayOneShot(Library.LoadAsset<AudioClip>("Sounds/" + n));
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
