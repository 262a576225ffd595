using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI button handler that switches the equipped weapon to numeroArma.
/// </summary>
public class BotonActivarArma : MonoBehaviour
{
    public CogerArmas cogerArmas; // Reference to the CogerArmas script
    public int numeroArma;        // The weapon number this script activates

    private void Start()
    {
        cogerArmas = FindObjectOfType<CogerArmas>();
    }

    public void ActivarArma()
    {
        // code to deactivate all weapons in the scene
        for (int i = 0; i < cogerArmas.armas.Length; i++)
        {
            // Hides every weapon before ActivarArmas runs, though ActivarArmas also hides them all
            // itself.
            cogerArmas.armas[i].SetActive(false);
        }

        cogerArmas.ActivarArmas(numeroArma); // Activate the specified weapon
    }
}
