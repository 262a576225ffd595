/*
 * Each frame copies the main camera's forward direction onto this object.
 */
using UnityEngine;

public class LogicaseguiCamara : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
         transform.forward = Camera.main.transform.forward;
    }
}
