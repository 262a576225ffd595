using UnityEngine;

/// <summary>
/// Pickup object in the world: touching it with the player equips weapon numeroArma, reveals its
/// switch button and removes the pickup.
/// </summary>
public class ActivarArmaPersonaje : MonoBehaviour
{
    public CogerArmas cogerArmas; // Reference to the CogerArmas script
    public GameObject boton;      // Weapon change button
    public int numeroArma;        // The weapon number this script activates

    private void Start()
    {
        cogerArmas = FindObjectOfType<CogerArmas>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // numeroArma must be a valid index into cogerArmas.armas; ActivarArmas does not check
            // the bound.
            cogerArmas.ActivarArmas(numeroArma); // Activate the specified weapon
            boton.SetActive(true);
            // Destroying the pickup makes this a one-time pickup.
            Destroy(gameObject);
        }
    }
}
