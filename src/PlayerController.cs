using UnityEngine;

/// <summary>
/// Moves with the joystick, plays footstep sound and particles, applies a fading knockback after
/// enemy hits, and respawns at the last checkpoint when entering a DeadZone trigger.
/// </summary>
[RequireComponent(typeof(CharacterController), typeof(CapsuleCollider))]
public class PlayerController : MonoBehaviour
{
    [SerializeField] private CharacterController _characterController;
    [SerializeField] private float _impulseDuration = 0.5f;
    [SerializeField] private float _impulseStrength = 10f;
    [SerializeField] private FixedJoystick _joystick;
    [SerializeField] private Animator _animator;
    [SerializeField] private AudioSource _footstepsAudioSource;
    [SerializeField] private AudioClip _footstepsClip;

    // Particle System de los pasos
    [SerializeField] private ParticleSystem pasosParticleSystem;

    [SerializeField] private float _baseMoveSpeed;
    [SerializeField] private ComprarVelocidad comprarVelocidadScript;
    [SerializeField] private float _smoothTime = 0.1f;

    /// <summary>
    /// Recomputed every frame by UpdateMoveSpeed when the purchase script is assigned, so inspector
    /// edits are then overwritten.
    /// </summary>
    public float _moveSpeed;
    private float _impulseTimer;
    private Vector3 _impulseDirection;
    private Transform _lastCheckpoint;
    private float _smoothVelocity;

    void Start()
    {
        if (!_characterController)
        {
            _characterController = GetComponent<CharacterController>();
        }

        if (!_animator)
        {
            _animator = GetComponent<Animator>();
        }

        if (!_footstepsAudioSource)
        {
            // Only a source created here gets loop and clip set; an assigned source keeps its own
            // settings.
            _footstepsAudioSource = gameObject.AddComponent<AudioSource>();
            _footstepsAudioSource.loop = true;
            _footstepsAudioSource.clip = _footstepsClip;
        }

        // Asigna el Particle System de los pasos
        if (!pasosParticleSystem)
        {
            pasosParticleSystem = GameObject.Find("pasos")?.GetComponent<ParticleSystem>();
        }
        if (pasosParticleSystem == null)
        {
            Debug.LogError("No se pudo encontrar o asignar el Particle System 'pasos'. Asegúrate de que existe y tiene el nombre correcto en tu escena.");
        }
    }

    void Update()
    {
        HandleMovement();
        UpdateImpulseMovement();
        UpdateMoveSpeed(); // Actualiza la velocidad
    }

    void HandleMovement()
    {
        float horizontal = _joystick.Horizontal;
        float vertical = _joystick.Vertical;
        Vector3 inputDirection = new Vector3(horizontal, 0f, vertical);

        // Raw joystick input is not normalized, so partial deflection gives proportionally slower
        // movement.
        Vector3 moveDirection = inputDirection * _moveSpeed * Time.deltaTime;

        UpdateAnimatorParameters(inputDirection.magnitude);

        // The 0.1 dead zone matches the IsMoving threshold in UpdateAnimatorParameters; change
        // both together.
        if (inputDirection.magnitude >= 0.1f)
        {
            float targetAngle = Mathf.Atan2(inputDirection.x, inputDirection.z) * Mathf.Rad2Deg;
            float smoothedAngle = Mathf.SmoothDampAngle(transform.eulerAngles.y, targetAngle, ref _smoothVelocity, _smoothTime);
            transform.rotation = Quaternion.Euler(0f, smoothedAngle, 0f);

            // Reproducir sonido de pasos
            PlayFootstepsSound();

            // Activar el Particle System
            if (pasosParticleSystem != null && !pasosParticleSystem.isPlaying)
            {
                pasosParticleSystem.Play();
            }
        }
        else
        {
            // Detener sonido de pasos
            StopFootstepsSound();

            // Detener el Particle System
            if (pasosParticleSystem != null && pasosParticleSystem.isPlaying)
            {
                pasosParticleSystem.Stop();
            }
        }

        // Runs after rotation; knockback is a second Move call in the same frame, so both
        // displacements add up.
        _characterController.Move(moveDirection);
    }

    void OnTriggerEnter(Collider other)
    {
        // Verifica si el objeto con el que colisiona es un punto de muerte
        if (other.CompareTag("DeadZone"))
        {
            // Verifica si el spawn point está asignado
            if (_lastCheckpoint != null)
            {
                // The CharacterController must be disabled while teleporting, otherwise it can
                // override a direct transform.position change.
                _characterController.enabled = false;

                // Mueve el modelo del personaje a la posición del spawn point
                transform.position = _lastCheckpoint.position;

                // Habilita el CharacterController nuevamente
                _characterController.enabled = true;

                // Pierde la cantidad de vida deseada (en este caso, 20 de vida)
                PlayerHealth playerHealth = GetComponent<PlayerHealth>();
                // Assumes a PlayerHealth component sits on the same object; damage is only taken
                // when a checkpoint exists.
                playerHealth.TakeDamage(20);
            }
            else
            {
                Debug.LogError("No hay un último checkpoint registrado.");
            }
        }
        // Verifica si el objeto con el que colisiona es un checkpoint
        else if (other.CompareTag("Checkpoint"))
        {
            // Guarda la posición del checkpoint como el último spawn point
            _lastCheckpoint = other.transform;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Verifica si el objeto con el que colisiona tiene el tag "EnemyAttack"
        if (collision.collider.CompareTag("EnemyAttack"))
        {
            // The contact normal sets the push direction; the timer restart means each hit resets
            // the knockback to full strength.
            _impulseDirection = collision.contacts[0].normal;
            _impulseTimer = _impulseDuration;
        }
    }

    /// <summary>
    /// Runs every physics step while overlapping, so the knockback stays at full strength as long
    /// as the player touches an attack trigger.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        // Verifica si el personaje está en contacto con el trigger de ataque del zombie
        if (other.CompareTag("Ataquezombie"))
        {
            // Calcula la dirección en la que el personaje caerá
            _impulseDirection = (transform.position - other.transform.position).normalized;
            _impulseTimer = _impulseDuration;
        }

        // Verifica si el personaje está en contacto con el trigger de ataque de la cabeza del baby zombie
        if (other.CompareTag("AtaquezombieBebe"))
        {
            _impulseDirection = (transform.position - other.transform.position).normalized;
            _impulseTimer = _impulseDuration;
        }

        // Verifica si el personaje está en contacto con el trigger de ataque de la cabeza del baby chubby
        if (other.CompareTag("AtaquezombieChubby"))
        {
            _impulseDirection = (transform.position - other.transform.position).normalized;
            _impulseTimer = _impulseDuration;
        }
    }

    void UpdateImpulseMovement()
    {
        if (_impulseTimer > 0)
        {
            // Strength fades linearly with the remaining time: with strength 10 and duration 0.5,
            // 0.25 s left gives 5 units per second.
            float currentImpulse = _impulseStrength * (_impulseTimer / _impulseDuration);
            Vector3 impulse = _impulseDirection * currentImpulse * Time.deltaTime;
            _characterController.Move(impulse);
            _impulseTimer -= Time.deltaTime;
        }
    }

    void UpdateAnimatorParameters(float movementMagnitude)
    {
        _animator.SetFloat("Speed", movementMagnitude);

        if (movementMagnitude >= 0.1f)
        {
            _animator.SetBool("IsMoving", true);
        }
        else
        {
            _animator.SetBool("IsMoving", false);
        }
    }

    void PlayFootstepsSound()
    {
        // Verificar si el AudioSource ya está reproduciendo el sonido de pasos
        if (!_footstepsAudioSource.isPlaying)
        {
            // Ajustar pitch y volumen aleatoriamente dentro de un rango
            _footstepsAudioSource.pitch = Random.Range(0.68f, 0.85f);
            _footstepsAudioSource.volume = Random.Range(0.2f, 0.32f);

            // Reproducir el sonido de pasos
            _footstepsAudioSource.Play();
        }
    }

    void StopFootstepsSound()
    {
        // Verificar si el AudioSource está reproduciendo el sonido de pasos
        if (_footstepsAudioSource.isPlaying)
        {
            // Detener el sonido de pasos
            _footstepsAudioSource.Stop();
        }
    }

    // Actualiza la velocidad
    public void UpdateMoveSpeed()
    {
        // Speed grows geometrically with points: base 5, multiplier 1.2 and 2 points give 5 × 1.44
        // = 7.2.
        if (comprarVelocidadScript != null)
        {
            // Calcula la nueva velocidad según el multiplicador y los puntos invertidos
            _moveSpeed = _baseMoveSpeed * Mathf.Pow(comprarVelocidadScript.ventajas.multiplicadorDeVelocidad, comprarVelocidadScript.puntosInvertidos);
        }
    }
}
