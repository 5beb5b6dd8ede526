/*
 * Handles the character's trigger contacts. A RadioBarrel contact costs 50 score, shows a popup
 * and calls Explode on the barrel. A wall, Obstacle or Drawer contact uses up one hit from a
 * static allowance, blinks the bed renderers and forces a swerve into a neighbouring lane. Motor
 * input is cut on such a hit and restored one second later. Once the allowance drops below 1,
 * OnDamage is called with the full current health.
 */
using UnityEngine;
using System.Collections;

public class DeathByCollision : MonoBehaviour {
	
	public CharacterHealth healthreference;
	public CharacterScript2 controller;
	public Animation hitAnimation;
	public GameObject[] bedObjects;
	/// <summary>
	/// Static, so the count is shared across instances; Start sets it to 2, and the second obstacle
	/// hit brings it to 0.
	/// </summary>
	public static int nHitLimit;
	public GameObject niggaPrefab;
    private bool bWaypointsChecked;
	public GameObject scorePopupPrefab;
	public GameObject radioBarrelPrefab;
	
	// Use this for initialization
	void Start () {
		// Relies on the exact nesting: health sits on the parent and the controller on the
		// grandparent.
		healthreference = gameObject.transform.parent.GetComponent<CharacterHealth>();
		controller = gameObject.transform.parent.parent.GetComponent<CharacterScript2>();
		nHitLimit = 2;
		bWaypointsChecked = false;
	}
	
	/// <summary>
	/// Toggles each bed renderer 10 times at 0.05 s steps, about half a second. The final loop
	/// forces all of them visible.
	/// </summary>
	IEnumerator BlinkingSequence()
	{
		int i = 10;
		bool bEn = false;
		
		while (i > 0)
		{
			yield return new WaitForSeconds(0.05f);
			for (int j = 0; j < bedObjects.Length; j++)
				bedObjects[j].renderer.enabled = !bedObjects[j].renderer.enabled;
			i--;
		}
		for (int j = 0; j < bedObjects.Length; j++)
			bedObjects[j].renderer.enabled = true;
	}
	
	IEnumerator StartTakingInput()
	{
		yield return new WaitForSeconds(1);
		StaticVariables.takeMotorInput = true;
	}
	
	
	void OnTriggerEnter (Collider collider) {
		if (collider.tag == "RadioBarrel") {
			int dirIdx = 512;
			
			// Text and colour are set on the prefab before Instantiate, so the spawned popup
			// copies them; it appears 1 unit ahead on z.
			scorePopupPrefab.GetComponent<TextMesh>().text = "-50";
			scorePopupPrefab.GetComponent<TextMesh>().color = Color.red;
			GameScore.TotalScore -= 50;
			collider.gameObject.GetComponent<RadioBarrelTrigger>().Explode(dirIdx);
			Instantiate(scorePopupPrefab, new Vector3(transform.position.x, transform.position.y, transform.position.z + 1), Quaternion.identity);
		}
		
		if (collider.tag == "wall" || collider.tag == "Obstacle" || collider.tag == "Drawer") {
			// The int overload excludes 6, giving 0 to 5; only 0 to 2 pick a line, so half of the
			// hits leave the dialog state unchanged.
			int partnerHit = Random.Range(0,6);
			if (partnerHit == 0)
				SoundManager.dialogCurrState = DialogSoundTypes.ObstacleDeath1;
			else if (partnerHit == 1)
				SoundManager.dialogCurrState = DialogSoundTypes.ObstacleDeath2;
			else if (partnerHit == 2)
				SoundManager.dialogCurrState = DialogSoundTypes.ObstacleDeath3;
			
			StaticVariables.takeMotorInput = false;
			nHitLimit--;
			controller.motor.bCollided = true;
			StartCoroutine(BlinkingSequence());
			// Pushes the character into another lane whose fixed waypoints exist on the next
			// platform, then follows that lane's limited waypoints. From 0 it tries -1 and then 1;
			// from 1 it tries 0 and then -1; from -1 it tries 0 and then 1. If none fits, the lane
			// is kept. The target keeps the current z and y and takes x from the new lane's
			// waypoint at curWayPIdx.
			if (controller.motor.nDirIdx == 0 && controller.motor.nextPlatform.fixedWaypointsL != null) {
				controller.motor.nDirIdx = -1;
				controller.motor.currentWaypoints = controller.motor.limitedWaypointsL;
				controller.motor.swipeP.z = controller.transform.position.z;
				controller.motor.swipeP.y = controller.transform.position.y;
				controller.motor.swipeP.x = controller.motor.currentWaypoints[controller.motor.curWayPIdx].x;
				controller.motor.pRotY = Quaternion.AngleAxis(-10, Vector3.up);
				controller.motor.bHoriz = true;
				if (controller.bedAnim != null) {
					controller.bedAnim.Play ("bed@Strafe_Left");
				}
			}
			else if (controller.motor.nDirIdx == 0 && controller.motor.nextPlatform.fixedWaypointsR != null) {
				controller.motor.nDirIdx = 1;
				controller.motor.currentWaypoints = controller.motor.limitedWaypointsR;
				controller.motor.swipeP.z = controller.transform.position.z;
				controller.motor.swipeP.y = controller.transform.position.y;
				controller.motor.swipeP.x = controller.motor.currentWaypoints[controller.motor.curWayPIdx].x;
				controller.motor.pRotY = Quaternion.AngleAxis(10, Vector3.up);
				controller.motor.bHoriz = true;
				if (controller.bedAnim != null) {
					controller.bedAnim.Play ("bed@Strafe_Right");
				}
			}
			else if (controller.motor.nDirIdx == 1 && controller.motor.nextPlatform.fixedWaypoints != null) {
				controller.motor.nDirIdx = 0;
				controller.motor.currentWaypoints = controller.motor.limitedWaypoints;
				controller.motor.swipeP.z = controller.transform.position.z;
				controller.motor.swipeP.y = controller.transform.position.y;
				controller.motor.swipeP.x = controller.motor.currentWaypoints[controller.motor.curWayPIdx].x;
				controller.motor.pRotY = Quaternion.AngleAxis(-10, Vector3.up);
				controller.motor.bHoriz = true;
				if (controller.bedAnim != null) {
					controller.bedAnim.Play ("bed@Strafe_Left");
				}
			}
			else if (controller.motor.nDirIdx == 1 && controller.motor.nextPlatform.fixedWaypointsL != null) {
				controller.motor.nDirIdx = -1;
				controller.motor.currentWaypoints = controller.motor.limitedWaypointsL;
				controller.motor.swipeP.z = controller.transform.position.z;
				controller.motor.swipeP.y = controller.transform.position.y;
				controller.motor.swipeP.x = controller.motor.currentWaypoints[controller.motor.curWayPIdx].x;
				controller.motor.pRotY = Quaternion.AngleAxis(-10, Vector3.up);
				controller.motor.bHoriz = true;
				if (controller.bedAnim != null) {
					controller.bedAnim.Play ("bed@Strafe_Left");
				}
			}
			else if (controller.motor.nDirIdx == -1 && controller.motor.nextPlatform.fixedWaypoints != null) {
				controller.motor.nDirIdx = 0;
				controller.motor.currentWaypoints = controller.motor.limitedWaypoints;
				controller.motor.swipeP.z = controller.transform.position.z;
				controller.motor.swipeP.y = controller.transform.position.y;
				controller.motor.swipeP.x = controller.motor.currentWaypoints[controller.motor.curWayPIdx].x;
				controller.motor.pRotY = Quaternion.AngleAxis(10, Vector3.up);
				controller.motor.bHoriz = true;
				if (controller.bedAnim != null) {
					controller.bedAnim.Play ("bed@Strafe_Right");
				}
			}
			else if (controller.motor.nDirIdx == -1 && controller.motor.nextPlatform.fixedWaypointsR != null) {
				controller.motor.nDirIdx = 1;
				controller.motor.currentWaypoints = controller.motor.limitedWaypointsR;
				controller.motor.swipeP.z = controller.transform.position.z;
				controller.motor.swipeP.y = controller.transform.position.y;
				controller.motor.swipeP.x = controller.motor.currentWaypoints[controller.motor.curWayPIdx].x;
				controller.motor.pRotY = Quaternion.AngleAxis(10, Vector3.up);
				controller.motor.bHoriz = true;
				if (controller.bedAnim != null) {
					controller.bedAnim.Play ("bed@Strafe_Right");
				}
			}
			StartCoroutine("StartTakingInput");
		}
		
		// This runs on every trigger entry, barrels included.
		if (nHitLimit < 1)
		{
			healthreference.OnDamage(healthreference.health);
		}
	}
	
	/// <summary>
	/// Waits 4 seconds, then calls OnClick on the given pause object.
	/// </summary>
	IEnumerator GameOverDelay (GamePause pauseObj) {
		yield return new WaitForSeconds(4);
		pauseObj.OnClick();
	}
}
