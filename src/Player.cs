/*
 * An empty MonoBehaviour: its Start and Update methods do nothing.
 */
using UnityEngine;

public class Player : MonoBehaviour
{



    void Start()
    {
        
    }



   
    void Update()
    {
        
    }
}
