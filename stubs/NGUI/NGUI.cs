// Stand-in for NGUI, the game's UI plug-in: the widgets the game reads and writes. A click is
// SendMessage("OnClick") on the button's object, as NGUI's camera does.
using UnityEngine;

public class UITexture : MonoBehaviour
{
    public Texture mainTexture;
    public float alpha = 1;
}

public class UILabel : MonoBehaviour
{
    public string text;
}
