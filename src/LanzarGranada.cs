using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button action that spends one grenade, turns the player toward the nearest enemy and throws a
/// grenade from spawnGranada.
/// </summary>
public class LanzarGranada : MonoBehaviour
{
    public GameObject granadaPrefab; // Prefab de la granada
    public Transform spawnGranada; // Punto de instanciación de la granada
    public GameObject jugador; // Objeto que contiene el script NumeroDeGranadas
    public float fuerzaLanzamiento = 10f; // Fuerza con la que se lanza la granada

    void Start()
    {
        // Añadir listener al botón
        GetComponent<Button>().onClick.AddListener(Lanzar);
    }

    void Lanzar()
    {
        if (granadaPrefab != null && spawnGranada != null && jugador != null)
        {
            // Obtener el script NumeroDeGranadas
            NumeroDeGranadas script = jugador.GetComponent<NumeroDeGranadas>();

            // Verificar que tenemos granadas disponibles
            if (script != null && script.granadasObtenidas > 0)
            {
                // Reducir el número de granadas disponibles
                script.granadasObtenidas--;

                // Actualizar el texto de las granadas
                script.ActualizarTextoGranadas();

                // Encontrar el enemigo más cercano
                GameObject enemigoCercano = EncontrarEnemigoMasCercano();

                // With no enemy tagged, the player keeps its facing and the throw follows
                // spawnGranada as it is.
                if (enemigoCercano != null)
                {
                    // Calcular la dirección hacia el enemigo
                    Vector3 direccionHaciaEnemigo = enemigoCercano.transform.position - jugador.transform.position;
                    direccionHaciaEnemigo.y = 0; // Ignorar el componente Y para evitar giros en el plano vertical

                    // Rotar el jugador hacia el enemigo
                    Quaternion rotacionHaciaEnemigo = Quaternion.LookRotation(direccionHaciaEnemigo);
                    // A zero flat direction, with the enemy directly above or below, makes
                    // LookRotation return identity.
                    jugador.transform.rotation = rotacionHaciaEnemigo;
                }

                // Instanciar la granada
                GameObject nuevaGranada = Instantiate(granadaPrefab, spawnGranada.position, spawnGranada.rotation);
                // The grenade has already been counted as spent, so a prefab without a Rigidbody
                // still costs one.
                Rigidbody rb = nuevaGranada.GetComponent<Rigidbody>();

                if (rb != null)
                {
                    // Calcular la dirección de lanzamiento
                    Vector3 direccionLanzamiento = spawnGranada.forward;

                    // Aplicar una fuerza a la granada en la dirección de lanzamiento
                    rb.AddForce(direccionLanzamiento * fuerzaLanzamiento, ForceMode.Impulse);
                }
                else
                {
                    Debug.LogError("El prefab de la granada no tiene un Rigidbody adjunto.");
                }
            }
            else
            {
                Debug.LogWarning("No tienes granadas disponibles.");
            }
        }
        else
        {
            Debug.LogError("Asegúrate de asignar el prefab de la granada, el transform de instanciación y el jugador que contiene el script NumeroDeGranadas.");
        }
    }

    /// <summary>
    /// Nearest enemy by straight-line distance. On a tie, the first one found is kept.
    /// </summary>
    GameObject EncontrarEnemigoMasCercano()
    {
        GameObject[] enemigos = GameObject.FindGameObjectsWithTag("Enemy");
        GameObject enemigoCercano = null;
        float distanciaMinima = Mathf.Infinity;

        foreach (GameObject enemigo in enemigos)
        {
            float distancia = Vector3.Distance(jugador.transform.position, enemigo.transform.position);
            if (distancia < distanciaMinima)
            {
                distanciaMinima = distancia;
                enemigoCercano = enemigo;
            }
        }

        return enemigoCercano;
    }
}
