using UnityEngine;

public class Billboard : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        transform.LookAt(Camera.main.transform);
        // LookAt aims the forward axis at the camera. The 180° turn shows the front face to the
        // camera instead.
        transform.Rotate(0, 180, 0);
    }
}
