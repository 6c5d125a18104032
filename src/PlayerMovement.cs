/*
 * Each physics step moves the player's rigidbody from the movement axes and eases the legs toward
 * the movement heading. It also turns the head toward where the mouse ray meets a horizontal plane
 * at the player's height.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
   public float speed;
   [SerializeField] public float legRotationSpeed = 10f; // Speed of rotation for playerLegs
    private Rigidbody playerRB;
    private Camera mainCamera;
    public GameObject playerLegs;
    public GameObject playerHead;
    void Start()
    {
        playerRB = GetComponent<Rigidbody>();
        mainCamera = FindFirstObjectByType<Camera>();
    }

    void FixedUpdate()
    {
        // Movement logic
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");
        // Normalizing keeps diagonal input no faster than straight input. With no input the vector
        // stays zero, so the legs keep their last heading and the body stays put.
        Vector3 direction = new Vector3(horizontal, 0, vertical).normalized;


        if (direction != Vector3.zero)
        {
            Quaternion targetLegRotation = Quaternion.LookRotation(direction);
            // With legRotationSpeed 10 and a 0.02 s step, each step closes 20% of the remaining
            // angle.
            playerLegs.transform.rotation = Quaternion.Slerp(playerLegs.transform.rotation, targetLegRotation, legRotationSpeed * Time.fixedDeltaTime);
        }

        Vector3 moveToPosition = playerRB.position + direction * speed * Time.fixedDeltaTime;
        playerRB.MovePosition(moveToPosition);

        try
        {
            // Head rotation logic
            Ray cameraRay = mainCamera.ScreenPointToRay(Input.mousePosition);
            Plane groundPlane = new Plane(Vector3.up, new Vector3(0, transform.position.y, 0));
            float rayLength;

            if (groundPlane.Raycast(cameraRay, out rayLength))
            {
                Vector3 pointToLook = cameraRay.GetPoint(rayLength);

                Debug.DrawLine(cameraRay.origin, pointToLook, Color.yellow);
                // Using the player's own height keeps the head turning only around the vertical
                // axis.
                playerHead.transform.LookAt(new Vector3(pointToLook.x, transform.position.y, pointToLook.z));
            }

        }
        catch (System.Exception ex)
        {
            Debug.LogError("Error in FixedUpdate: " + ex.Message);
        }

    }
    
}
