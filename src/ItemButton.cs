/*
 * Spawns a copy of the assigned prefab at the prefab's own position.
 */
using UnityEngine;

public class ItemButton : MonoBehaviour
{
    public GameObject prefab;

    public void CreateItem()
    {
        Instantiate(prefab);
    }
}
