using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Both is zero, so it is the default.
/// </summary>
public enum AxisOptions { Both, Horizontal, Vertical }
/// <summary>
/// Fixed is zero, so it is the default.
/// </summary>
public enum JoystickType { Fixed, Floating, Dynamic }

/// <summary>
/// On-screen movement stick. Dragging sets Horizontal and Vertical within the unit circle, limited
/// to one axis by axisOptions; releasing returns both to zero.
/// </summary>
public class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    [SerializeField] private float handleRange = 1f;
    [SerializeField] private AxisOptions axisOptions = AxisOptions.Both;

    [SerializeField] private RectTransform background;
    [SerializeField] private RectTransform handle;

    public float Horizontal => input.x;
    public float Vertical => input.y;

    private Canvas canvas = null;
    private Vector2 input = Vector2.zero;

    protected virtual void Start()
    {
        canvas = GetComponentInParent<Canvas>();

        if (canvas == null)
        {
            Debug.LogError("The Joystick is not placed inside a canvas");
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Camera cam = canvas.renderMode == RenderMode.ScreenSpaceCamera ? canvas.worldCamera : null;

        // Desplazamiento del puntero respecto al centro, en radios del fondo
        Vector2 center = RectTransformUtility.WorldToScreenPoint(cam, background.position);
        Vector2 radius = background.sizeDelta / 2;
        Vector2 rawInput = (eventData.position - center) / (radius * canvas.scaleFactor);

        // Limitar la entrada al eje elegido
        if (axisOptions == AxisOptions.Horizontal)
        {
            rawInput.y = 0f;
        }
        else if (axisOptions == AxisOptions.Vertical)
        {
            rawInput.x = 0f;
        }

        input = Vector2.ClampMagnitude(rawInput, 1f);
        handle.anchoredPosition = input * radius * handleRange;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        input = Vector2.zero;
        handle.anchoredPosition = Vector2.zero;
    }
}
