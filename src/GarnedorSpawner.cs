/*
 * Initializes the Garnedor singleton when this component wakes.
 */
using UnityEngine;
using SOLDARIA;

public class GarnedorSpawner : MonoBehaviour
{

    void Awake()
    {

        Garnedor.Initialize();
    }
}
