using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Opens when the player touches it and spawns one random item from a pool shared by every box with
/// the same item names.
/// </summary>
public class LootBox : MonoBehaviour
{
    /// <summary>
    /// Static, so pools outlive a single box and are shared by all boxes whose key matches.
    /// </summary>
    private static Dictionary<string, List<GameObject>> sharedItemGroups = new Dictionary<string, List<GameObject>>();

    public GameObject[] itemsToSpawn; // Lista de ítems que se pueden spawnear
    private Collider triggerCollider; // Collider del LootBox
    public Transform spawnPoint; // Punto de spawn de los ítems
    public Animator animator; // Animator del LootBox

    public float forceUpwards = 5f; // Fuerza hacia arriba
    public float forceBackward = 5f; // Fuerza hacia atrás

    private string groupKey;

    void Awake()
    {
        // The key is the item names sorted and joined by commas. For example, Sword and Axe give
        // "Axe,Sword" in either inspector order.
        groupKey = GenerateGroupKey(itemsToSpawn);
    }

    void OnEnable()
    {
        // Both branches replace the pool, so enabling any box refills the pool for every box
        // sharing its key.
        if (sharedItemGroups.ContainsKey(groupKey))
        {
            sharedItemGroups[groupKey] = new List<GameObject>(itemsToSpawn);
        }
        else
        {
            sharedItemGroups[groupKey] = new List<GameObject>(itemsToSpawn);
        }
    }

    void Start()
    {
        // Obtén el Collider del objeto
        triggerCollider = GetComponent<Collider>();

        if (triggerCollider == null)
        {
            Debug.LogError("No Collider found on the LootBox object.");
        }

        // Verifica si el spawnPoint está asignado
        if (spawnPoint == null)
        {
            Debug.LogError("No Spawn Point assigned.");
        }

        // Verifica si el animator está asignado
        if (animator == null)
        {
            Debug.LogError("No Animator component assigned.");
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Inicia la animación y el spawn del ítem después de 3.3 segundos
            StartCoroutine(SpawnItemAfterDelay(3.3f));

            // Desactiva el trigger
            if (triggerCollider != null)
            {
                // Disabled so the player staying in or re-entering the trigger cannot start
                // another spawn.
                triggerCollider.enabled = false;
            }

            // Activa la animación de apertura del LootBox
            if (animator != null)
            {
                animator.SetTrigger("open"); // Usa el nuevo nombre del trigger
            }

            // Destruye el LootBox después de que el ítem ha sido spawneado
            Destroy(gameObject, 4f);
        }
    }

    IEnumerator SpawnItemAfterDelay(float delay)
    {
        // Espera el tiempo especificado
        yield return new WaitForSeconds(delay);

        // Instancia el ítem en el punto de spawn
        // Obtén la lista de ítems del grupo compartido
        List<GameObject> itemList = sharedItemGroups[groupKey];

        if (itemList.Count > 0)
        {
            // Selecciona un ítem aleatorio de la lista
            int randomIndex = Random.Range(0, itemList.Count);
            GameObject selectedItem = itemList[randomIndex];

            // Instanciar el ítem
            GameObject spawnedItem = Instantiate(selectedItem, spawnPoint.position, selectedItem.transform.rotation);

            Rigidbody itemRigidbody = spawnedItem.GetComponent<Rigidbody>();
            if (itemRigidbody != null)
            {
                // Aplica una fuerza hacia atrás y hacia arriba
                Vector3 forceDirection = (-spawnPoint.forward * forceBackward) + (spawnPoint.up * forceUpwards);
                itemRigidbody.AddForce(forceDirection, ForceMode.Impulse);
            }

            // Remover el ítem de la lista para evitar que se duplique
            itemList.RemoveAt(randomIndex);
        }
        else
        {
            Debug.Log("No more items to spawn.");
        }

    }

    private string GenerateGroupKey(GameObject[] items)
    {
        string[] sortedNames = items.Select(item => item.name).OrderBy(name => name).ToArray();
        return string.Join(",", sortedNames);
    }
}
