using UnityEngine;

public class CameraFollow : MonoBehaviour
{

    public GameObject player;
    [SerializeField] private Vector3 offset;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// LateUpdate runs after movement, so the camera uses this frame's player position.
    /// </summary>
    void LateUpdate()
    {
        transform.position = player.transform.position + offset;
    }
}
