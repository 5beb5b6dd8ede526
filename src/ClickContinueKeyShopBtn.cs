/*
 * On click, deactivates this button's parent, hiding it along with all its children.
 */
using UnityEngine;

public class ClickContinueKeyShopBtn : MonoBehaviour {

	void OnClick()
    {
        transform.parent.gameObject.SetActive(false);
	}
}
