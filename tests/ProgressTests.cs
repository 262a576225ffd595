/*
 * Checks experience, levels and the three perk buttons. LoadShop builds one player with health and
 * levels, plus three perk buttons that share one Ventajas, and stores them in fields for each test
 * to drive. xUnit creates a fresh instance for each test, so the fields never carry over between
 * tests.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Level;

public class ProgressTests
{
    PlayerHealth health;
    PlayerLevels levels;
    ComprarDaño daño;
    ComprarVida vida;
    ComprarVelocidad velocidad;

    void LoadShop() => Load(() =>
    {
        GameObject player = Obj("Player", "Player");
        health = Health(player);
        levels = Levels(player);
        levels.puntosDeVentajaTexto = Text();
        daño = Shop();
        vida = Add<Button>("Vida").gameObject.AddComponent<ComprarVida>();
        vida.ventajas = daño.ventajas;
        vida.playerLevels = levels;
        vida.puntosInvertidosTexto = Text();
        velocidad = Add<Button>("Velocidad").gameObject.AddComponent<ComprarVelocidad>();
        velocidad.ventajas = daño.ventajas;
        velocidad.playerLevels = levels;
        velocidad.textNivelVelocidad = Text();
    });

    /// <summary>
    /// Each round clicks vida, daño, velocidad in that order, so when points run out the earlier
    /// buttons buy first.
    /// </summary>
    void ClickAll(int times = 1)
    {
        for (int i = 0; i < times; i++)
            foreach (Component perk in new Component[] { vida, daño, velocidad })
                perk.GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void ExperienceCountsUpAndALargeGainRaisesSeveralLevels()
    {
        LoadShop();
        Engine.Run(0.1f);
        // Experience counts up over time rather than at once. After 0.5 seconds it sits between
        // 100 and 150 at level 1. By 1.1 seconds the 250 points have raised two levels, leaving 45
        // toward a level that takes 110, so the bar reads 45/110.
        levels.GanarExperienciaTotal(250);
        Engine.Run(0.5f);
        Assert.InRange(levels.ExperienciaActual, 100, 150);
        Assert.Equal(1, levels.NivelDelJugador);
        Engine.Run(0.6f);
        Assert.Equal(3, levels.NivelDelJugador);
        Assert.Equal(2, levels.PuntosDeVentaja);
        Assert.Equal(45, levels.ExperienciaActual);
        Assert.Equal(45f / 110f, levels.barraExperiencia.fillAmount, 4);
        Assert.Equal("3", levels.nivelTexto.text);
        Assert.Equal("2", levels.puntosDeVentajaTexto.text);

        // Gains of 100 and then 10 are added while the count is still running. Both are counted,
        // ending at level 4 with 45 experience again.
        levels.GanarExperienciaTotal(100);
        Engine.Run(0.5f);
        levels.GanarExperienciaTotal(10);
        Engine.Run(1.5f);
        Assert.Equal(4, levels.NivelDelJugador);
        Assert.Equal(45, levels.ExperienciaActual);
    }

    [Fact]
    public void PerkButtonsSpendPointsAndBuyNothingWithoutThem()
    {
        LoadShop();
        Engine.Run(0.1f);
        levels.PuntosDeVentaja = 3;
        // Three points cover only the first round of three clicks, so the second round buys
        // nothing and logs the warning. One vida purchase adds 2 to the maximum, taking it from
        // 100 to 102.
        ClickAll(2);
        Assert.Equal(0, levels.PuntosDeVentaja);
        Assert.Equal(102, health.maxHealth);
        Assert.Equal(1, daño.ventajas.sumadorDeVida);
        Assert.Equal(1, daño.GetPuntosInvertidos());
        Assert.Equal(1, velocidad.puntosInvertidos);
        Assert.Equal("1", vida.puntosInvertidosTexto.text);
        Assert.Equal("1", velocidad.textNivelVelocidad.text);
        Assert.Contains("Warning: No se pueden invertir más puntos o no hay suficientes puntos de ventaja.", Engine.Log);
    }

    [Fact]
    public void PerksStopAtTheirCaps()
    {
        LoadShop();
        Engine.Run(0.1f);
        levels.PuntosDeVentaja = 500;
        // With 500 points each cap holds: the maximum stops at 200 (50 vida purchases of 2),
        // damage at 80 and speed at 30. That is 50 + 80 + 30 = 160 points spent, leaving 340.
        ClickAll(100);
        Assert.Equal(200, health.maxHealth);
        Assert.Equal(80, daño.GetPuntosInvertidos());
        Assert.Equal(30, velocidad.puntosInvertidos);
        Assert.Equal(340, levels.PuntosDeVentaja);
    }
}
