/*
 * Sets the target frame rate from an inspector value once at start.
 */
using UnityEngine;

public class Fps : MonoBehaviour
{
    [SerializeField]
    private int CantidadFps;

    private void Start()
    {
        Application.targetFrameRate = CantidadFps;
    }
}
