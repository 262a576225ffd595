using UnityEngine;

/// <summary>
/// Joystick movement along the character's facing direction with simple gravity.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class PlayerMovement : MonoBehaviour
{
    private CharacterController characterController;
    public float velocidad = 5f;       // Velocidad de movimiento horizontal
    public float gravedad = 20f;       // Fuerza de la gravedad
    private float velocidadY = 0f;     // Velocidad vertical actual

    private Animator animator;

    // Referencia al joystick
    public Joystick joystick;

    // Velocidad de rotación
    public float velocidadRotacion = 3f;
    
    void Start()
    {
        characterController = GetComponent<CharacterController>();
        animator = GetComponent<Animator>();
        // Solo si no se asignó un joystick en el inspector
        if (joystick == null)
        {
            joystick = GetComponent<Joystick>();
        }
    }

    void Update()
    {
        MoverConMando();
        AplicarGravedad();
    }

    void MoverConMando()
    {
        // Obtener entrada del joystick para movimiento horizontal y vertical
        float horizontal = joystick.Horizontal;
        float vertical = joystick.Vertical;

        // Crear vector de movimiento basado en la entrada del joystick
        Vector3 direccion = new Vector3(horizontal, 0f, vertical).normalized;

        // Si hay alguna entrada en el joystick para mover el personaje
        if (direccion.magnitude >= 0.1f)
        {
            // Calcular el ángulo hacia el que se quiere mover el personaje
            float angle = Mathf.Atan2(direccion.x, direccion.z) * Mathf.Rad2Deg;
            // Rotar suavemente hacia la nueva dirección, considerando la velocidad de rotación
            float targetAngle = Mathf.SmoothDampAngle(transform.eulerAngles.y, angle, ref velocidadRotacion, 0.1f);
            transform.rotation = Quaternion.Euler(0f, targetAngle, 0f);
            characterController.Move(transform.forward * velocidad * Time.deltaTime); // Mover hacia adelante
            animator.SetBool("IsRunning", true); // Establecer la animación de correr
        }
        else
        {
            animator.SetBool("IsRunning", false); // Detener la animación de correr si no hay entrada en el joystick
        }
    }

    void AplicarGravedad()
    {
        if (!characterController.isGrounded) // Si el personaje no está en el suelo
        {
            velocidadY -= gravedad * Time.deltaTime; // Aumentar la velocidad de caída con la gravedad
            characterController.Move(new Vector3(0, velocidadY, 0) * Time.deltaTime); // Aplicar la gravedad
        }
        else // Si el personaje está en el suelo
        {
            // A small downward value on the ground keeps the controller pressed onto the floor so
            // isGrounded stays true.
            velocidadY = -0.5f; // Resetear la velocidad vertical al aterrizar para evitar caídas continuas
        }
    }
}
