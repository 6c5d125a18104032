using UnityEngine;

public class Move : MonoBehaviour
{
    [SerializeField] Vector3 direction;
    [SerializeField] float speed;
    private Rigidbody rb;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        // The direction is local and converted every physics step, so movement follows the
        // object's rotation and overwrites any other velocity.
        var vel = transform.TransformDirection(direction);
        rb.linearVelocity = vel * speed;
    }
}
