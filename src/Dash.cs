/*
 * Gives the player charge-based dashes. dashValue is a meter from 0 to 1 split into dashCount
 * charges, and it refills over dashCooldown seconds while not dashing. A dash applies a velocity
 * burst along the input direction, and Update ends it after dashDuration by zeroing velocity.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Dash : MonoBehaviour
{
    public float dashDistance = 5f;
    public float dashDuration = 0.2f;
    public KeyCode dashKey = KeyCode.Space;
    [SerializeField] float dashCount;
    [SerializeField] float dashValue=1;
    [SerializeField] float dashCooldown = 1f;
    float dashTimer;
    bool isDashing;
    Vector3 dashDirection;
    PlayerMovement playerMovement;
    Rigidbody playerRB;
    public Slider dashSlider;
    public TextMeshProUGUI dashText;
    // Start is called before the first frame update
    void Start()
    {
        playerMovement = GetComponent<PlayerMovement>();
        playerRB = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        // With dashCount 3 and dashValue 0.8, the text shows floor(2.4) = 2 and the slider 0.4. A
        // full meter is forced to 1 because the remainder would wrap.
        dashText.text = Mathf.FloorToInt(dashValue / (1 / dashCount)).ToString();
        var curValue = dashValue % (1 / dashCount) / (1 / dashCount);
        dashSlider.value = dashValue == 1 ? 1 : curValue;
        //Recharge dash
        if (!isDashing)
            dashValue = Mathf.Clamp(dashValue + Time.deltaTime / dashCooldown, 0, 1);

        // Initiate a dash
        if (Input.GetKeyDown(dashKey) && !isDashing && dashValue >= 1/dashCount)
        {
            StartDash();
        }

        // Handle ongoing dash
        if (isDashing)
        {
            dashTimer -= Time.deltaTime;

            if (dashTimer <= 0)
            {
                EndDash();
            }
        }
    }

    void StartDash()
    {
        // Get dash direction
        dashDirection = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")).normalized;

        // If no input, don't dash
        if (dashDirection == Vector3.zero) return;

        // Charge is spent only once a direction exists; with no input, StartDash returns earlier
        // at no cost.
        isDashing = true;
        dashValue -= 1 / dashCount;
        // Speed is dashDistance / dashDuration (5 / 0.2 = 25 units/s), so over the timer the
        // player travels about dashDistance.
        dashTimer = dashDuration;

        // Move the player
        playerRB.AddForce(dashDirection * dashDistance / dashDuration, ForceMode.VelocityChange);
    }

    void EndDash()
    {
        isDashing = false;
        playerRB.linearVelocity = Vector3.zero;
    }
}
