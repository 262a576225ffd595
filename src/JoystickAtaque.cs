/*
 * UI joystick that turns pointer drags into an input vector of length at most 1, and fires on
 * release. A press is handled as a drag. OnDrag measures the pointer against the background centre
 * in units of the background's half-size and moves the handle. On release, if the handle is near
 * rest and the nearest "Enemy"-tagged object is within enemyDetectionRange, the player turns flat
 * toward it before each active Shoot fires. Otherwise each active Shoot fires along the player's
 * current facing. Input and handle are then reset.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class JoystickAtaque : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    [SerializeField] private float handleRange = 1f;

    [SerializeField] private RectTransform background;
    [SerializeField] private RectTransform handle;
    [SerializeField] private List<Shoot> shootScripts; // Lista de scripts de disparo

    public Transform player; // Referencia al jugador

    public float Horizontal => input.x;
    public float Vertical => input.y;
    public Vector2 Direction => new Vector2(Horizontal, Vertical);

    private RectTransform baseRect = null;
    private Canvas canvas = null;
    private Camera cam = null;

    public float enemyDetectionRange = 8f; // Distancia para considerar que el jugador está cerca de un enemigo
    public float handleCentreRange = 0.15f; // Rango de posición central del joystick

    private Vector2 input = Vector2.zero;
    private Vector2 rawInput = Vector2.zero;
    private Vector2 restingPosition = Vector2.zero;

    private float pressStartTime;
    private bool isPressing;

    protected virtual void Start()
    {
        // Inicializar componentes necesarios
        baseRect = GetComponent<RectTransform>();
        canvas = GetComponentInParent<Canvas>();

        if (canvas == null)
        {
            Debug.LogError("The Joystick is not placed inside a canvas");
        }
        else
        {
            // With pivots and anchors centred, an anchoredPosition of zero is the background
            // centre, which becomes restingPosition.
            Vector2 center = new Vector2(0.5f, 0.5f);
            background.pivot = center;
            handle.anchorMin = center;
            handle.anchorMax = center;
            handle.pivot = center;
            handle.anchoredPosition = Vector2.zero;

            restingPosition = handle.anchoredPosition;
        }
    }

    void Update()
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pressStartTime = Time.time;
        isPressing = true;
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        cam = null;
        // A Screen Space Overlay canvas needs a null camera for WorldToScreenPoint, while Screen
        // Space Camera needs the canvas camera.
        if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
        {
            cam = canvas.worldCamera;
        }

        Vector2 center = RectTransformUtility.WorldToScreenPoint(cam, background.position);
        Vector2 radius = background.sizeDelta / 2;
        // This converts pixels into radius units. For example, a 200-wide background at scale
        // factor 1 with the pointer 150 px right of centre gives a raw x of 1.5, which is clamped
        // to 1.
        rawInput = (eventData.position - center) / (radius * canvas.scaleFactor);
        input = Vector2.ClampMagnitude(rawInput, 1f);

        // With a radius of 100 and a handleRange of 1, the handle moves at most 100 units from the
        // centre.
        handle.anchoredPosition = (Vector2.ClampMagnitude(rawInput, 1f) * radius) * handleRange;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // This guard skips firing when a release arrives without a press.
        if (isPressing)
        {
            GameObject closestEnemy = FindClosestEnemy();

            // The handle still sits at its last drag position here, because the reset comes after
            // this check.
            if (IsJoystickInCenter() && IsPlayerCloseToEnemy(closestEnemy))
            {
                Debug.Log("Is in the centre and close to an enemy");

                if (closestEnemy != null && player != null)
                {
                    foreach (var shootScript in shootScripts)
                    {
                        if (shootScript != null && shootScript.gameObject.activeInHierarchy)
                        {
                            Vector3 directionToEnemy = (closestEnemy.transform.position - player.position).normalized;
                            // Dropping Y makes the player only turn around the vertical axis
                            // toward the enemy.
                            Vector3 flatDirection = new Vector3(directionToEnemy.x, 0, directionToEnemy.z); // Nullifica el componente Y
                            player.rotation = Quaternion.LookRotation(flatDirection);
                            shootScript.ShootBullet();
                        }
                    }
                }
            }
            else
            {
                foreach (var shootScript in shootScripts)
                {
                    if (shootScript != null && shootScript.gameObject.activeInHierarchy)
                    {
                        Debug.Log("Is not in the centre or not close to an enemy");
                        shootScript.ShootBullet();
                    }
                }
            }
        }

        isPressing = false;
        input = Vector2.zero;
        rawInput = Vector2.zero;
        handle.anchoredPosition = restingPosition;
    }

    private GameObject FindClosestEnemy()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        GameObject closestEnemy = null;
        // Starting at infinity lets the first enemy always replace it. With no enemies the result
        // is null, and on ties the first found is kept.
        float closestDistance = Mathf.Infinity;
        Vector3 playerPosition = player.position;

        foreach (GameObject enemy in enemies)
        {
            float distance = Vector3.Distance(enemy.transform.position, playerPosition);
            if (distance < closestDistance)
            {
                closestDistance = distance;
                closestEnemy = enemy;
            }
        }

        return closestEnemy;
    }

    private bool IsJoystickInCenter()
    {
        // The threshold is a fraction of the background width; for example, 200 × 0.15 = 30 units.
        float handleCentreRangeWidth = (background.sizeDelta.x * handleCentreRange);
        return Vector2.Distance(handle.anchoredPosition, restingPosition) < handleCentreRangeWidth;
    }

    private bool IsPlayerCloseToEnemy(GameObject enemy)
    {
        // A missing enemy or player counts as not close, which sends OnPointerUp to the unaimed
        // branch.
        if (enemy == null || player == null)
            return false;

        return Vector3.Distance(player.position, enemy.transform.position) < enemyDetectionRange;
    }
}
