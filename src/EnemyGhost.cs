using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Ghost AI. It chases the player, fires a physics projectile when within 6 units, and on death
/// grants experience and drops coins.
/// </summary>
public class EnemyGhost : MonoBehaviour
{
    public Transform jugadorTransform;
    public Transform positionAtack;
    public GameObject objetoAtaquePrefab;

    public GameObject moneyPrefab;
    public Transform puntoInstanciacion;

    public float radioDePersecucion = 10f;
    public float distanciaDesactivarAnimator = 20f;
    public float fuerzaAtaque = 10f;
    public float velocidadMovimiento = 3f;

    public float fuerzaImpulso = 10f;
    public float fuerzaLateral = 5f;
    public float variacionPosicionMaxima = 1f;

    public int expPorKill; // Cantidad de experiencia que otorga al jugador

    private NavMeshAgent navMeshAgent;
    private Vector3 posicionInicial;
    private Animator animador;
    private bool estaPersiguiendo = false;
    private bool estaAtacando = false;
    private bool estaMuerto = false;

    public PlayerLevels jugadorLevels; // Inserta el objeto Player en el inspector

    private Coroutine atacarCoroutine;


    void Start()
    {
        // Verifico que se ha asignado el transform del jugador en el inspector
        if (jugadorTransform == null)
        {
            Debug.LogError("El transform del jugador no está asignado en el inspector.");
            enabled = false;
            return;
        }

        navMeshAgent = GetComponent<NavMeshAgent>();
        navMeshAgent.speed = velocidadMovimiento;

        posicionInicial = transform.position;
        animador = GetComponent<Animator>();

        if (jugadorLevels == null)
        {
            jugadorLevels = FindObjectOfType<PlayerLevels>();
        }
    }

    void Update()
    {
        if (estaMuerto)
        {
            return;
        }

        // Calculo la distancia entre el enemigo y el jugador
        float distancia = Vector3.Distance(transform.position, jugadorTransform.position);

        // Desactivar el Animator si el enemigo está lejos del jugador
        if (distancia > distanciaDesactivarAnimator)
        {
            animador.enabled = false;
            estaPersiguiendo = false;
            navMeshAgent.isStopped = true;
        }
        else
        {
            animador.enabled = true;

            // Si el enemigo está dentro del radio de persecución, lo empujo hacia el jugador
            if (distancia <= radioDePersecucion)
            {
                // Empujo al enemigo hacia la posición actual del jugador utilizando NavMeshAgent
                navMeshAgent.isStopped = false;
                navMeshAgent.SetDestination(jugadorTransform.position);
                estaPersiguiendo = true;

                // Hacer que el enemigo mire hacia el jugador
                transform.LookAt(jugadorTransform);

                // Cambiar las variables bool del animator
                animador.SetBool("IsWalking", true);
                animador.SetBool("IsIdle", false);

                // 6 is a fixed firing range, separate from the chase radius.
                if (distancia < 6 && !estaAtacando)
                {
                    atacarCoroutine = StartCoroutine(Atacar());
                }
            }
            // Si el enemigo no está dentro del radio de persecución, dejo de empujarlo
            else if (estaPersiguiendo)
            {
                // Dejo de mover al enemigo
                navMeshAgent.isStopped = true;
                estaPersiguiendo = false;

                // Cambiar las variables bool del animator
                animador.SetBool("IsWalking", false);
                animador.SetBool("IsIdle", true);
            }
        }
    }

    IEnumerator Atacar()
    {
        estaAtacando = true;
        navMeshAgent.speed = 0f;
        animador.SetBool("IsWalking", false);
        animador.SetBool("IsIdle", false);
        animador.SetTrigger("Ataque");

        // A 0.2 s delay syncs the launch with the attack animation.
        yield return new WaitForSeconds(0.2f);

        // Instanciar el objeto de ataque y agregarle una fuerza hacia delante
        GameObject objetoAtaque = Instantiate(objetoAtaquePrefab, positionAtack.position, positionAtack.rotation);

        // Accede al Rigidbody del objeto instanciado
        Rigidbody objetoAtaqueRigidbody = objetoAtaque.GetComponent<Rigidbody>();

        if (objetoAtaqueRigidbody != null)
        {
            // Aplica la fuerza en la dirección hacia la que mira el objeto
            objetoAtaqueRigidbody.AddForce(objetoAtaque.transform.forward * fuerzaAtaque, ForceMode.Impulse);
        }
        else
        {
            Debug.LogError("El objeto de ataque no tiene componente Rigidbody.");
        }

        // The ghost stays frozen for 2.8 s after the shot, so shots are at least 3 s apart.
        yield return new WaitForSeconds(2.8f);
        navMeshAgent.speed = velocidadMovimiento;
        estaAtacando = false;
    }

    public void Morir()
    {
        if (!estaMuerto)
        {
            estaMuerto = true;
            // Detener la corutina Atacar() para que no dispare ni se mueva después de morir
            if (atacarCoroutine != null)
            {
                StopCoroutine(atacarCoroutine);
            }
            navMeshAgent.speed = 0;
            animador.SetTrigger("Die");

         

            if (jugadorLevels != null)
            {
                // Otorgar experiencia al jugador
                jugadorLevels.GanarExperienciaTotal(expPorKill);
            }
            StartCoroutine(DestruirDespues());
        }
    }

    IEnumerator DestruirDespues()
    {
        // Espera un segundo antes de instanciar el objeto
        yield return new WaitForSeconds(1f);

        // Drops 0 to 3 coins, because the upper bound is exclusive.
        int numeroDeMonedas = Random.Range(0, 4);

        for (int i = 0; i < numeroDeMonedas; i++)
        {
            // Generar posición aleatoria con variación
            Vector3 variacionPosicion = new Vector3(Random.Range(-variacionPosicionMaxima, variacionPosicionMaxima), 0f, Random.Range(-variacionPosicionMaxima, variacionPosicionMaxima));
            Vector3 posicionElegida = puntoInstanciacion.position + variacionPosicion;

            // Instanciar el objeto
            GameObject moneyObject = Instantiate(moneyPrefab, posicionElegida, Quaternion.identity);

            // Accede al Rigidbody del objeto instanciado
            Rigidbody moneyRigidbody = moneyObject.GetComponent<Rigidbody>();

            if (moneyRigidbody != null)
            {
                // Aplica una fuerza aleatoria para despegar el objeto
                moneyRigidbody.AddForce(Vector3.up * fuerzaImpulso, ForceMode.Impulse);

                // Añade un pequeño componente de movimiento lateral
                moneyRigidbody.AddForce(new Vector3(Random.Range(-fuerzaLateral, fuerzaLateral), 0f, Random.Range(-fuerzaLateral, fuerzaLateral)), ForceMode.Impulse);
            }
        }
        yield return new WaitForSeconds(0.1f);
        Destroy(gameObject); // Destruir el objeto después de la espera
    }
}
