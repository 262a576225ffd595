using UnityEngine;
using TMPro;

/// <summary>
/// Holds the player's grenade count and its label. LanzarGranada decrements the count directly.
/// </summary>
public class NumeroDeGranadas : MonoBehaviour
{
    public int granadasObtenidas; // Inicializa esto en el inspector
    public TextMeshProUGUI textoGranadas; // Referencia al TextMeshProUGUI en el canvas

    void Start()
    {
        ActualizarTextoGranadas();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("GranadaItem"))
        {
            granadasObtenidas++; // Incrementa el número de granadas
            ActualizarTextoGranadas(); // Actualiza el texto

            // Desactivar el GameObject del item de granada
            other.gameObject.SetActive(false);
        }
    }

    public void ActualizarTextoGranadas()
    {
        // textoGranadas must be assigned, because Start calls this straight away.
        textoGranadas.text = granadasObtenidas.ToString();
    }
}
