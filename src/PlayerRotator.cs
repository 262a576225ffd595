using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Aims the player with the attack joystick and shows the aim line of the first active weapon only
/// while aiming.
/// </summary>
public class PlayerRotator : MonoBehaviour
{
    [SerializeField] private JoystickAtaque _rotationJoystick;
    [SerializeField] private List<Shoot> shootScripts; // Lista de scripts Shoot

    private bool isRotating = false;
    private bool joystickReleased = true;
    private float shotCooldown = 0.8f; // Tiempo de espera entre disparos
    private float timeSinceLastShot = 0f;

    void Update()
    {
        RotatePlayer();
    }

    void RotatePlayer()
    {
        // Obtener la entrada del joystick de rotación
        float horizontal = _rotationJoystick.Horizontal;
        float vertical = _rotationJoystick.Vertical;

        // Verificar si hay entrada del joystick
        isRotating = Mathf.Abs(horizontal) > 0.1f || Mathf.Abs(vertical) > 0.1f;

        // Obtener el GameObject activo de la lista de scripts Shoot
        Shoot activeShootScript = GetActiveShootScript();
        GameObject lineObject = activeShootScript ? activeShootScript.lineObject : null;

        // Rotar el personaje si se está usando el joystick de rotación
        if (isRotating)
        {
            // Crear una dirección a partir de la entrada del joystick
            Vector3 direction = new Vector3(horizontal, 0f, vertical);

            // Calcular la posición del punto objetivo en relación con el personaje
            Vector3 targetPosition = transform.position + direction;

            // Rotar hacia la posición del punto objetivo
            transform.LookAt(targetPosition);

            // Mostrar el objeto de línea
            if (lineObject != null)
            {
                MeshRenderer lineRenderer = lineObject.GetComponent<MeshRenderer>();
                if (lineRenderer != null)
                {
                    lineRenderer.enabled = true;
                }
            }

            // Restablecer el estado del joystick liberado
            joystickReleased = false;
        }
        else
        {
            // Ocultar el objeto de línea
            if (lineObject != null)
            {
                MeshRenderer lineRenderer = lineObject.GetComponent<MeshRenderer>();
                if (lineRenderer != null)
                {
                    lineRenderer.enabled = false;
                }
            }
        }
    }

    // Método para obtener el script Shoot del primer GameObject activo
    private Shoot GetActiveShootScript()
    {
        // Order in the list decides priority; only the first active weapon's line is shown.
        foreach (Shoot script in shootScripts)
        {
            if (script.gameObject.activeInHierarchy)
            {
                return script;
            }
        }
        return null;
    }
}
