using UnityEngine;

/// <summary>
/// Perk values shared by the perk buttons. ComprarVida raises sumadorDeVida; Bullet and
/// PlayerController raise the multipliers to the power of the points bought.
/// </summary>
public class Ventajas : MonoBehaviour
{
    public int sumadorDeVida = 0; // Puntos de vida comprados
    public float multiplicadorDeDaño = 1.05f; // Multiplicador de daño por punto invertido
    public float multiplicadorDeVelocidad = 1.2f; // Multiplicador de velocidad por punto invertido
}
