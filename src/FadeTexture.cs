using UnityEngine;
using System.Collections;

public class FadeTexture : MonoBehaviour
{
    public UITexture fadingTexture;
    UITexture temp;
    void OnEnable()
    {
        fadingTexture.alpha = 1.0f;
        temp = fadingTexture;
    }
    void Start()
    {
        fadingTexture.alpha = 1.0f;
        temp = fadingTexture;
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
        temp.alpha -= 1 * Time.deltaTime;
        GetComponent<UITexture>().alpha = temp.alpha;
        if (temp.alpha <= 0.0f)
        {
            HUDUpdation.damageHit = false;  

            StartCoroutine(DeactivateGO());
        }
        
    }

    IEnumerator DeactivateGO()
    {
        yield return new WaitForEndOfFrame();
        fadingTexture.enabled = false;
        gameObject.SetActive(false);
    }
}
