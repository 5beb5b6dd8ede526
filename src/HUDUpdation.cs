using UnityEngine;

/// <summary>
/// While damageHit is set, shows the damage flash; its FadeTexture fades it out, clears damageHit
/// and hides it.
/// </summary>
public class HUDUpdation : MonoBehaviour {
	public static bool damageHit;
	public GameObject damageFlash;

	void Update () {
		if (damageHit && !damageFlash.activeSelf)
		{
			damageFlash.GetComponent<UITexture>().enabled = true;
			damageFlash.SetActive(true);
		}
	}
}
