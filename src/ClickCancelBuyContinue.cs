/*
 * On click, deactivates the parent object, hiding it and every child, this button included.
 */
using UnityEngine;

public class ClickCancelBuyContinue : MonoBehaviour {

    void OnClick()
    {
        transform.parent.gameObject.SetActive(false);
    }
}
