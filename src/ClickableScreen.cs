using UnityEngine;
using UnityEngine.EventSystems;

public class ClickableScreen : MonoBehaviour, IPointerClickHandler
{
    public MenuManager manager;
    public Menu gotoMenu;
    private bool canGoToMenues = false;
    private float timer = 0;

    public LanguageComponent loadingText;


    void Update()
    {
        timer += Time.deltaTime;
        // After 3 s of frame time, taps are enabled; the flag keeps EnableTaps from running every
        // frame.
        if(canGoToMenues == false && timer >= 3)
        {
            EnableTaps();
        }
    }

    public void EnableTaps()
    {
        this.canGoToMenues = true;
        // Text index 0 replaces the loading text once taps work.
        loadingText.changeText(0);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (this.canGoToMenues)
        {
            manager.GoToMainMenu();
        }
    }
}
