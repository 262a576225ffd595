using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button that toggles between the perk menu and the pause menu.
/// </summary>
public class ControlMenuVentajas : MonoBehaviour
{
    public GameObject menuVentajas; // Referencia al Panel de Menú de Ventajas
    public GameObject menuPausa; // Referencia al Panel de Menú de Pausa

    void Start()
    {
        // Obtener referencia al botón
        Button button = GetComponent<Button>();
        

        // Verificar si se encontró el componente Button
        if (button != null)
        {
            // Agregar un listener al evento onClick del botón
            button.onClick.AddListener(OnButtonClick);
        }
        else
        {
            Debug.LogError("No se encontró el componente Button en el objeto.");
        }
    }

    // Método que se llama cuando se hace clic en el botón
    void OnButtonClick()
    {
        // Alternar la visibilidad del Panel de Menú de Ventajas
        menuVentajas.SetActive(!menuVentajas.activeSelf);

        // Alternar la visibilidad del Panel de Menú de Pausa
        menuPausa.SetActive(!menuPausa.activeSelf);

    }
}
