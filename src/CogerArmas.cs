using UnityEngine;

/// <summary>
/// Holds every weapon object; exactly one is active after ActivarArmas.
/// </summary>
public class CogerArmas : MonoBehaviour
{
    public GameObject[] armas; // Lista de todas las armas en la escena

    // Método para activar un arma específica
    public void ActivarArmas(int numero)
    {
        
        for (int i = 0; i < armas.Length; i++)
        {
            armas[i].SetActive(false);
        }

        // No bound check: a number outside 0..armas.Length-1 throws after every weapon has already
        // been hidden.
        armas[numero].SetActive(true);
    }
   
}
