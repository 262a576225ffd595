using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Health perk button, capped at 50 points. Each point raises ventajas.sumadorDeVida and adds to
/// the player's maximum health.
/// </summary>
public class ComprarVida : MonoBehaviour
{
    public Ventajas ventajas; // Referencia al script Ventajas
    public PlayerLevels playerLevels; // Referencia al script PlayerLevels
    public TextMeshProUGUI puntosInvertidosTexto; // Referencia al texto que muestra los puntos invertidos en vida
    public int costoPuntoDeVentaja = 1;
    private int puntosInvertidos = 0; // Variable para almacenar los puntos invertidos
  

    void Start()
    {
        Button botonComprarVida = GetComponent<Button>();

        if (botonComprarVida != null && ventajas != null && playerLevels != null && puntosInvertidosTexto != null)
        {
            // Verificar si ya hay un listener asignado antes de agregar uno nuevo
            if (botonComprarVida.onClick.GetPersistentEventCount() == 0)
            {
                // Asignar la función Comprar al evento onClick del botón
                botonComprarVida.onClick.AddListener(OnButtonClick);
            }
        }
        else
        {
            Debug.LogError("No se encontró algún componente necesario o las referencias a Ventajas o PlayerLevels no están asignadas.");
        }

       
    }

    // Método que se llama cuando se hace clic en el botón
    public void OnButtonClick()
    {


        // There is no else branch, so a click at the cap or with fewer points than the cost does nothing.
        if (puntosInvertidos < 50 && playerLevels.PuntosDeVentaja >= costoPuntoDeVentaja)
        {
            // Incrementar el sumador de vida en 1
            ventajas.sumadorDeVida++;


            playerLevels.PuntosDeVentaja -= costoPuntoDeVentaja;

            puntosInvertidos++;

            // Actualizar el texto que muestra los puntos invertidos en vida
            if (puntosInvertidosTexto != null)
            {
                puntosInvertidosTexto.text = puntosInvertidos.ToString();
            }

            // The PlayerHealth component is looked up on every purchase, and the next line throws
            // if none exists in the scene.
            PlayerHealth playerHealth = FindObjectOfType<PlayerHealth>();

            // The argument 2 is passed on every purchase.
            playerHealth.UpdateMaxHealth(2); // Asumiendo que cada punto aumenta 2 unidades la vida

            // Imprimir en el Debug Log
            Debug.Log("Puntos invertidos en vida: " + puntosInvertidos.ToString());
        }
    }
}
