using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One inventory slot under Inventory.slotHolder: holds the picked-up item and shows its icon.
/// </summary>
public class Slot : MonoBehaviour
{
    public GameObject item;
    public int ID;
    public Sprite icon;
    public GameObject borde; // Borde que marca el objeto equipado

    public void UpdateSlot()
    {
        // Muestra el icono del objeto en la imagen del slot
        GetComponent<Image>().sprite = icon;
    }
}
