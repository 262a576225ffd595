using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Restart button that hides the pause menu and resumes time before reloading the scene.
/// </summary>
public class RestartScene : MonoBehaviour
{
    // Referencia al objeto 'Pause Menu'
    public GameObject pauseMenu;

    void Start()
    {
        // Obtiene el componente Button del objeto al que se adjunta este script
        Button restartButton = GetComponent<Button>();

        // Verifica si el componente Button existe
        if (restartButton != null)
        {
            // Añade un listener de evento al botón
            restartButton.onClick.AddListener(OnButtonPress);
        }
        else
        {
            Debug.LogError("No se ha asignado un botón de reinicio.");
        }
    }

    // Método que se ejecuta cuando se presiona el botón
    void OnButtonPress()
    {
        // Verifica si el objeto 'Pause Menu' está asignado
        if (pauseMenu != null)
        {
            // Desactiva el objeto 'Pause Menu'
            pauseMenu.SetActive(false);
        }
        else
        {
            Debug.LogError("No se ha asignado un objeto 'Pause Menu'.");
        }

        // Asegúrate de que el tiempo de juego está en marcha antes de reiniciar la escena
        if (Time.timeScale == 0f)
        {
            // Time.timeScale is not reset by loading a scene, so a restart from the paused menu
            // would otherwise start frozen.
            Time.timeScale = 1f;
        }

        // Recarga la escena actual
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
