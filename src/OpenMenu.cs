using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Toggles a menu object on click and pauses the game while it is open by setting Time.timeScale to
/// 0.
/// </summary>
public class OpenMenu : MonoBehaviour
{
    public GameObject objectToToggle;
    private Button button;

    private void Start()
    {
        // Obtén el componente Button del objeto
        button = GetComponent<Button>();

        if (button != null)
        {
            // Asigna el método OnButtonClick al evento de clic del botón
            button.onClick.AddListener(OnButtonClick);
        }
        else
        {
            Debug.LogError("No se encontró el componente Button en el objeto.");
        }
    }

    private void OnButtonClick()
    {
        // Verifica si objectToToggle está asignado
        if (objectToToggle != null)
        {
            // Alterna el estado del objeto a activar/desactivar
            bool isOpen = objectToToggle.activeSelf;
            // isOpen holds the state before the toggle, so the time scale below resumes only when
            // the menu was open and is being closed.
            objectToToggle.SetActive(!isOpen);

            // Alterna el estado de Time.timeScale
            Time.timeScale = isOpen ? 1 : 0;

            // Ejecuta métodos según el estado del menú
            if (!isOpen)
            {
                Open();
            }
            else
            {
                Close();
            }
        }
        else
        {
            Debug.LogError("El objeto a activar/desactivar no está asignado.");
        }
    }

    public void Open()
    {
        Debug.Log("Menú abierto");
    }

    public void Close()
    {
        Debug.Log("Menú cerrado");
    }
}
