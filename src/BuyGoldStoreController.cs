/*
 * After the base menu activation, the initial panel is switched off and the advanced panel is
 * switched on.
 */
using UnityEngine;

public class BuyGoldStoreController : Menu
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
