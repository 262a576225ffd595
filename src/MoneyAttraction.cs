using UnityEngine;

/// <summary>
/// Flies toward the player with speed that grows over time, hides on contact and is destroyed 2 s
/// later.
/// </summary>
public class MoneyAttraction : MonoBehaviour
{
    public ParticleSystem particlesSystem; // Referencia al sistema de partículas
    public float initialMoveSpeed = 5f; // Velocidad de movimiento inicial
    public float speedMultiplier = 1.1f; // Multiplicador de velocidad por segundo
    public string playerTag = "Player"; // Etiqueta para identificar al jugador

    private Transform playerTransform;
    private bool hasCollided = false;
    private float moveSpeed;

    void Start()
    {
        // Encuentra el objeto con la etiqueta especificada y obtén su Transform
        GameObject playerObject = GameObject.FindGameObjectWithTag(playerTag);

        if (playerObject != null)
        {
            playerTransform = playerObject.transform;
        }
        else
        {
            Debug.LogError("No se encontró el objeto con la etiqueta '" + playerTag + "'. Asegúrate de que el jugador tenga la etiqueta correcta.");
        }

        moveSpeed = initialMoveSpeed;

        // The speed is multiplied every 0.3 s, starting immediately, so it grows geometrically.
        // For example, 5 × 1.1 after ten steps is about 13.
        InvokeRepeating("MultiplySpeed", 0f, 0.3f);
    }

    private void MultiplySpeed()
    {
        if (!hasCollided)
        {
            moveSpeed *= speedMultiplier;
        }
    }

    void FixedUpdate()
    {
        // Mueve el objeto hacia el jugador solo si no ha colisionado
        if (!hasCollided && playerTransform != null)
        {
            Vector3 direction = playerTransform.position - transform.position;
            // Moves a fixed distance per physics step along the direction to the player. At zero
            // distance the normalized vector is zero, so it stays put.
            transform.position += direction.normalized * moveSpeed * Time.fixedDeltaTime;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Verifica si el objeto con el que colisionamos tiene la etiqueta especificada
        if (other.CompareTag(playerTag) && !hasCollided)
        {
            // Desactiva la malla del objeto
            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            if (meshRenderer != null)
            {
                meshRenderer.enabled = false;
            }

            // Desactiva el collider para evitar múltiples activaciones
            Collider objectCollider = GetComponent<Collider>();
            if (objectCollider != null)
            {
                objectCollider.enabled = false;
            }

            // Detiene el sistema de partículas
            if (particlesSystem != null)
            {
                particlesSystem.Stop();
            }

            // This flag stops both the movement and the speed growth, even though the repeating
            // call keeps firing until destruction.
            hasCollided = true;

            // Destruye el objeto GameObject después de un período de tiempo
            Destroy(gameObject, 2f);
        }
    }
}
