using UnityEngine;

/// <summary>
/// Once showLoadingText is raised, shows the label, shifts the buttons 400 units right and lowers
/// the flag again.
/// </summary>
public class GameOverMenu : MonoBehaviour {
	
	public GameObject label;
	public GameObject buttons;
	public bool showLoadingText;
	
	void Start () 
	{
		showLoadingText=false;
	
	}
	
	void Update()
	{
		if(showLoadingText)
		{
			buttons.transform.Translate(new Vector3(400,0,0));
			label.SetActive(true);
			showLoadingText=false;
		}
	}
}
