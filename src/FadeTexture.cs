/*
 * Fades a texture out each time the object is enabled. OnEnable sets alpha to 1, and Update lowers
 * it by one per second while copying it onto this object's own UITexture. At zero it clears
 * HUDUpdation.damageHit and deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class FadeTexture : MonoBehaviour
{
    public UITexture fadingTexture;
    void OnEnable()
    {
        fadingTexture.alpha = 1.0f;
    }
    void Start()
    {
        fadingTexture.alpha = 1.0f;
    }
    void OnDisable()
    {
        fadingTexture.alpha = 0.0f;
    }
    void Awake()
    {
        fadingTexture.alpha = 0.0f;
    }
    void Update()
    {
        // At 60 frames per second this drops about 0.0167 a frame and reaches zero in one second.
        fadingTexture.alpha -= 1 * Time.deltaTime;
        GetComponent<UITexture>().alpha = fadingTexture.alpha;
        if (fadingTexture.alpha <= 0.0f)
        {
            HUDUpdation.damageHit = false;  

            StartCoroutine(DeactivateGO());
        }
        
    }

    IEnumerator DeactivateGO()
    {
        // Resumes after this frame renders, and only then disables the texture and deactivates the
        // object.
        yield return new WaitForEndOfFrame();
        fadingTexture.enabled = false;
        gameObject.SetActive(false);
    }
}
