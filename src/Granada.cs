using UnityEngine;

/// <summary>
/// A grenade that explodes 3 s after it spawns, then stays hidden until it is destroyed 5 s later.
/// </summary>
public class Granada : MonoBehaviour
{
    public GameObject explosionPrefab;
    public AudioClip explosionSound;
    public float volumenExplosion = 1f;

    public GameObject radioDeExplosion; // Asegúrate de que este GameObject esté desactivado al menos al inicio.

    private Collider granadaCollider;
    private MeshRenderer granadaRenderer;

    void Start()
    {
        // Explotar uses both of these without null checks, so the object must have a Collider and
        // a MeshRenderer.
        granadaCollider = GetComponent<Collider>();
        granadaRenderer = GetComponent<MeshRenderer>();
        // The method is named by a string, so renaming Explotar silently stops the explosion.
        Invoke("Explotar", 3f);
    }

    void Explotar()
    {
        if (explosionPrefab != null)
        {
            Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        }

        if (explosionSound != null)
        {
            GameObject audioGameObject = new GameObject("ExplosionAudio");
            AudioSource audioSource = audioGameObject.AddComponent<AudioSource>();
            audioSource.clip = explosionSound;
            audioSource.volume = volumenExplosion;
            audioSource.Play();
            // The temporary audio object is removed exactly when the clip ends.
            Destroy(audioGameObject, explosionSound.length);
        }

        // Activar el radio de explosión
        if (radioDeExplosion != null)
        {
            radioDeExplosion.SetActive(true);
        }

        // Desactivar el collider y el renderer para que no se sigan detectando colisiones.
        granadaCollider.enabled = false;
        granadaRenderer.enabled = false;

        // Destruye la granada después de un breve retraso para dar tiempo a que la colisión sea detectada
        Destroy(gameObject, 5f);
    }
}
