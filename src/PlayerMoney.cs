using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

/// <summary>
/// totalMoney is the real balance; money is only the displayed value that counts up toward it.
/// </summary>
public class PlayerMoney : MonoBehaviour
{
    public int totalMoney = 0;
    public TextMeshProUGUI moneyText;
    public float updateSpeed = 10f;

    private int money;

    void Start()
    {
        // Inicializamos el dinero mostrado en cero
        money = 0;
        UpdateMoneyText();
    }

    void OnTriggerEnter(Collider other)
    {
        // Verificar si el objeto que colisiona tiene la etiqueta de "Money"
        if (other.gameObject.CompareTag("Money"))
        {
            // Añadimos una cantidad aleatoria de dinero al jugador
            int totalMoneyCollected = Random.Range(5, 21);
            totalMoney += totalMoneyCollected;

            // Iniciamos la actualización del texto del dinero para que suba gradualmente
            StartCoroutine(UpdateMoneyTextCoroutine(totalMoneyCollected));
        }
    }

    // Corrutina para actualizar el texto del dinero de forma gradual
    IEnumerator UpdateMoneyTextCoroutine(int totalMoneyCollected)
    {
        int startMoney = money;
        int endMoney = totalMoney;
        float elapsedTime = 0f;

        // Stops as soon as the shown value reaches the balance captured at start, then snaps to
        // it.
        while (money < endMoney)
        {
            elapsedTime += Time.deltaTime;
            // Counts up at about updateSpeed units per second regardless of the gained amount:
            // gaining 20 at speed 10 takes about 2 seconds.
            money = (int)Mathf.Lerp(startMoney, endMoney, (elapsedTime * updateSpeed) / (endMoney - startMoney));
            UpdateMoneyText();
            yield return null;
        }

        money = endMoney; // Aseguramos que la cantidad final sea exacta
        UpdateMoneyText();
    }

    // Actualizar el texto del dinero en la interfaz de usuario
    void UpdateMoneyText()
    {
        moneyText.text = money.ToString();
    }
}
