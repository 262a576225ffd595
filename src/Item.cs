/*
 * Holds a pickup's ID, its icon and the name of the scene object it equips. Every frame it looks
 * that object up again by name. ItemUsage switches the found object on.
 */
using System.Linq;
using UnityEngine;

public class Item : MonoBehaviour
{
    public int ID;
    public Sprite icon;
    public string equipObjectName;

    public GameObject equipObject;

private void Update()
    {
        // This overwrites any equipObject set in the inspector each frame, and it becomes null
        // when no scene object has that name.
        equipObject = FindObjectInScene(equipObjectName);

        if (equipObject != null)
        {
            if (gameObject.scene.IsValid())
            {
                Debug.Log("Se instanció el objeto");
                if (equipObject != null)
                {

                    Debug.Log("Se encontró el objeto de equipo: " + equipObject.name);
                }
                else
                {
                    Debug.LogWarning("No se encontró el objeto de equipo. Asegúrate de que el nombre sea correcto y que el objeto esté presente en la escena.");
                }
            }
        }
    }
    GameObject FindObjectInScene(string name)
{
    // FindObjectsOfTypeAll also returns inactive objects and assets. The scene.IsValid filter
    // keeps only objects in a loaded scene, and the first name match is returned, or null if there
    // is none.
    return Resources.FindObjectsOfTypeAll<GameObject>().FirstOrDefault(obj => obj.name == name && obj.scene.IsValid());
}


    public void ItemUsage()
    {
        if (equipObject != null)
        {
            equipObject.SetActive(true);
            Debug.Log("Se activó el objeto de equipo: " + equipObject.name);
        }
        else
        {
            Debug.LogWarning("No se ha asignado el objeto de equipo. Asegúrate de que el objeto esté presente en la escena.");
        }
    }


}
