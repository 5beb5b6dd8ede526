/*
 * Record for one track cell. CharacterMovement picks the current cell by comparing travelled
 * distance with fMagDistance, copies five waypoints from each lane array, and uses type to choose
 * slope speed and camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class cCell
{
    public eCelltype type;
    public Vector3 vPos;
    /// <summary>
    /// Track distance where this cell begins. Cells must run in increasing order for the lookup to
    /// match.
    /// </summary>
    public float fMagDistance;
    public eCellDirection dir;
    /// <summary>
    /// Set every frame to the cell's position in the cell list while the rider is inside it.
    /// </summary>
    public int arrayIndex;
    public cCell sNeightbourF;
    public cCell sNeighbourB;
    public bool bVisited;
    public GameObject obj;
    /// <summary>
    /// A null lane array means no lane there and blocks switching into it.
    /// </summary>
    public Vector3[] fixedWaypoints;
    public Vector3[] fixedWaypointsR;
    public Vector3[] fixedWaypointsL;
    //For Types
    public SortedDictionary<string,int> cellTypeInfo = new SortedDictionary<string, int>();
    public int cellCoins;
    public GameObject AddedWallDoor;
    public GameObject Door;
    public List<GameObject> creepsOnIndividualCell = new List<GameObject>();
    public int numberOfCoinsPerObstacle = 9;
    public List<GameObject> ObstaclesOnIndividualCell = new List<GameObject>();
    //Coins
    public List<GameObject> coinsOnIndividualCell = new List<GameObject>();
    public List<Vector3> spawnPointsInCaseOfForward = new List<Vector3>();
    public int phaseOfThisCell;
    //Power Ups
    public GameObject powerUpOnThisCell;
    //Interactive NPOs
    public GameObject interactiveNPOOnThisCell;
    public GameObject ZombieHeadOnThisCell;
    public bool spawnZombieOrNot = true;
    public bool spawnObstaclesOrNot = true;
    public Vector3 receptionNurseSpawnPoint = new Vector3();
    public Vector2 morgueDrawers = new Vector2();
}
