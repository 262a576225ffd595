using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Zombie AI. It chases within radioDePersecucion, performs melee attacks through a timed
/// attackSphere, and on death grants experience and drops coins plus an occasional grenade.
/// </summary>
public class Enemigo : MonoBehaviour
{
    public Transform jugadorTransform;
    public GameObject attackSphere;

  
    public GameObject moneyPrefab;
    public GameObject granadaPrefab;
    public Transform puntoInstanciacion;

    public float radioDePersecucion = 10f;
    /// <summary>
    /// Beyond this distance the Animator is switched off and the agent stopped to save work. This
    /// should be larger than radioDePersecucion.
    /// </summary>
    public float distanciaDesactivarAnimator = 20f;
    public float velocidadMovimiento = 3f;
    public float tiempoEsperaEntreAtaques = 1.5f;

    public float fuerzaImpulso = 10f;
    public float fuerzaLateral = 5f;
    public float variacionPosicionMaxima = 1f;

    public float distanciaParaAtacar = 1.4f; // Distancia mínima para ejecutar el ataque
    /// <summary>
    /// This value must not exceed tiempoEsperaEntreAtaques, because the second wait in Atacar uses
    /// their difference.
    /// </summary>
    public float tiempoExactoParaAtacar = 0.6f; // Tiempo en segundos para activar attackSphere

    public int expPorKill; // Cantidad de experiencia que otorga al jugador
    private NavMeshAgent navMeshAgent;
    private Animator animador;
    private bool estaPersiguiendo = false;
    private bool estaAtacando = false;
    private bool estaMuerto = false;

    public AudioClip attackSound;
    public AudioClip deathSound;
    private AudioSource audioSource;

    public PlayerLevels jugadorLevels; // Inserta el objeto Player en el inspector

    private Coroutine atacarCoroutine;


    void Start()
    {
        // Verifico que se ha asignado el transform del jugador en el inspector
        if (jugadorTransform == null)
        {
            Debug.LogError("El transform del jugador no está asignado en el inspector.");
            // Disabling the component stops Update from running with a missing target.
            enabled = false;
            return;
        }

        navMeshAgent = GetComponent<NavMeshAgent>();
        navMeshAgent.speed = velocidadMovimiento;

        animador = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();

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

                // A zombie at attack range also enters here when it stands still next to the player,
                // so it attacks; Atacar then resets the walking flags.
                if ((navMeshAgent.velocity.sqrMagnitude > 0.1f || distancia < distanciaParaAtacar) && !estaAtacando)
                {
                    // Cambiar las variables bool del animator si el enemigo está en movimiento
                    animador.SetBool("IsWalking", true);
                    animador.SetBool("IsIdle", false);
                    if (distancia < distanciaParaAtacar && !estaAtacando)
                    {
                        // The coroutine is kept so Morir can stop it partway through.
                        atacarCoroutine = StartCoroutine(Atacar());
                    }
                }
                else
                {
                    // Cambiar las variables bool del animator si el enemigo no está en movimiento
                    animador.SetBool("IsWalking", false);
                    animador.SetBool("IsIdle", true);
                }
             
            }
            // Si el enemigo no está dentro del radio de persecución, dejo de empujarlo
            else if (estaPersiguiendo)
            {
                // Dejo de mover al enemigo
                navMeshAgent.isStopped = true;
                estaPersiguiendo = false;

                // Cambiar las variables bool del animator cuando el enemigo deja de estar activo
                animador.SetBool("IsWalking", false);
                animador.SetBool("IsIdle", true);
            }
        }
    }

    IEnumerator Atacar()
    {
        estaAtacando = true;
        // A speed of 0 freezes the zombie in place during the swing without clearing its path.
        navMeshAgent.speed = 0f;
        animador.SetBool("IsWalking", false);
        animador.SetBool("IsIdle", false);
        animador.SetTrigger("Ataque");


      
        // Espera el tiempo exacto antes de activar el attackSphere
        yield return new WaitForSeconds(tiempoExactoParaAtacar);
        audioSource.PlayOneShot(attackSound);
        attackSphere.SetActive(true);

        // Mantiene el attackSphere activo durante el resto del tiempo de espera entre ataques
        yield return new WaitForSeconds(tiempoEsperaEntreAtaques - tiempoExactoParaAtacar);
        attackSphere.SetActive(false);





        // Restores the speed and clears the flag, which allows the next attack.
        navMeshAgent.speed = velocidadMovimiento;
        estaAtacando = false;
    }

    public void Morir()
    {
        // The guard makes repeated kills, such as several bullets arriving in the same frame,
        // grant experience and drop loot only once.
        if (!estaMuerto)
        {
            estaMuerto = true;

            // Detener la corutina Atacar() si está en ejecución
            if (atacarCoroutine != null)
            {
                StopCoroutine(atacarCoroutine);
                // Asegurarse de que el estado de ataque se restablezca para evitar ataques fantasmas
                attackSphere.SetActive(false);
                estaAtacando = false;
            }


            navMeshAgent.speed = 0;
            animador.SetTrigger("Die");
            audioSource.PlayOneShot(deathSound);

         
            if (jugadorLevels != null)
            {
                // Otorgar experiencia al jugador
                jugadorLevels.GanarExperienciaTotal(expPorKill);

            }
            StartCoroutine(DestruirDespuesAnimacion());
        }
    }


   // Método para destruir el objeto después de que termine la animación


IEnumerator DestruirDespuesAnimacion()
{

        // Espera la duración de la animación de muerte
        yield return new WaitForSeconds(1.3f);



        // Drops 0 to 3 coins, because the integer Random.Range excludes the upper bound.
        int numeroDeMonedas = Random.Range(0, 4);

        for (int i = 0; i < numeroDeMonedas; i++)
    {
            // Generar posición aleatoria con variación
            Vector3 variacionPosicion = new Vector3(Random.Range(-variacionPosicionMaxima, variacionPosicionMaxima), 0f, Random.Range(-variacionPosicionMaxima, variacionPosicionMaxima));
            // Each coin is offset randomly in x and z by up to variacionPosicionMaxima.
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


        //Activación del prefab de granada

        // Genera un número aleatorio entre 0 y 9
        int numeroAleatorio = Random.Range(0, 10);

        // Comprueba si el número generado es 0
        if (numeroAleatorio == 0)
        {
             GameObject granadaObject = Instantiate(granadaPrefab, puntoInstanciacion.position, Quaternion.identity);

            // Accede al Rigidbody del objeto instanciado
            Rigidbody granadaRigidbody = granadaObject.GetComponent<Rigidbody>();
                if (granadaRigidbody != null)
                {
                    // Aplica una fuerza aleatoria para despegar el objeto
                    granadaRigidbody.AddForce(Vector3.up * fuerzaImpulso, ForceMode.Impulse);

                    // Añade un pequeño componente de movimiento lateral
                    granadaRigidbody.AddForce(new Vector3(Random.Range(-fuerzaLateral, fuerzaLateral), 0f, Random.Range(-fuerzaLateral, fuerzaLateral)), ForceMode.Impulse);
                }
        }


        // The short wait lets the spawned drops appear before the zombie is removed.
        yield return new WaitForSeconds(0.1f);
        Destroy(gameObject); // Destruir el objeto después de la espera
}
}
