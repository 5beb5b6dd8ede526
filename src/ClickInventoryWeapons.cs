/*
 * Switches the store to its weapons panel. On click it marks this button selected, shows the
 * weapons panel, hides the beds panel and resets the paired beds button. DisablePanel, which that
 * button calls, reverses this.
 */
using UnityEngine;

public class ClickInventoryWeapons : MonoBehaviour {

    /// <summary>
    /// Needs at least two entries: index 0 is the idle look and index 1 the selected look.
    /// </summary>
    public Texture[] weaponBtnTextures;

    UITexture currTexture;

    public GameObject storePanelWeapons;
    public GameObject storePanelBeds;
    public static bool bWeaponOn;

    public ClickInventoryBeds _disableBedRef;
    
	// Use this for initialization
	void Start () 
    {
        currTexture = GetComponent<UITexture>();
	}

    void OnClick()
    {
        currTexture.mainTexture = weaponBtnTextures[1];
        storePanelWeapons.SetActive(true);
        storePanelBeds.SetActive(false);
        _disableBedRef.DisablePanel();
    }

    public void DisablePanel()
    {
        storePanelWeapons.SetActive(false);
        currTexture.mainTexture = weaponBtnTextures[0];
    }
}
