/*
 * Moves the rider along a track of cells. Update adds up travelled distance and finds the cell it
 * falls in. On entering a cell it copies that cell's and the next cell's waypoints into ten-point
 * lane arrays and spawns obstacles and creeps two cells ahead. It then eases forward speed and the
 * camera by slope type and turns taps, swipes, tilt and arrow keys into lane changes. LateUpdate
 * steers toward the next waypoint, slides sideways during a lane change and steps along the
 * spline. A Timer coroutine drives a gradual speed-up that CharacterHealth resets through the
 * shared statics.
 */
using UnityEngine;
using System.Collections;

public class CharacterMovement : Motor
{
    public CharacterScript2 controller;
    
    /// <summary>
    /// Counts 0.8 s ticks from Timer. Start and CharacterHealth set it back to 0, which restarts
    /// the speed-up schedule in Update.
    /// </summary>
    public static int	nHitTimer = 0;
    /// <summary>
    /// Speed-up offset: targets and limits are scaled by (fTimerCount + 1), and it grows in 0.2
    /// steps only while below 2.
    /// </summary>
    public static float	fTimerCount;
    
    /// <summary>
    /// Loops for the component's lifetime. WaitForSeconds follows scaled time, so with a time scale
    /// of zero the count stops.
    /// </summary>
    IEnumerator Timer()
    {
        while(true)
        {
            yield return new WaitForSeconds(0.8f);
            nHitTimer++;
        }
    }
    // Use this for initialization
    void Start()
    {
        // CharacterScript2 must sit on this same object, since its phases and cells are read every
        // frame.
        controller = GetComponent<CharacterScript2>();
        fAppTime = Time.realtimeSinceStartup;
        isMovedLeft = false;
		isMovedRight = false;
		accelerationValue = 0.0f;
		touchDelay = Time.time + 1.0f;
        
        vCPosition = transform.position;
        // This assigns the array reference, not a copy, so Update's in-place writes to
        // limitedWaypoints reach currentWaypoints while the middle lane is active.
        currentWaypoints = limitedWaypoints;
        // The active lane needs at least two points here.
        curWayP = currentWaypoints[0];
        nextWayP = currentWaypoints[1];
        SpeedFwdTmp = controller.aPhases[controller.nCurPhase].fFwdSpeed;
        // Initial limits are twice and 0.7 times the phase base speed, e.g. base 10 gives 20 and
        // 7.
        SpeedFwdLimitUp = SpeedFwdTmp * 2;
        SpeedFwdLimitDown = SpeedFwdTmp * 0.7f;
        nHitTimer = 0;
        fTimerCount = 0;
        StartCoroutine(Timer());
    }
    
    // Update is called once per frame
    void LateUpdate()
    {
        // LateUpdate runs after Update, so it steers with the waypoint pair and lane target Update
        // chose this frame.
        Quaternion curRot = Quaternion.LookRotation(nextWayP - transform.position);
        curRot.y = 0;
        // Quaternion components are written directly. x is pRotX.x plus the look-rotation x scaled
        // by a fresh random factor in [-1, 1] each frame, and y comes from pRotX. The Slerp rate
        // rises with SpeedFwd.
        curRot.x = pRotX.x + curRot.x * Random.Range(-1f, 1f);
        curRot.y = pRotX.y;
        transform.rotation = Quaternion.Slerp(transform.rotation,
                              curRot,
                              Time.deltaTime * SpeedFwd);
        if(bHoriz == true)
        {
            // During a lane change, yaw eases toward pRotY, the 2-degree lean chosen by the
            // switch.
            transform.rotation = Quaternion.Lerp(transform.rotation, pRotY , Time.deltaTime * SpeedHoriz * 3.0f );
            swipeP.z = transform.position.z;
            swipeP.y = transform.position.y;
            // y and z were copied from the current position, so only x converges. With SpeedHoriz
            // 2 at 0.02 s, 40% of the remaining gap closes this frame.
            transform.position = Vector3.Lerp(transform.position, swipeP, Time.deltaTime * SpeedHoriz * 10);
            // Syncing x into vCPosition keeps sideways motion out of the distance Update adds up,
            // so lane changes don't bring the next cell boundary closer.
            vCPosition.x = transform.position.x;
        }
		if(StaticVariables.takeMotorInput)
		{
			// Keeps the spline parameter below 0.475 before each step, e.g. 0.48 drops back to
			// 0.45.
			if(t > 0.475)
				t = 0.45f;
			// t is passed by ref, so whatever the path step leaves in it carries into next frame's
			// clamp.
			transform.position = Spline.MoveOnPath(currentWaypoints, transform.position, ref t, SpeedFwd, 40.0f, EasingType.None, false, false);
			vCPosition.x = transform.position.x;
		}
	}
	
	void Update()
    {
        // vCDistance sums displacement vectors, while fCDistance sums their lengths. Only
        // fCDistance never decreases, and it is the value matched against cell boundaries.
        vCDistance += (transform.position - vCPosition);
        fCDistance += ( transform.position - vCPosition ).magnitude;
        vCPosition = transform.position;
        //Find Platform
        for(int i = 0; i < ( controller.aCells.Count - 1 ); i++)
        {
            // A cell owns the half-open range from its fMagDistance up to the next cell's. The
            // loop stops one short, so the last cell is never matched. With boundaries 0, 30 and
            // 60, fCDistance 45 selects cell 1.
            if(fCDistance >= ( ( cCell )( controller.aCells[i] ) ).fMagDistance && fCDistance < ( ( cCell )( controller.aCells[i + 1] ) ).fMagDistance)
            {
                 // The body runs once per cell entry; later frames in the same cell only refresh
                 // arrayIndex.
                 if(curPlatform != ( cCell )( controller.aCells[i] ))
                 {
                    curPlatform = ( cCell )( controller.aCells[i] );
                    curPlatform.bVisited = true;
                    nextPlatform = ( cCell )( controller.aCells[i + 1] );
                    // Slots 0–4 take the current cell's five waypoints and slots 5–9 the next
                    // cell's first five, so a non-null source array needs at least five points. A
                    // null lane array leaves that lane's previous contents in place.
                    for(int j = 0; j < 10; j ++)
                    {
                        if(j < 5)
                        {
                            if(curPlatform.fixedWaypoints != null)
                                limitedWaypoints[j] = curPlatform.fixedWaypoints[j];
                            if(curPlatform.fixedWaypointsR != null)
                                limitedWaypointsR[j] = curPlatform.fixedWaypointsR[j];
                            if(curPlatform.fixedWaypointsL != null)
                                limitedWaypointsL[j] = curPlatform.fixedWaypointsL[j];
                        }
                        else if(j >= 5)
                        {
                            if(nextPlatform.fixedWaypoints != null)
                                limitedWaypoints[j] = nextPlatform.fixedWaypoints[j - 5];
                            if(nextPlatform.fixedWaypointsR != null)
                                limitedWaypointsR[j] = nextPlatform.fixedWaypointsR[j - 5];
                            if(nextPlatform.fixedWaypointsL != null)
                                limitedWaypointsL[j] = nextPlatform.fixedWaypointsL[j - 5];
                        }
                    }
                    // Obstacles and creeps are placed in the cell two ahead of the one just
                    // entered, using this phase's counts.
                    GetComponent<Obstacles>().CreateObstacles(( cCell )( controller.aCells[i + 2] ), controller.aPhases[controller.nCurPhase].nObstacles);
                    controller.creepSpawn.SpawnCreeps(( cCell )( controller.aCells[i + 2] ), controller.aPhases[controller.nCurPhase].nZombieMin);
                 } 
                 curPlatform.arrayIndex = i;
                 break;
            }
        }
        //Angle
        float curAngle = 0;
        // Integer division makes this true only from 20 ticks on, and only at multiples of 10 (20,
        // 30, 40…), roughly every 8 s after the first 16 s. The increment below moves nHitTimer
        // off the multiple, so the step runs once instead of every frame until the next tick.
        if((nHitTimer / 10) > 1 && nHitTimer % 10 == 0)
        {
            nHitTimer++;
            if(fTimerCount < 2)
                fTimerCount += 0.2f;
            // With base 10 and fTimerCount 0.2, the target becomes 12, the upper limit 24 and the
            // lower 6. The lower factor here is 0.5, while Start and CharacterHealth use 0.7.
            SpeedFwdTmp = controller.aPhases[controller.nCurPhase].fFwdSpeed * ( fTimerCount + 1);
            SpeedFwdLimitUp = controller.aPhases[controller.nCurPhase].fFwdSpeed * 2.0f *  ( fTimerCount + 1);
            SpeedFwdLimitDown = controller.aPhases[controller.nCurPhase].fFwdSpeed* 0.5f * ( fTimerCount + 1);
        }
        // Uphill cell types pitch the rider 2 degrees, ease speed down toward SpeedFwdLimitDown,
        // tilt the camera to 10 degrees and move FOV toward 100.
        if(curPlatform.type == eCelltype.eMiddleUpDD || curPlatform.type == eCelltype.eMiddleUpDR || curPlatform.type == eCelltype.eLeftUpDD || curPlatform.type == eCelltype.eLeftUpDR || curPlatform.type == eCelltype.eRightUpDD || curPlatform.type == eCelltype.eRightUpDR || curPlatform.type == eCelltype.eLeft2Up || curPlatform.type == eCelltype.eRight2Up || curPlatform.type == eCelltype.eUp3)
        {
			curAngle = 2;
			pRotX = Quaternion.AngleAxis(curAngle, Vector3.left);
			// speedAfterSppedMoves snaps SpeedFwd to SpeedFwdTmp for one frame before easing
			// resumes. Whichever branch runs consumes the flag.
			if(StaticVariables.speedAfterSppedMoves)
			{
			    SpeedFwd = SpeedFwdTmp;
			    StaticVariables.speedAfterSppedMoves = false;
			}
		    // Lerp by deltaTime times a factor closes a fixed share of the gap each frame. Speed
		    // 10, target 7, deltaTime 0.02 and factor 5 give 9.7.
		    SpeedFwd = Mathf.Lerp( SpeedFwd, SpeedFwdLimitDown, Time.deltaTime * controller.aPhases[controller.nCurPhase].fFwdDownFactor );
		    Quaternion toRotation = Quaternion.AngleAxis(10, Vector3.left);
            controller.mainCamera.transform.rotation = Quaternion.Lerp(controller.mainCamera.transform.rotation, toRotation, Time.deltaTime * 5 );
            controller.mainCamera.fieldOfView = Mathf.Lerp(controller.mainCamera.fieldOfView, 100, Time.deltaTime * 5);
        }
        else if(curPlatform.type == eCelltype.eMiddleDownDD || curPlatform.type == eCelltype.eMiddleDownDR || curPlatform.type == eCelltype.eLeftDownDD || curPlatform.type == eCelltype.eLeftDownDR || curPlatform.type == eCelltype.eRightDownDD || curPlatform.type == eCelltype.eRightDownDR || curPlatform.type == eCelltype.eLeft2Down || curPlatform.type == eCelltype.eRight2Down || curPlatform.type == eCelltype.eDown3)
        {
			// Downhill types mirror the uphill case: pitch -2, ease toward SpeedFwdLimitUp at
			// fFwdUpFactor, and camera toward 345 degrees.
			curAngle = -2;
			pRotX = Quaternion.AngleAxis(curAngle, Vector3.left);
			if(StaticVariables.speedAfterSppedMoves)
			{
			    SpeedFwd = SpeedFwdTmp;
			    StaticVariables.speedAfterSppedMoves = false;
			}
		    SpeedFwd = Mathf.Lerp( SpeedFwd, SpeedFwdLimitUp, Time.deltaTime * controller.aPhases[controller.nCurPhase].fFwdUpFactor );
		    Quaternion toRotation = Quaternion.AngleAxis(345, Vector3.left);
            controller.mainCamera.transform.rotation = Quaternion.Lerp(controller.mainCamera.transform.rotation, toRotation, Time.deltaTime * 5 );
            controller.mainCamera.fieldOfView = Mathf.Lerp(controller.mainCamera.fieldOfView, 100, Time.deltaTime * 5);
        }
        else if(curPlatform.type == eCelltype.eSpecial_Morgue || curPlatform.type == eCelltype.eSpecial_DentistLab)
        {
			// The two special rooms ignore the phase: speed eases to a fixed 1.2 at rate 10 and
			// FOV opens to 115.
			curAngle = 0;
			pRotX = Quaternion.AngleAxis(curAngle, Vector3.left);
			if(StaticVariables.speedAfterSppedMoves)
			{
			    SpeedFwd = SpeedFwdTmp;
			    StaticVariables.speedAfterSppedMoves = false;
			}
		    SpeedFwd = Mathf.Lerp( SpeedFwd, 1.2f, Time.deltaTime * 10 );
		    Quaternion toRotation = Quaternion.AngleAxis(2, Vector3.left);
            controller.mainCamera.transform.rotation = Quaternion.Lerp(controller.mainCamera.transform.rotation, toRotation, Time.deltaTime * 5 );
            controller.mainCamera.fieldOfView = Mathf.Lerp(controller.mainCamera.fieldOfView, 115, Time.deltaTime * 5);
        }
        else
        {
			// Level cells ease back toward SpeedFwdTmp at fFwdTmpFactor.
			curAngle = 0;
			pRotX = Quaternion.AngleAxis(curAngle, Vector3.left);
			if(StaticVariables.speedAfterSppedMoves)
			{
			    SpeedFwd = SpeedFwdTmp;
			    StaticVariables.speedAfterSppedMoves = false;
			}
		    SpeedFwd = Mathf.Lerp( SpeedFwd, SpeedFwdTmp, Time.deltaTime * controller.aPhases[controller.nCurPhase].fFwdTmpFactor );
		    Quaternion toRotation = Quaternion.AngleAxis(2, Vector3.left);
            controller.mainCamera.transform.rotation = Quaternion.Lerp(controller.mainCamera.transform.rotation, toRotation, Time.deltaTime * 5 );
            controller.mainCamera.fieldOfView = Mathf.Lerp(controller.mainCamera.fieldOfView, 100, Time.deltaTime * 5);
        }
        //Angle End
        //Horizontal, Swipe
        if(bHoriz == true)
        {
            // A lane change ends once x is within 0.001 of the target. Clearing bHoriz stops
            // LateUpdate's sideways lerp, and motor input is turned back on.
            if(Mathf.Abs(transform.position.x - swipeP.x) <= 0.001f)
            {
                bHoriz = false;
                pRotX.y = 0;
                bCollided = false;
                StaticVariables.takeMotorInput = true;
            }
        }
        //Horizontal, Swipe End
        
        int i1 = 0;
        // Finds the first segment whose start point is behind the rider in z and whose end point
        // is ahead. curWayPIdx then tells lane switches which point of the new lane to aim at.
        for(i1 = 0; i1 < 9; i1 ++)
        {
            if(currentWaypoints[i1].z - transform.position.z < 0 )
            {
                if(currentWaypoints[i1+1].z - transform.position.z > 0 )
                {
                    curWayPIdx = i1;
                    curWayP = currentWaypoints[i1];
                    nextWayP = currentWaypoints[i1+1];
                    break;
                }
            }
        }
        // i1 reaches 9 only when no segment matched, so this branch wraps index 9 back to point 0
        // unless the rider came from the last segment.
        if(i1 == 9 && curWayPIdx != 8)
        {
            curWayPIdx = 9;
            curWayP = currentWaypoints[9];
            nextWayP = currentWaypoints[0];
        }
        if (Input.GetMouseButtonDown(0))
        {
            // A press fires the weapon at the cursor and records the swipe start. Lane direction
            // is judged only on release.
            controller.WeaponPrefabRef.Fire(Input.mousePosition);
            bTouch = true;
            swipeStart = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {
            bTouch = false;
            swipeEnd = Input.mousePosition;
            // Releases while motor input is off are not treated as swipes.
            if(StaticVariables.takeMotorInput)
                StartCoroutine(CheckSwiping());
        }
       
		if(StaticVariables.takeMotorInput)
		{
			if(takeAccelerometerInput)
			{
				accelerationValue = Input.acceleration.x;
				// Tilt is sampled every frame while enabled. The coroutine does all its work
				// before its single yield, so it acts within this frame.
				StartCoroutine(CheckAccelerometerInput(accelerationValue));
			}
			
			// With else-if, left wins when both arrows are released in the same frame.
			if(Input.GetKeyUp(KeyCode.LeftArrow))
			{
				StartCoroutine(CheckLeftArrowInput());
			}
			else if(Input.GetKeyUp(KeyCode.RightArrow))
			{
				StartCoroutine(CheckRightArrowInput());
			}
		}
    }
    
    IEnumerator CheckAccelerometerInput(float accelerationValue)
	{
		// Hysteresis: a tilt past ±0.35 moves one lane and latches the matching flag, which clears
		// only once tilt returns inside ±0.3. So -0.4 moves left, -0.32 does nothing, and -0.25
		// re-arms.
		if(!isMovedLeft && !isMovedRight)
		{
			if(accelerationValue < -0.35f)
			{
				isMovedLeft = true;
				//Make Horizontal Flag
				bTouch = false;
	            doSwipe = false;
	            // Lanes are -1 left, 0 middle and 1 right. Moving left from the left lane changes
	            // nothing, but the strafe animation still plays.
	            if(nDirIdx == 0 && curPlatform.fixedWaypointsL != null)
	            {
	                nDirIdx = -1;
	                currentWaypoints = limitedWaypointsL;
	                swipeP.z = transform.position.z;
	                swipeP.y = transform.position.y;
	                // The target x is the new lane's waypoint at the current segment index, so the
	                // rider slides across without losing z progress.
	                swipeP.x = currentWaypoints[curWayPIdx].x;
					pRotY = Quaternion.AngleAxis(-2, Vector3.up);
					bHoriz = true;
	            }
	            else if(nDirIdx == 1 && curPlatform.fixedWaypoints != null)
	            {
	                nDirIdx = 0;
	                currentWaypoints = limitedWaypoints;
	                swipeP.z = transform.position.z;
	                swipeP.y = transform.position.y;
	                swipeP.x = currentWaypoints[curWayPIdx].x;
					pRotY = Quaternion.AngleAxis(-2, Vector3.up);
					bHoriz = true;
	            }
	            if(controller.bedAnim != null)
	            {
	                controller.bedAnim.Play("bed@Strafe_Left");
	            }
			}
			else if(accelerationValue > 0.35f)
			{
				isMovedRight = true;
				//Make Horizontal Flag
				bTouch = false;
	            doSwipe = false;
	            if(nDirIdx == -1 && curPlatform.fixedWaypoints != null)
	            {
	                nDirIdx = 0;
	                currentWaypoints = limitedWaypoints;
	                swipeP.z = transform.position.z;
	                swipeP.y = transform.position.y;
	                swipeP.x = currentWaypoints[curWayPIdx].x;
					pRotY = Quaternion.AngleAxis(2, Vector3.up);
					bHoriz = true;
	            }
	            else if(nDirIdx == 0 && curPlatform.fixedWaypointsR != null)
	            {
	                nDirIdx = 1;
	                currentWaypoints = limitedWaypointsR;
	                swipeP.z = transform.position.z;
	                swipeP.y = transform.position.y;
	                swipeP.x = currentWaypoints[curWayPIdx].x;
					pRotY = Quaternion.AngleAxis(2, Vector3.up);
					bHoriz = true;
	            }
	            if(controller.bedAnim != null)
	            {
	                controller.bedAnim.Play("bed@Strafe_Right");
	            }
			}
		}
		else if( (isMovedLeft) && (accelerationValue > -0.3f))
		{
			isMovedLeft = false;
		}
		else if( (isMovedRight) && (accelerationValue < 0.3f))
		{
			isMovedRight = false;
		}
		yield return null;
	}
    
    IEnumerator CheckSwiping()
    {
        // Only horizontal screen-pixel travel counts. Start 300 and end 220 give -80, a left move;
        // drags within 50 pixels either way do nothing.
        touchDeltaPosition = swipeEnd - swipeStart;
        if (touchDeltaPosition.x < -50f)
        {
            bTouch = false;
            //Make Horizontal Flag
            doSwipe = false;
            if(nDirIdx == 0 && curPlatform.fixedWaypointsL != null)
            {
                nDirIdx = -1;
                currentWaypoints = limitedWaypointsL;
                swipeP.z = transform.position.z;
                swipeP.y = transform.position.y;
                swipeP.x = currentWaypoints[curWayPIdx].x;
				pRotY = Quaternion.AngleAxis(-2, Vector3.up);
				bHoriz = true;
            }
            else if(nDirIdx == 1 && curPlatform.fixedWaypoints != null)
            {
                nDirIdx = 0;
                currentWaypoints = limitedWaypoints;
                swipeP.z = transform.position.z;
                swipeP.y = transform.position.y;
                swipeP.x = currentWaypoints[curWayPIdx].x;
				pRotY = Quaternion.AngleAxis(-2, Vector3.up);
				bHoriz = true;
            }
            if(controller.bedAnim != null)
            {
                controller.bedAnim.Play("bed@Strafe_Left");
            }
        }
        if (touchDeltaPosition.x > 50f)
        {
            bTouch = false;
            //Make Horizontal Flag
            doSwipe = false;
            if(nDirIdx == -1 && curPlatform.fixedWaypoints != null)
            {
                nDirIdx = 0;
                currentWaypoints = limitedWaypoints;
                swipeP.z = transform.position.z;
                swipeP.y = transform.position.y;
                swipeP.x = currentWaypoints[curWayPIdx].x;
				pRotY = Quaternion.AngleAxis(2, Vector3.up);
				bHoriz = true;
            }
            else if(nDirIdx == 0 && curPlatform.fixedWaypointsR != null)
            {
                nDirIdx = 1;
                currentWaypoints = limitedWaypointsR;
                swipeP.z = transform.position.z;
                swipeP.y = transform.position.y;
                swipeP.x = currentWaypoints[curWayPIdx].x;
				pRotY = Quaternion.AngleAxis(2, Vector3.up);
				bHoriz = true;
            }
            if(controller.bedAnim != null)
            {
                controller.bedAnim.Play("bed@Strafe_Right");
            }
        }
        
        yield return null;
    }
    
    IEnumerator CheckLeftArrowInput()
    {
        // Same lane step as a left swipe, triggered by the arrow key.
        if(nDirIdx == 0 && curPlatform.fixedWaypointsL != null)
        {
            nDirIdx = -1;
            currentWaypoints = limitedWaypointsL;
            swipeP.z = transform.position.z;
            swipeP.y = transform.position.y;
            swipeP.x = currentWaypoints[curWayPIdx].x;
			pRotY = Quaternion.AngleAxis(-2, Vector3.up);
			bHoriz = true;
        }
        else if(nDirIdx == 1 && curPlatform.fixedWaypoints != null)
        {
            nDirIdx = 0;
            currentWaypoints = limitedWaypoints;
            swipeP.z = transform.position.z;
            swipeP.y = transform.position.y;
            swipeP.x = currentWaypoints[curWayPIdx].x;
			pRotY = Quaternion.AngleAxis(-2, Vector3.up);
			bHoriz = true;
        }
        if(controller.bedAnim != null)
        {
            controller.bedAnim.Play("bed@Strafe_Left");
        }
        yield return null;
    }
    
    IEnumerator CheckRightArrowInput()
    {
        // A right move goes from -1 to 0 if a middle lane exists, else from 0 to 1 if a right lane
        // exists. From the right lane nothing changes.
        if(nDirIdx == -1 && curPlatform.fixedWaypoints != null)
        {
            nDirIdx = 0;
            currentWaypoints = limitedWaypoints;
            swipeP.z = transform.position.z;
            swipeP.y = transform.position.y;
            swipeP.x = currentWaypoints[curWayPIdx].x;
			pRotY = Quaternion.AngleAxis(2, Vector3.up);
			bHoriz = true;
        }
        else if(nDirIdx == 0 && curPlatform.fixedWaypointsR != null)
        {
            nDirIdx = 1;
            currentWaypoints = limitedWaypointsR;
            swipeP.z = transform.position.z;
            swipeP.y = transform.position.y;
            swipeP.x = currentWaypoints[curWayPIdx].x;
			pRotY = Quaternion.AngleAxis(2, Vector3.up);
			bHoriz = true;
        }
        if(controller.bedAnim != null)
        {
            controller.bedAnim.Play("bed@Strafe_Right");
        }
        yield return null;
    }
}
