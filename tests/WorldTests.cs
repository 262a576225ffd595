/*
 * Scene tests that each build objects inside a Load callback, then drive simulated time with
 * Engine.Run and contacts with Engine.Touch. Assertions read component state, objects found by
 * name, and Engine.Log. The locals are declared as null and assigned inside the callback, so they
 * are only read after Load has returned. Together the tests cover coin pickup, chest and loot-box
 * drops, door opening and inventory slots.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Level;

public class WorldTests
{
    /// <summary>
    /// Puts the object three units along z from the origin; the chest test uses it as the spawn
    /// point.
    /// </summary>
    static GameObject Spawner(string name) => Obj(name, position: new Vector3(0f, 0f, 3f));

    [Fact]
    public void CoinFliesFasterToThePlayerAndTheLabelCountsUp()
    {
        PlayerMoney money = null;
        GameObject coin = null;
        Load(() =>
        {
            money = Obj("Player", "Player").AddComponent<PlayerMoney>();
            money.gameObject.AddComponent<CapsuleCollider>();
            money.moneyText = Text();
            coin = Object.Instantiate(CoinPrefab(), new Vector3(20f, 0f, 0f), Quaternion.identity);
        });
        // The coin starts 20 units out on x, so the distance it has moved is 20 minus its current
        // x.
        Engine.Run(0.3f);
        float first = 20f - coin.transform.position.x;
        Engine.Run(0.3f);
        // Isolates the second interval: if x is 18.5 after the first run, first is 1.5; if x is
        // then 16.5, second is 20 - 1.5 - 16.5 = 2, which is larger, so the coin is speeding up.
        float second = 20f - first - coin.transform.position.x;
        Assert.True(first > 1.4f && second > first);

        // The touch hides the coin's renderer but leaves the object in place, and adds between 5
        // and 20 to the total.
        Engine.Touch(money.GetComponent<Collider>(), coin.GetComponent<Collider>());
        Assert.False(coin.GetComponent<MeshRenderer>().enabled);
        Assert.InRange(money.totalMoney, 5, 20);
        Engine.Run(0.3f);
        // 0.3 s after pickup the label must show a value strictly between zero and the total, so
        // the count is animating rather than jumping.
        Assert.InRange(int.Parse(money.moneyText.text), 1, money.totalMoney - 1);
        Engine.Run(2f);
        Assert.Equal(money.totalMoney.ToString(), money.moneyText.text);
        // Uses Unity's overloaded ==, which is true once the coin object has been destroyed.
        Assert.True(coin == null);
    }

    [Fact]
    public void ChestOpensOnceAndDropsCoinsAndGrenadesAfterThreeSeconds()
    {
        OpenChest chest = null;
        Collider player = null;
        Load(() =>
        {
            player = Add<CapsuleCollider>("Player", "Player");
            chest = Add<OpenChest>("Cofre");
            chest.gameObject.AddComponent<BoxCollider>();
            chest.notificationSound = chest.gameObject.AddComponent<AudioSource>();
            chest.spawnSound = Add<AudioSource>("Sonido");
            chest.chestAnimator = chest.gameObject.AddComponent<Animator>();
            chest.spawnPoint = Spawner("Salida").transform;
            chest.moneyPrefab = CoinPrefab();
            chest.grenadePrefab = Prefab<SphereCollider>("GranadaItem", "GranadaItem");
        });
        Engine.Run(0.1f);
        // The chest is touched twice in a row, so the assertions below run after a repeated
        // contact.
        Engine.Touch(player, chest.GetComponent<Collider>());
        Engine.Touch(player, chest.GetComponent<Collider>());
        Assert.True(chest.notificationSound.isPlaying);
        Assert.True(chest.chestAnimator.GetBool("OpenChestAnimation"));
        // Measured from the touch at 0.1 s: the spawn sound is playing at 2.55 s but no coins
        // exist yet. By 3.05 s the drops are present, so they appear inside that window.
        Engine.Run(2.55f);
        Assert.True(chest.spawnSound.isPlaying);
        Assert.Equal(0, Count("Money"));
        Engine.Run(0.5f);
        Assert.InRange(Count("Money"), 5, 10);
        Assert.InRange(Count("GranadaItem"), 3, 5);
    }

    [Fact]
    public void LootBoxesSharingAPoolNeverSpawnTheSameItemAndAnEmptyPoolIsLogged()
    {
        LootBox[] boxes = null;
        Collider player = null;
        Load(() =>
        {
            player = Add<CapsuleCollider>("Player", "Player");
            // Three boxes share one array of two prefabs, so at least one box finds the pool
            // already used.
            GameObject[] items = { Prefab<BoxCollider>("Escopeta"), Prefab<BoxCollider>("Rifle") };
            boxes = Enumerable.Range(0, 3).Select(i =>
            {
                var box = Add<LootBox>("Caja" + i);
                box.gameObject.AddComponent<BoxCollider>();
                box.animator = box.gameObject.AddComponent<Animator>();
                box.spawnPoint = box.transform;
                box.itemsToSpawn = items;
                return box;
            }).ToArray();
        });
        Engine.Run(0.1f);
        foreach (LootBox box in boxes) Engine.Touch(player, box.GetComponent<Collider>());
        Assert.True(boxes[0].animator.GetBool("open"));
        // Nothing spawns 3.2 s after the touches; by 3.4 s both prefabs exist as clones.
        Engine.Run(3.2f);
        Assert.Null(GameObject.Find("Rifle(Clone)"));
        Engine.Run(0.2f);
        Assert.NotNull(GameObject.Find("Rifle(Clone)"));
        Assert.NotNull(GameObject.Find("Escopeta(Clone)"));
        // The third box is the one expected to log the empty pool.
        Assert.Contains("No more items to spawn.", Engine.Log);
        Engine.Run(0.7f);
        // About 4.1 s after the touches, every box, including the one that spawned nothing, must
        // be destroyed.
        Assert.All(boxes, box => Assert.True(box == null));
    }

    [Fact]
    public void DoorOpensOnceWhenEveryMonitoredObjectIsInactiveOrDestroyed()
    {
        OpenDoor door = null;
        GameObject zombie = null, ghost = null;
        Load(() =>
        {
            zombie = Obj("Zombie");
            ghost = Obj("Fantasma");
            door = Add<OpenDoor>("Puerta");
            door.doorAnimator = door.gameObject.AddComponent<Animator>();
            door.openDoorSound = new AudioClip { length = 1f };
            door.objectsToMonitor = new System.Collections.Generic.List<GameObject> { zombie, ghost };
        });
        Engine.Run(0.1f);
        // Deactivating only one monitored object must not open the door.
        zombie.SetActive(false);
        Engine.Run(0.1f);
        Assert.False(door.doorAnimator.GetBool("Open"));
        Object.Destroy(ghost);
        Engine.Run(0.05f);
        // Destroying the remaining object opens the door within 0.05 s.
        Assert.True(door.doorAnimator.GetBool("Open"));
        Assert.True(GameObject.Find("TempAudio").GetComponent<AudioSource>().isPlaying);
        // The clip length is 1 s, so 1.1 s is enough for the temporary audio object to be removed.
        Engine.Run(1.1f);
        Assert.Null(GameObject.Find("TempAudio"));
    }

    [Fact]
    public void ItemGoesToTheFirstEmptySlotAndIsEquippedUntilTheSlotsAreFull()
    {
        Inventory inventory = null;
        Item[] items = null;
        GameObject[] equips = null;
        Load(() =>
        {
            inventory = Obj("Player", "Player").AddComponent<Inventory>();
            inventory.gameObject.AddComponent<CapsuleCollider>();
            inventory.inventory = Obj("Panel");
            inventory.slotHolder = Obj("Slots");
            // Only two slots exist, so the third item must find the inventory full.
            for (int i = 0; i < 2; i++)
            {
                var slot = Obj("Slot" + i, parent: inventory.slotHolder.transform).AddComponent<Slot>();
                slot.gameObject.AddComponent<Image>();
                slot.borde = Obj("Borde", parent: slot.transform);
            }
            // The equip objects start inactive, and each item refers to its equip object by name.
            equips = new[] { Obj("Espada"), Obj("Hacha"), Obj("Lanza") };
            items = equips.Select((equip, i) =>
            {
                equip.SetActive(false);
                var item = Add<Item>("Item" + i, "Item");
                item.gameObject.AddComponent<BoxCollider>();
                item.ID = i;
                item.icon = new Sprite();
                item.equipObjectName = equip.name;
                return item;
            }).ToArray();
        });
        Engine.Run(0.1f);
        Collider body = inventory.GetComponent<Collider>();
        Slot[] slots = Enumerable.Range(0, 2).Select(i => inventory.slotHolder.transform.GetChild(i).GetComponent<Slot>()).ToArray();
        Engine.Touch(body, items[0].GetComponent<Collider>());
        Engine.Touch(body, items[1].GetComponent<Collider>());
        // After two pickups the second item fills slot 1. The border and the active equip move to
        // that latest item, and the picked-up object is deactivated.
        Assert.Same(items[1].gameObject, slots[1].item);
        Assert.Same(items[1].icon, slots[1].GetComponent<Image>().sprite);
        Assert.False(slots[0].borde.activeSelf);
        Assert.True(slots[1].borde.activeSelf);
        Assert.False(equips[0].activeSelf);
        Assert.True(equips[1].activeSelf);
        Assert.False(items[1].gameObject.activeSelf);

        // With both slots full, the third item stays active with no parent, and the border on slot
        // 1 is cleared.
        Engine.Touch(body, items[2].GetComponent<Collider>());
        Assert.True(items[2].gameObject.activeSelf);
        Assert.Null(items[2].transform.parent);
        Assert.False(slots[1].borde.activeSelf);
    }
}
