/*
 * On activation it first runs the base menu activation, then hides the initial panel and shows the
 * advanced one.
 */
using UnityEngine;

public class BuyCashStoreController : Menu
{
    public GameObject initialPanel;
    public GameObject advancedPanel;

    public override void OnMenuActivated()
    {
        base.OnMenuActivated();
        checkPanels();
    }

    public void checkPanels()
    {
        initialPanel.SetActive(false);
        advancedPanel.SetActive(true);
    }
}
