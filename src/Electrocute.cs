/*
 * Pressing E spawns the electrocute prefab five units in front of this object and draws its line
 * renderer from here to that spot.
 */
using UnityEngine;

public class Electrocute : MonoBehaviour
{
    public GameObject electrocutePrefab; // The prefab for the electrocute

    void Update()
    {
        // Check for electrocute keybind
        if (Input.GetKeyDown(KeyCode.E))
        {
            // Instantiate the electrocute
            var electrocutePosition = transform.position + transform.forward * 5;
            GameObject electricObj = Instantiate(electrocutePrefab, electrocutePosition, Quaternion.identity);

            ElectrocuteController electrocuteController = electricObj.GetComponent<ElectrocuteController>();
            if (electrocuteController != null)
            {
                // This runs before the new object's Start, so the controller's lineRenderer is
                // still unset and only its position moves. The line is drawn just below instead.
                electrocuteController.UpdateElectrocutePosition(electrocutePosition);

                LineRenderer lineRenderer = electricObj.GetComponent<LineRenderer>();
                if (lineRenderer != null)
                {
                    lineRenderer.SetPosition(0, transform.position);
                    lineRenderer.SetPosition(1, electrocutePosition);
                }
            }
        }
    }
}
