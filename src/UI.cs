using UnityEngine;

public class UI : MonoBehaviour
{
    public GameObject weaponSelectScreen;
    // Start is called before the first frame update
    void Start()
    {
        // Toggles timeScale, so the game starts paused only if timeScale is 1 at Start.
        TogglePause();
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space) && weaponSelectScreen.activeSelf)
        {
            weaponSelectScreen.SetActive(false);
            TogglePause();
        }
    }
    void TogglePause()
    {
        // Any value other than 1, including 0, becomes 1.
        Time.timeScale = Time.timeScale == 1? 0 : 1;
    }
}
