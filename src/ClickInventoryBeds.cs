/*
 * Switches the store to its beds panel. On click it marks this button selected, shows the beds
 * panel, hides the weapons panel and resets the paired weapons button. DisablePanel, which that
 * button calls, reverses this.
 */
using UnityEngine;

public class ClickInventoryBeds : MonoBehaviour {

    /// <summary>
    /// Needs at least two entries: index 0 is the idle look and index 1 the selected look.
    /// </summary>
    public Texture[] bedBtnTextures;

    UITexture currTexture;

    public GameObject storePanelWeapons;
    public GameObject storePanelBeds;
    public static bool bBedsOn;

    public ClickInventoryWeapons _disableWeaponsRef;

    // Use this for initialization
    void Start () 
    {
        currTexture = GetComponent<UITexture>();
    }
	
	void OnClick()
    {
        currTexture.mainTexture = bedBtnTextures[1];
        storePanelBeds.SetActive(true);
        storePanelWeapons.SetActive(false);
        _disableWeaponsRef.DisablePanel();
    }

    public void DisablePanel()
    {
        storePanelBeds.SetActive(false);
        currTexture.mainTexture = bedBtnTextures[0];
    }
}
