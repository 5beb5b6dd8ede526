/*
 * Draws an immediate-mode menu centered on screen with Play, Options and Quit buttons. Play loads
 * the sd2 scene, Quit exits the app, and Options does nothing.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour
{
    public float buttonWidth;
    public float buttonHeight;
    public float labelWidth;
    public float labelHeight;

    void Start()
    {
        // Overrides any inspector values; the label sizes are never set or read.
        buttonWidth = 60;
        buttonHeight = 30;
    }

    void OnGUI()
    {
        // Screen.width / 2 is integer division. On a 1080 by 1920 screen, Play sits at x 510 and y
        // 930, and the buttons below are 35 and 70 pixels lower.
        if (GUI.Button(new Rect((Screen.width / 2 - buttonWidth / 2), (Screen.height / 2 - buttonHeight), buttonWidth, buttonHeight), new GUIContent("Play")))
        {
            Application.LoadLevel("sd2");
        }

        if (GUI.Button(new Rect((Screen.width / 2 - buttonWidth / 2), (Screen.height / 2 - buttonHeight + 35), buttonWidth, buttonHeight), new GUIContent("Options")))
        {
           
        }

        if (GUI.Button(new Rect((Screen.width / 2 - buttonWidth / 2), (Screen.height / 2 - buttonHeight + 70), buttonWidth, buttonHeight), new GUIContent("Quit")))
        {
            Application.Quit();
        }
    }
}
