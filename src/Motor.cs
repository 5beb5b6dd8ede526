/*
 * Base component holding the state CharacterMovement works on: three ten-point lane arrays plus
 * the active one, lane and segment indices, speed targets and limits, distance counters, and swipe
 * and tilt flags.
 */
using UnityEngine;

public class Motor : MonoBehaviour
{
    public float fAppTime;
    public Vector3 curWayP = Vector3.zero;
    public Vector3 nextWayP = Vector3.zero;
    public Quaternion pRotX;
    public Quaternion pRotY;
    public Vector3 swipeP = Vector3.zero;
    public bool bCollided;
    public bool bHoriz;
    public int curWayPIdx;
    /// <summary>
    /// Lane index: -1 left, 0 middle, 1 right, starting at 0.
    /// </summary>
    public int nDirIdx;
    public Vector3[] limitedWaypoints = new Vector3[10];
    public Vector3[] limitedWaypointsR = new Vector3[10];
    public Vector3[] limitedWaypointsL = new Vector3[10];
    /// <summary>
    /// After Start this refers to one of the three lane arrays rather than holding its own points.
    /// </summary>
    public Vector3[] currentWaypoints = new Vector3[10];
    public cCell curPlatform;
    public cCell nextPlatform;
    public Vector3 vCDistance = new Vector3();
    public Vector3 vCPosition = new Vector3();
    //Updates
    public float SpeedFwd;
    public float SpeedHoriz;
    public float SpeedFwdTmp;
    public float SpeedFwdLimitUp;
    public float SpeedFwdLimitDown;
    /// <summary>
    /// Summed path length, compared with each cell's fMagDistance to find the current cell.
    /// </summary>
    public float fCDistance;
    public float t;
    //Swiping
    public bool bTouch;
    public Vector2 touchDeltaPosition = new Vector2();
    public Vector2 swipeStart;
    public Vector2 swipeEnd;
    public bool doSwipe = false;
    //Touch Or Keys
    public bool takeAccelerometerInput = false;
    public float touchDelay = 0.0f;
    public bool isMovedLeft = false;
    public bool isMovedRight = false;
    public float accelerationValue = 0.0f;
}
