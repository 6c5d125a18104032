using System.Numerics;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class FreezeInArea : MonoBehaviour
{
    public GameObject freezeArea; // Trigger for freeze

    void Update()
    {
        // Check for bullet keybinds to spawn triggers
        if (Input.GetKeyDown(KeyCode.F))
        {
            // Spawned at the player. The area prefab applies the effect itself.
            Instantiate(freezeArea, transform.position, UnityEngine.Quaternion.identity);
        }
    }
}
