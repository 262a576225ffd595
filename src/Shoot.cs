using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fires single shots, bursts or shotgun spreads and disables firing for a cooldown, showing the
/// disabled state by tinting two images.
/// </summary>
public class Shoot : MonoBehaviour
{
    // Referencias a otros scripts o componentes necesarios
    public ComprarDaño comprarDañoScript;
    public Ventajas ventajas;
    public GameObject bullet;
    public Transform spawnPoint;
    public float shotForce = 1000f;
    public float bulletDisableTime = 0.5f;
    public GameObject shootingEffectPrefab;
    public bool IsShotgun;
    public GameObject lineObject;
    public Animator playerAnimator;
    public GameObject image1;
    public GameObject image2;

    // Configuración de la ráfaga
    public int numBalas = 3;
    public float tiempoEntreBalas = 0.2f;
    public float variacionRotacion = 10f;
    public float tiempoEntreRafagas = 1f;

    // Delay para iniciar el disparo
    public float retrasoInicioDisparo = 0.8f;

    // Estado de la capacidad de disparo
    private bool puedeDisparar = false;

    // Método que se llama cuando el script se activa
    private void OnEnable()
    {
        puedeDisparar = false;
        // Iniciar la corutina para activar el disparo después del delay
        StartCoroutine(ActivarDisparo());
    }

    // Corutina para activar el disparo después del delay
    private IEnumerator ActivarDisparo()
    {
        // Each enable restarts the delay, so switching weapons blocks firing for
        // retrasoInicioDisparo seconds.
        ChangeImageColor(image1);
        ChangeImageColor(image2);

        // Esperar el tiempo de retraso antes de habilitar el disparo
        yield return new WaitForSeconds(retrasoInicioDisparo);

        // Habilitar la capacidad de disparo
        puedeDisparar = true;

        // Restaurar el color original después de activar el disparo
        RestoreOriginalColor(image1);
        RestoreOriginalColor(image2);
    }

    // Método para disparar una ráfaga de balas
    public void ShootBullet()
    {
        // Verificar si se puede disparar
        if (!puedeDisparar)
        {
            return; // No se puede disparar aún, salir del método
        }

        ChangeImageColor(image1);
        ChangeImageColor(image2);

        // Activa la animación de disparo
        if (playerAnimator != null)
        {
            playerAnimator.SetTrigger("ShootTrigger");
        }

        // Instancia el prefab de efecto de disparo
        Instantiate(shootingEffectPrefab, spawnPoint.position, spawnPoint.rotation);

        // Single-bullet weapons skip the coroutine; with numBalas of 0 or less one bullet is still
        // fired.
        if (numBalas > 1)
        {
            // Si numBalas es mayor que 1, dispara en ráfaga
            StartCoroutine(ShootMultipleBullets());
        }
        else
        {
            // Si numBalas es 1, dispara una sola bala
            ShootSingleBullet();
        }

        // Después de disparar, deshabilitar la capacidad de disparo temporalmente
        puedeDisparar = false;

        // Iniciar la corutina para habilitar el disparo nuevamente después del cooldown
        StartCoroutine(NextShotCooldown());
    }

    // Método para disparar una sola bala
    private void ShootSingleBullet()
    {
        GameObject bulletObject = Instantiate(bullet, spawnPoint.position, spawnPoint.rotation);

        Bullet bulletScript = bulletObject.GetComponent<Bullet>();
        if (bulletScript != null)
        {
            bulletScript.Initialize(comprarDañoScript, ventajas);
        }

        // Instanciar el prefab de efecto de disparo
        Instantiate(shootingEffectPrefab, spawnPoint.position, spawnPoint.rotation);

        // Aplicar fuerza a la bala en la dirección del punto de disparo
        bulletObject.GetComponent<Rigidbody>().AddForce(spawnPoint.forward * shotForce);

        // Desactivar la bala después de un cierto tiempo
        StartCoroutine(DisableBullet(bulletObject));
    }

    // Corutina para disparar múltiples balas en ráfaga
    private IEnumerator ShootMultipleBullets()
    {
        if (IsShotgun)
        {
            // Efecto de escopeta: todas las balas se disparan al mismo tiempo repartidas en abanico
            for (int i = 0; i < numBalas; i++)
            {
                // Ajustar la dirección de la bala para producir dispersión
                float spreadRotationY = ((float)i / (numBalas - 1) - 0.5f) * 2f * variacionRotacion;
                Quaternion bulletRotation = Quaternion.Euler(spawnPoint.rotation.eulerAngles + new Vector3(0, spreadRotationY, 0));

                // Crear la bala en el punto de disparo con la rotación calculada
                GameObject bulletObject = Instantiate(bullet, spawnPoint.position, bulletRotation);

                Bullet bulletScript = bulletObject.GetComponent<Bullet>();
                if (bulletScript != null)
                {
                    bulletScript.Initialize(comprarDañoScript, ventajas);
                }

                // Instanciar el prefab de efecto de disparo
                Instantiate(shootingEffectPrefab, spawnPoint.position, spawnPoint.rotation);

                // Aplicar fuerza a la bala en su dirección original (no en la dirección del punto de disparo)
                bulletObject.GetComponent<Rigidbody>().AddForce(bulletObject.transform.forward * shotForce);

                // Desactivar la bala después de un cierto tiempo
                StartCoroutine(DisableBullet(bulletObject));
            }
        }
        else
        {
            // Efecto normal de ráfaga: las balas se disparan con un retraso entre ellas
            for (int i = 0; i < numBalas; i++)
            {
                // Ajustar la dirección de la bala con una variación aleatoria
                Quaternion bulletRotation = Quaternion.Euler(spawnPoint.rotation.eulerAngles + new Vector3(0, Random.Range(-variacionRotacion, variacionRotacion), 0));

                // Crear la bala en el punto de disparo con rotación aleatoria
                GameObject bulletObject = Instantiate(bullet, spawnPoint.position, bulletRotation);

                Bullet bulletScript = bulletObject.GetComponent<Bullet>();
                if (bulletScript != null)
                {
                    bulletScript.Initialize(comprarDañoScript, ventajas);
                }

                // Instanciar el prefab de efecto de disparo
                Instantiate(shootingEffectPrefab, spawnPoint.position, spawnPoint.rotation);

                // Aplicar fuerza a la bala en su dirección original (no en la dirección del punto de disparo)
                bulletObject.GetComponent<Rigidbody>().AddForce(bulletObject.transform.forward * shotForce);

                // Desactivar la bala después de un cierto tiempo
                StartCoroutine(DisableBullet(bulletObject));

                // Esperar antes de disparar la siguiente bala
                yield return new WaitForSeconds(tiempoEntreBalas);
            }
        }
    }

    private IEnumerator DisableBullet(GameObject bulletObject)
    {
        yield return new WaitForSeconds(bulletDisableTime);
        // Only hides the mesh; the bullet object itself stays in the scene.
        bulletObject.GetComponent<MeshRenderer>().enabled = false;
    }

    // Cooldown entre ráfagas
    private IEnumerator NextShotCooldown()
    {
        yield return new WaitForSeconds(tiempoEntreRafagas);
        // Habilitar la capacidad de disparo después del cooldown
        puedeDisparar = true;
        RestoreOriginalColor(image1);
        RestoreOriginalColor(image2);
    }


    private void ChangeImageColor(GameObject imageObject)
    {
        Image imageComponent = imageObject.GetComponent<Image>();
        imageComponent.color = new Color(0.604f, 0.459f, 0.459f, 0.784f); // Rojo apagado
    }

    // Restaurar el color original de la imagen
    private void RestoreOriginalColor(GameObject imageObject)
    {
        Image imageComponent = imageObject.GetComponent<Image>();
        imageComponent.color = new Color(0.91f, 0.20f, 0.20f, 0.78f); // Color original
    }

}
