using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the door once, the first frame every monitored object is inactive or destroyed; an empty
/// list counts as all inactive, so the door opens on the first frame.
/// </summary>
public class OpenDoor : MonoBehaviour
{
    public List<GameObject> objectsToMonitor; // Lista de objetos a monitorear
    public Animator doorAnimator;
    public string animationTriggerName = "Open";
    public AudioClip openDoorSound;
    public float volumeMultiplier = 2f;
    private bool doorOpened = false;

    private void Update()
    {
        // Inicializa la verificación de estados activos
        bool allInactive = true;

        // Verifica cada objeto en la lista
        foreach (GameObject obj in objectsToMonitor)
        {
            if (obj != null && obj.activeInHierarchy)
            {
                allInactive = false;
                break;
            }
        }

        // Si todos los objetos están inactivos y la puerta no se ha abierto
        if (allInactive && !doorOpened)
        {
            // Dispara el trigger de la animación
            doorAnimator.SetTrigger(animationTriggerName);

            // Reproduce el sonido de la puerta
            GameObject tempAudioSource = new GameObject("TempAudio");
            AudioSource audioSource = tempAudioSource.AddComponent<AudioSource>();
            audioSource.clip = openDoorSound;
            // The engine applies AudioListener.volume itself; a multiplier above 1 acts as 1 and
            // cannot make the sound louder than full volume.
            audioSource.volume = Mathf.Clamp01(volumeMultiplier);
            audioSource.Play();

            // Set before Destroy so the door never triggers again, even though the list stays all
            // inactive afterwards.
            doorOpened = true;
            Destroy(tempAudioSource, openDoorSound.length);
        }
    }
}
