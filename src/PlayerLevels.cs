using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

/// <summary>
/// Keeps level, experience and advantage points; each level requires base plus a fixed increase per
/// previous level.
/// </summary>
public class PlayerLevels : MonoBehaviour
{
    // Variables para almacenar el nivel del jugador, experiencia actual, experiencia total y puntos de ventaja
    public int NivelDelJugador = 1;
    public int ExperienciaActual = 0;
    public int ExperienciaTotal = 0;
    public int PuntosDeVentaja = 0;

    // Referencias a los elementos de la interfaz de usuario
    public TextMeshProUGUI puntosDeVentajaTexto;
    public Image barraExperiencia;
    public TextMeshProUGUI nivelTexto;

    // Variables para controlar la animación del aumento de puntos
    public float velocidadAnimacionExperiencia = 1f;
    public AnimationCurve animCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public int ExperienciaBaseParaSubirNivel = 100; // Base de la experiencia para subir de nivel
    public int ExperienciaPerdidaPorNivel = 5; // Experiencia adicional requerida por cada nivel

    void Start()
    {
        // Al inicio del juego, actualizamos la interfaz de usuario y los puntos de ventaja
        ActualizarUI();
        ActualizarPuntosDeVentajaTexto();
    }

    void Update()
    {
        // Actualizar constantemente el texto de puntos de ventaja
        ActualizarPuntosDeVentajaTexto();
    }

    // Método para ganar experiencia total
    public void GanarExperienciaTotal(int experienciaTotal)
    {
        ExperienciaTotal += experienciaTotal; // Sumamos la experiencia total que se ganará
        // Each gain starts its own animation; overlapping coroutines each interpolate from their
        // own starting value toward the current total, which a level-up may have lowered.
        StartCoroutine(AumentarExperienciaGradual(experienciaTotal)); // Iniciamos la animación gradual de la ganancia de experiencia
    }

    // Corrutina para aumentar la experiencia gradualmente
    IEnumerator AumentarExperienciaGradual(int experienciaGanada)
    {
        int experienciaInicial = ExperienciaActual;
        float tiempoTranscurrido = 0f;

        // If the duration is 0 or less the loop is skipped and experience jumps straight to the
        // final value.
        while (tiempoTranscurrido < velocidadAnimacionExperiencia)
        {
            tiempoTranscurrido += Time.deltaTime;
            float porcentaje = Mathf.Clamp01(tiempoTranscurrido / velocidadAnimacionExperiencia);
            float curva = animCurve.Evaluate(porcentaje);

            // The cast truncates, so the bar may lag one point behind until the final assignment.
            ExperienciaActual = (int)Mathf.Lerp(experienciaInicial, ExperienciaTotal, curva);
            ActualizarUI();
            yield return null;
        }

        ExperienciaActual = ExperienciaTotal; // Aseguramos que ExperienciaActual sea el valor final
        ActualizarUI();
        ComprobarSubidaDeNivel(); // Verificamos si se puede subir de nivel con la experiencia actual
    }

    // Método para comprobar si el jugador sube de nivel
    void ComprobarSubidaDeNivel()
    {
        // A loop, not an if, so one large gain can raise several levels in a row.
        while (ExperienciaActual >= ExperienciaRequeridaParaSiguienteNivel())
        {
            SubirNivel();
        }
    }

    // Método para subir de nivel
    void SubirNivel()
    {
        int experienciaRequerida = ExperienciaRequeridaParaSiguienteNivel();
        // Both counters drop by the same amount so the experience carried over stays in step with
        // the total.
        ExperienciaActual -= experienciaRequerida;
        ExperienciaTotal -= experienciaRequerida;

        NivelDelJugador++;
        PuntosDeVentaja++;

        ActualizarUI();
        Debug.Log("¡Felicidades! Has subido de nivel. Nuevo nivel: " + NivelDelJugador);
    }

    // Método para calcular la experiencia requerida para subir al siguiente nivel
    int ExperienciaRequeridaParaSiguienteNivel()
    {
        // With base 100 and 5 per level, level 1 needs 100, level 3 needs 110.
        return ExperienciaBaseParaSubirNivel + ExperienciaPerdidaPorNivel * (NivelDelJugador - 1);
    }

    // Actualizar la interfaz de usuario con los valores actuales de nivel y experiencia
    void ActualizarUI()
    {
        // Actualizar la barra de experiencia y el texto del nivel del jugador
        float porcentajeExperiencia = (float)ExperienciaActual / ExperienciaRequeridaParaSiguienteNivel();
        barraExperiencia.fillAmount = porcentajeExperiencia;
        nivelTexto.text = NivelDelJugador.ToString();
    }

    // Método para actualizar los puntos de ventaja
    public void ActualizarPuntosDeVentaja(int cantidad)
    {
        PuntosDeVentaja += cantidad;
    }

    // Método para actualizar el texto de puntos de ventaja
    void ActualizarPuntosDeVentajaTexto()
    {
        if (puntosDeVentajaTexto != null)
        {
            puntosDeVentajaTexto.text = PuntosDeVentaja.ToString();
        }
    }
}
