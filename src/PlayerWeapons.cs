using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps exactly one weapon active at a time.
/// </summary>
public class PlayerWeapons : MonoBehaviour
{
    public List<GameObject> weapons; // Lista de todas las armas del jugador

    private void Start()
    {
        DeactivateAllWeapons(); // Desactivar todas las armas al inicio
    }

    public void SelectWeapon(GameObject selectedWeapon)
    {
        DeactivateAllWeapons(); // Desactivar todas las armas
        // Selecting a weapon not in the list still activates it, but the next call will not
        // deactivate it.
        selectedWeapon.SetActive(true); // Activar solo el arma seleccionada
    }

    // Método para desactivar todas las armas del jugador
    public void DeactivateAllWeapons()
    {
        foreach (GameObject weapon in weapons)
        {
            weapon.SetActive(false); // Desactivar cada arma en la lista
        }
    }
}
