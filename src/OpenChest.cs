using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// Opened by the player. It plays a notification and the open animation, and after a delay launches
/// random numbers of coins and grenades.
/// </summary>
public class OpenChest : MonoBehaviour
{
    public GameObject moneyPrefab; // Prefab del dinero
    public GameObject grenadePrefab; // Prefab de la granada agregada
    public AudioSource spawnSound; // Sonido al spawnear el dinero
    public AudioSource notificationSound; // Sonido de notificación

    public int minMoney = 5; // Mínimo de dinero a soltar
    public int maxMoney = 10; // Máximo de dinero a soltar
    public int minGrenades = 3; // Mínimo de granadas a soltar
    public int maxGrenades = 5; // Máximo de granadas a soltar
    public float positionVariation = 1.0f; // Variación de posición para cada instancia
    public string openChestTriggerName = "OpenChestAnimation"; // Nombre del trigger para la animación de apertura del cofre

    public float fuerzaImpulso = 10f; // Fuerza vertical para lanzar el dinero hacia arriba
    public float fuerzaLateral = 5f; // Fuerza lateral para variación en dirección

    public Animator chestAnimator; // Referencia al Animator del cofre
    public Transform spawnPoint; // Punto de spawn del dinero y granadas

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player")) // Verifica que el objeto que entra en el trigger es el jugador
        {
            // Activar el sonido de notificación inmediatamente
            if (notificationSound != null)
            {
                notificationSound.Play();
            }

            // Activar la animación de apertura del cofre
            if (chestAnimator != null)
            {
                chestAnimator.SetTrigger(openChestTriggerName);
            }

            // Iniciar la corutina que reproducirá el sonido de spawn y generará los objetos después del retraso especificado
            StartCoroutine(PlaySoundAndSpawnItemsWithDelay(3.0f));

            // Desactivar el collider del cofre para evitar múltiples activaciones
            GetComponent<BoxCollider>().enabled = false;
        }
    }

    private IEnumerator PlaySoundAndSpawnItemsWithDelay(float delay)
    {
        // Reproducir el sonido de spawn 0.5 segundos antes de generar los objetos
        float soundDelay = delay - 0.5f;
        yield return new WaitForSeconds(soundDelay);
        if (spawnSound != null)
        {
            spawnSound.Play();
        }

        // Esperar los 0.5 segundos restantes antes de generar los objetos
        yield return new WaitForSeconds(delay - soundDelay);

        // Generar una cantidad aleatoria de monedas dentro del rango especificado
        int moneyCount = Random.Range(minMoney, maxMoney + 1);

        // Generar dinero con variación en la posición y dirección de lanzamiento
        for (int i = 0; i < moneyCount; i++)
        {
            // Offsets are only in X and Z, each within ±positionVariation, so items spread over a
            // square at the spawn point's height.
            Vector3 spawnPosition = spawnPoint.position + new Vector3(Random.Range(-positionVariation, positionVariation), 0, Random.Range(-positionVariation, positionVariation));

            GameObject money = Instantiate(moneyPrefab, spawnPosition, Quaternion.identity);

            Rigidbody rb = money.GetComponent<Rigidbody>();
            if (rb != null)
            {
                // The upward impulse is fixed, while the sideways impulse is random within
                // ±fuerzaLateral on both horizontal axes.
                Vector3 forceDirection = new Vector3(Random.Range(-fuerzaLateral, fuerzaLateral), fuerzaImpulso, Random.Range(-fuerzaLateral, fuerzaLateral));
                rb.AddForce(forceDirection, ForceMode.Impulse);
            }
        }

        // Generar una cantidad aleatoria de granadas dentro del rango especificado
        int grenadeCount = Random.Range(minGrenades, maxGrenades + 1);

        // Generar granadas con variación en la posición y dirección de lanzamiento
        for (int i = 0; i < grenadeCount; i++)
        {
            Vector3 spawnPosition = spawnPoint.position + new Vector3(Random.Range(-positionVariation, positionVariation), 0, Random.Range(-positionVariation, positionVariation));

            GameObject grenade = Instantiate(grenadePrefab, spawnPosition, Quaternion.identity);

            Rigidbody rb = grenade.GetComponent<Rigidbody>();
            if (rb != null)
            {
                Vector3 forceDirection = new Vector3(Random.Range(-fuerzaLateral, fuerzaLateral), fuerzaImpulso, Random.Range(-fuerzaLateral, fuerzaLateral));
                rb.AddForce(forceDirection, ForceMode.Impulse);
            }
        }
    }
}
