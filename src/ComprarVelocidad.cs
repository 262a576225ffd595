using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Speed perk button, capped at 30 points.
/// </summary>
public class ComprarVelocidad : MonoBehaviour
{
    public Ventajas ventajas; // Referencia al script Ventajas
    public PlayerLevels playerLevels;
    public TextMeshProUGUI textNivelVelocidad;
    public int costoPuntoDeVentaja = 1;

    /// <summary>
    /// Public so other scripts can read the speed level from it.
    /// </summary>
    public int puntosInvertidos = 0;


    void Start()
    {
        // Obtener el componente Button
        Button button = GetComponent<Button>();

        // Verificar si el componente Button está asignado
        if (button != null && ventajas != null)
        {
            // Agregar un listener al evento onClick del botón
            button.onClick.AddListener(OnButtonClick);
        }
        else
        {
            Debug.LogError("El componente Button o Ventajas no está asignado.");
        }
    }

    // Método que se llama cuando se hace clic en el botón
    void OnButtonClick()
    {
        Comprar();
    }

    public void Comprar()
    {
        // playerLevels is not checked in Start; this line throws if it is unassigned.
        if (puntosInvertidos < 30 && playerLevels.PuntosDeVentaja >= costoPuntoDeVentaja)
        {
            // Restar los puntos de ventaja necesarios
            playerLevels.PuntosDeVentaja -= costoPuntoDeVentaja;
            puntosInvertidos++;

            textNivelVelocidad.text = puntosInvertidos.ToString();


        }
        else
        {
            Debug.Log("No hay suficientes puntos de habilidad.");
        }
    }

}
