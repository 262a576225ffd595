/*
 * Spawns "-damage" text popups near a spawn point, scattered at random so they don't overlap
 * recent ones. DisplayDamage gets a position from GetRandomPosition, which checks it against the
 * shared activeDamageTexts list. Each popup is destroyed after 1.5 seconds, and a coroutine
 * removes it from the list at the same time.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ShowDamage : MonoBehaviour
{
    public GameObject damageTextPrefab;
    public Transform damageTextContainer;
    public Transform damageTextSpawnPoint;
    public float spawnRadius = 0.5f; // Radio de spawn alrededor del punto de spawn
    public float minimumDistance = 0.1f; // Distancia mínima entre los textos de daño

    private List<Transform> activeDamageTexts = new List<Transform>();

    public void DisplayDamage(int damage, bool isCritical)
    {
        // Nothing is spawned unless all three references are set.
        if (damageTextPrefab != null && damageTextContainer != null && damageTextSpawnPoint != null)
        {
            Vector3 spawnPosition = GetRandomPosition();
            GameObject damageObject = Instantiate(damageTextPrefab, spawnPosition, Quaternion.identity, damageTextSpawnPoint);

            TextMeshProUGUI damageText = damageObject.GetComponent<TextMeshProUGUI>();
            Animator animator = damageObject.GetComponent<Animator>();

            if (damageText != null)
            {
                damageText.text = $"-{damage}";
                // Critical hits get a fixed highlight colour; other hits keep the prefab's own
                // colour.
                damageText.color = isCritical ? (Color)new Color32(0xFB, 0xFF, 0x28, 255) : damageText.color;
            }

            if (animator != null)
            {
                animator.SetTrigger("Spawn");
            }

            activeDamageTexts.Add(damageObject.transform);
            Destroy(damageObject, 1.5f);
            // Uses the same 1.5-second delay as Destroy, so the list drops the text when it
            // disappears.
            StartCoroutine(RemoveFromActiveListAfterDelay(damageObject.transform, 1.5f));
        }
    }

    private Vector3 GetRandomPosition()
    {
        Vector3 spawnPosition;
        bool isValidPosition;
        // Picks points in a disc of spawnRadius on the spawn point's XY plane, retrying until no
        // listed text is closer than minimumDistance.
        do
        {
            Vector2 randomCirclePoint = Random.insideUnitCircle * spawnRadius;
            spawnPosition = damageTextSpawnPoint.position + new Vector3(randomCirclePoint.x, randomCirclePoint.y, 0f);

            isValidPosition = true;
            foreach (Transform activeDamageText in activeDamageTexts)
            {
                // The null check skips entries whose object is already destroyed but not yet
                // removed from the list.
                if (activeDamageText != null && Vector3.Distance(spawnPosition, activeDamageText.position) < minimumDistance)
                {
                    isValidPosition = false;
                    break;
                }
            }
        } while (!isValidPosition);

        return spawnPosition;
    }

    private System.Collections.IEnumerator RemoveFromActiveListAfterDelay(Transform textTransform, float delay)
    {
        yield return new WaitForSeconds(delay);
        activeDamageTexts.Remove(textTransform);
    }
}
