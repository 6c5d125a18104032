/*
 * Turns a button into a weapon picker: clicking passes its weapon to the assigned ShootController
 * and highlights its "Selected" child. Static selectedLeft and selectedRight are shared by all
 * instances, so each hand has one highlighted button and picking another unhighlights the previous
 * one.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponSelectionUI : MonoBehaviour
{
    public enum HandType { Left, Right }
    public HandType handType;

    private Button thisButton;
    public Weapon weapon;
    private static WeaponSelectionUI selectedLeft;
    private static WeaponSelectionUI selectedRight;
    public ShootController shootController;
    private GameObject highlightObject;
    [Header("Optional Settings")]
    public bool selectedByDefault = false;

    void Start()
    {
        thisButton = GetComponent<Button>();
        thisButton.onClick.AddListener(OnClick);

        // Find searches direct children only; if none is found, a warning is logged and
        // highlighting does nothing.
        highlightObject = transform.Find("Selected")?.gameObject;

        if(highlightObject != null)
        {
            highlightObject.SetActive(false);
        }
        else
        {
            Debug.LogWarning("No 'Selected' child found for " + gameObject.name);
        }

        if(selectedByDefault)
        {
            // Start order between buttons is not fixed, so if two default buttons share a hand,
            // whichever starts last stays selected.
            SelectThisButtonAtStart();
        }
    }

    void SelectThisButtonAtStart()
    {
        shootController.SetWeapon(weapon);

        if (handType == HandType.Left)
        {
            if (selectedLeft != null)
            {
                selectedLeft.Unhighlight();
            }
            selectedLeft = this;
        }
        else
        {
            if (selectedRight != null)
            {
                selectedRight.Unhighlight();
            }
            selectedRight = this;
        }

        Highlight();
    }

    void OnClick()
    {
        // Both hands call SetWeapon on their controller, so if they share one, the last click of
        // either hand sets the weapon that fires.
        shootController.SetWeapon(weapon);

        if (handType == HandType.Left)
        {
            if (selectedLeft != null)
            {
                selectedLeft.Unhighlight();
            }
            selectedLeft = this;
        }
        else
        {
            if (selectedRight != null)
            {
                selectedRight.Unhighlight();
            }
            selectedRight = this;
        }

        Highlight();
    }

    void Highlight()
    {
        if (highlightObject != null)
        {
            highlightObject.SetActive(true);
        }
    }

    void Unhighlight()
    {
        if (highlightObject != null)
        {
            highlightObject.SetActive(false);
        }
    }
}
