/*
 * Shows the power-up button only while at least one health, speed-move or cage power-up is stored.
 * The counts are checked in Start and again every frame. Clicking the button toggles the power-ups
 * panel.
 */
using UnityEngine;

public class ClickPowerUpEquip : MonoBehaviour {

	public GameObject powerupsPanel;

	/// <summary>
	/// Public and serialized, so its inspector value sets the state the first click flips from.
	/// </summary>
	public bool bSHowPanel;

	void Start () 
	{
		if (PlayerPrefs.GetInt ("C_HEALTH", 0) > 0 || PlayerPrefs.GetInt ("C_SPEEDMOVE", 0) > 0 || PlayerPrefs.GetInt ("C_CAGE", 0) > 0) 
		{
			GetComponent<BoxCollider> ().enabled = true;
			GetComponent<UITexture> ().enabled = true;
		}
		else
		{
			GetComponent<BoxCollider> ().enabled = false;
			GetComponent<UITexture> ().enabled = false;
		}
	}
	
	public void  OnClick () 
	{
		bSHowPanel=!bSHowPanel;
		if(bSHowPanel==true)
		{
			powerupsPanel.SetActive(true);
		}
		else
		{
			powerupsPanel.SetActive(false);
		}

		bSHowPanel = powerupsPanel.activeSelf;
    }

    
	void Update () 
	{
		// Polled each frame because EquipPowerUp lowers these counts, so the button vanishes the
		// frame the last one is spent.
		if (PlayerPrefs.GetInt ("C_HEALTH", 0) > 0 || PlayerPrefs.GetInt ("C_SPEEDMOVE", 0) > 0 || PlayerPrefs.GetInt ("C_CAGE", 0) > 0) 
		{
			GetComponent<BoxCollider> ().enabled = true;
			GetComponent<UITexture> ().enabled = true;
		}
		else
		{
			GetComponent<BoxCollider> ().enabled = false;
			GetComponent<UITexture> ().enabled = false;
		}
	}
}
