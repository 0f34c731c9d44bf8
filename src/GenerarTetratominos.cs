/*
 * Spawns a random tetromino prefab at this object's position, once at start and again each time a
 * falling piece lands, reached through the static instance.
 */
using UnityEngine;

public class GenerarTetratominos : MonoBehaviour
{
    public GameObject[] tetratominos;
    private static GenerarTetratominos instance;

    public static GenerarTetratominos Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        // Only the first spawner is kept; later copies destroy their game object.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != null)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        NuevoTetratomino();
    }

    public void NuevoTetratomino()
    {
        Instantiate(tetratominos[Random.Range(0, tetratominos.Length)], transform.position, Quaternion.identity);
    }
}
