/*
 * Shows the stored continue-key count each time this dialog is enabled, then hides the dialog
 * three seconds later.
 */
using UnityEngine;
using System.Collections;

public class DisableContinueDialog : MonoBehaviour {


    public TextMesh keysLeftTxt;

    int keys;
	
    void OnEnable()
    {
        keys = PlayerPrefs.GetInt("C_KEY");
        // Starting a coroutine requires the object to be active in the hierarchy. Deactivating it
        // stops the timer, so each enable starts a fresh three seconds.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine("DisableMe");

            // A negative stored count matches neither branch, and the label keeps its previous
            // text.
            if (keys > 0)
            {
                keysLeftTxt.text = keys.ToString();
            }
            else if (keys == 0)
            {
                keysLeftTxt.text = keys.ToString();
            }

        }
    }

    IEnumerator DisableMe()
    {
        yield return new WaitForSeconds(3);
        gameObject.SetActive(false);
    }
}
