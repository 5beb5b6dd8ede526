/*
 * A component with no fields or messages of its own, so adding it changes nothing.
 */
using UnityEngine;

public class CutsceneManager : MonoBehaviour {
}
