using UnityEngine;

/// <summary>
/// Trap that explodes once when the player touches it.
/// </summary>
public class ExplosionOnTrigger : MonoBehaviour
{
    public GameObject explosionPrefab; // Referencia al prefab de la explosión
    public AudioClip explosionSound; // Sonido de la explosión

    private Collider _collider;
    private MeshRenderer _meshRenderer;
    private bool _hasExploded = false;
    private AudioSource _audioSource;

    private void Start()
    {
        // Obtengo referencias a los componentes Collider y MeshRenderer
        _collider = GetComponent<Collider>();
        _meshRenderer = GetComponent<MeshRenderer>();
        _audioSource = GetComponent<AudioSource>();

        // The object must have an AudioSource, or this line throws.
        _audioSource.clip = explosionSound;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Verifico si el objeto que colisiona tiene la etiqueta "Player"
        if (other.CompareTag("Player") && !_hasExploded)
        {
            // Instancio el prefab de la explosión
            Instantiate(explosionPrefab, transform.position, transform.rotation);

            _audioSource.Play();

            // Oculto el Collider y el MeshRenderer
            _collider.enabled = false;
            // The object stays alive for 10 seconds after hiding so the explosion sound can finish
            // playing.
            _meshRenderer.enabled = false;

            // Marco que ya se ha realizado la explosión
            _hasExploded = true;

           

            Destroy(gameObject, 10f);

        }
    }
}
