using UnityEngine;

/// <summary>
/// Follow camera that keeps a fixed offset and a fixed rotation, and pulls the player back toward
/// the view center when they drift near the screen edge.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public Transform jugador; // Referencia al transform del jugador
    public Vector3 offset = new Vector3(0f, 2f, -5f); // Desplazamiento de la cámara
    /// <summary>
    /// SmoothDamp smooth time in seconds; larger values make the camera lag further behind.
    /// </summary>
    public float suavidad = 0.3f; // Suavidad del movimiento de la cámara
    private Vector3 velocidadSuavizada; // Variable para almacenar la velocidad de movimiento

    private Quaternion rotacionOriginal;

    void Start()
    {
        rotacionOriginal = transform.rotation;
    }

    void Update()
    {
        // Calcula la posición deseada de la cámara
        Vector3 posicionDeseada = jugador.position + offset;

        // Utiliza Vector3.SmoothDamp para aplicar una transición suave al cambio de posición
        Vector3 posicionSuavizada = Vector3.SmoothDamp(transform.position, posicionDeseada, ref velocidadSuavizada, suavidad);

        // Establece la posición de la cámara suavizada
        transform.position = posicionSuavizada;

        // Restores the rotation from Start every frame, so the camera never rotates.
        transform.rotation = rotacionOriginal;

        // Asegúrate de mantener siempre al jugador centrado en la vista
        MantenerJugadorCentrado();

    }

    /// <summary>
    /// Moves the player instead of the camera when the player is outside the middle 80% of the
    /// viewport on either axis.
    /// </summary>
    void MantenerJugadorCentrado()
    {
        // Calcula la posición del jugador en la pantalla
        Vector3 posicionJugadorEnPantalla = Camera.main.WorldToViewportPoint(jugador.position);

        // Si el jugador no está cerca del centro horizontal de la pantalla, ajusta su posición horizontal
        if (posicionJugadorEnPantalla.x < 0.1f || posicionJugadorEnPantalla.x > 0.9f ||
            posicionJugadorEnPantalla.y < 0.1f || posicionJugadorEnPantalla.y > 0.9f)
        {
            // Obtiene el punto del centro de la vista a la profundidad del jugador
            Vector3 centroCamara = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, posicionJugadorEnPantalla.z));

            // Calcula la nueva posición del jugador
            Vector3 nuevaPosicionJugador = new Vector3(
                centroCamara.x,
                jugador.position.y,
                centroCamara.z
            );

            // Actualiza la posición del jugador
            jugador.position = nuevaPosicionJugador;
        }
    }
}
