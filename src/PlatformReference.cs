/*
 * Links a cell object to its cCell record and floor renderer; Scenes.Cell sets the renderer only.
 */
using UnityEngine;

public class PlatformReference : MonoBehaviour {
	public cCell myCell;
	public Renderer platformRendererRef;
}
