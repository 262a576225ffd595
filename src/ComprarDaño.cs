using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Damage perk button. Each purchase spends costoPuntoDeVentaja and adds one point, which Bullet
/// uses as the exponent of the damage multiplier.
/// </summary>
public class ComprarDaño : MonoBehaviour
{
    public Ventajas ventajas; // Referencia al script Ventajas
    public PlayerLevels playerLevels; // Referencia al script PlayerLevels
    public TextMeshProUGUI puntosInvertidosTexto; // Referencia al texto que muestra los puntos invertidos en daño
    public int costoPuntoDeVentaja = 1;
    private int puntosInvertidos = 0; // Variable para almacenar los puntos invertidos

    void Awake()
    {
        // Si no se asignan estas referencias desde el inspector, las obtengo aquí
        ventajas = FindObjectOfType<Ventajas>();
        playerLevels = FindObjectOfType<PlayerLevels>();

        // Verificar si se encontraron los componentes necesarios
        if (ventajas == null)
        {
            Debug.LogError("No se encontró el script Ventajas en la escena.");
        }

        if (playerLevels == null)
        {
            Debug.LogError("No se encontró el script PlayerLevels en la escena.");
        }
    }

    void Start()
    {
        Button botonComprarDaño = GetComponent<Button>();
        if (botonComprarDaño != null && ventajas != null && playerLevels != null && puntosInvertidosTexto != null)
        {
            // Verificar si ya hay un listener asignado antes de agregar uno nuevo
            if (botonComprarDaño.onClick.GetPersistentEventCount() == 0)
            {
                // Asignar la función Comprar al evento onClick del botón
                botonComprarDaño.onClick.AddListener(OnButtonClick);
            }

            Debug.Log("Button listener agregado correctamente.");
        }
        else
        {
            Debug.LogError("No se encontró algún componente necesario o las referencias a Ventajas o PlayerLevels no están asignadas.");
        }
    }

    // Método que se llama cuando se hace clic en el botón
    public void OnButtonClick()
    {
        Comprar();
    }

    public void Comprar()
    {


        // The cap is 80 points, and the points held must cover the cost.
        if (puntosInvertidos < 80 && playerLevels.PuntosDeVentaja >= costoPuntoDeVentaja)
        {

            // Restar los puntos de ventaja necesarios
            playerLevels.PuntosDeVentaja -= costoPuntoDeVentaja;

            puntosInvertidos++;

            if (puntosInvertidosTexto != null)
            {
                puntosInvertidosTexto.text = puntosInvertidos.ToString();
            }

            Debug.Log("Puntos invertidos en daño: " + puntosInvertidos.ToString());
        }
        else
        {
            Debug.LogWarning("No se pueden invertir más puntos o no hay suficientes puntos de ventaja.");
        }
    }

    // Método para obtener el número de puntos invertidos
    public int GetPuntosInvertidos()
    {
        // Read by every Bullet every frame to compute its damage.
        return puntosInvertidos;
    }
}
