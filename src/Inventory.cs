/*
 * Picks up objects tagged "Item" on trigger contact and stores each in the first empty slot under
 * slotHolder. It equips the new item by hiding the equip objects of every stored item before
 * enabling the new one, then highlights that item's slot border. Slots are cached once in Start
 * from slotHolder's children, so AddItem and the loops assume Start has run and that every child
 * has a Slot component. The panel is set active every frame, since the private inventoryEnabled
 * stays true in this class.
 */
using UnityEngine;

public class Inventory : MonoBehaviour
{
    public GameObject inventory;
    private bool inventoryEnabled = true;

    int allSlots;
    private GameObject[] slot;

    private GameObject currentEquipObject;

    public GameObject slotHolder;

    public AudioSource audioSource;
    public AudioClip itemPickUpSound;

    void Start()
    {
        // The slot count is fixed here, so children added to slotHolder later are never used.
        allSlots = slotHolder.transform.childCount;
        slot = new GameObject[allSlots];

        for (int i = 0; i < allSlots; i++)
        {
            slot[i] = slotHolder.transform.GetChild(i).gameObject;
        }
    }

    void Update()
    {
        if (inventoryEnabled == true)
        {
            inventory.SetActive(true);
        }
        else
        {
            inventory.SetActive(false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Item")
        {
            GameObject itemPickedUp = other.gameObject;

            // Activar el sonido de recogida de objetos si están proporcionados
            if (audioSource != null && itemPickUpSound != null)
            {
                audioSource.clip = itemPickUpSound;
                audioSource.Play();
            }

            Item item = itemPickedUp.GetComponent<Item>();
            // Order matters: the old equip object and all stored ones are hidden first, and then
            // ItemUsage enables the new one, leaving only it active. The new item is not yet in a
            // slot when DeactivateAllWeapons runs.
            if (currentEquipObject != null)
            {
                currentEquipObject.SetActive(false);
            }
            DeactivateAllWeapons();
            item.ItemUsage();
            currentEquipObject = item.equipObject;
            AddItem(itemPickedUp, item.ID, item.icon);

            ActivateSlotBorder(itemPickedUp);
        }
    }

    public void AddItem(GameObject itemObject, int itemID, Sprite itemIcon)
    {
        // The first empty slot wins. If every slot is full, nothing is stored and the picked
        // object stays active where it was.
        for (int i = 0; i < allSlots; i++)
        {
            if (slot[i].GetComponent<Slot>().item == null)
            {
                slot[i].GetComponent<Slot>().item = itemObject;
                slot[i].GetComponent<Slot>().ID = itemID;
                slot[i].GetComponent<Slot>().icon = itemIcon;
                // Parenting the object under the slot and deactivating it takes the pickup out of
                // the world.
                itemObject.transform.parent = slot[i].transform;
                itemObject.SetActive(false);

                slot[i].GetComponent<Slot>().UpdateSlot();

                return;
            }
        }
    }

    void ActivateSlotBorder(GameObject itemPickedUp)
    {
        // The border is lit on the slot holding this object and cleared on every other slot, so a
        // pickup that wasn't stored leaves all borders off.
        for (int i = 0; i < allSlots; i++)
        {
            if (slot[i].GetComponent<Slot>().item == itemPickedUp)
            {
                slot[i].GetComponent<Slot>().borde.SetActive(true);
            }
            else
            {
                slot[i].GetComponent<Slot>().borde.SetActive(false);
            }
        }
    }

    void DeactivateAllWeapons()
    {
        foreach (GameObject itemSlot in slot)
        {
            if (itemSlot.GetComponent<Slot>().item != null)
            {
                Item item = itemSlot.GetComponent<Slot>().item.GetComponent<Item>();
                if (item != null && item.equipObject != null)
                {
                    item.equipObject.SetActive(false);
                }
            }
        }
    }
}
