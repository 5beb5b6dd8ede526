/*
 * Builds an endless corridor procedurally, one cell (a platform prefab) at a time, ahead of the
 * player. Start seeds aCells with the pre-placed p00 platform and appends eight cells. For each
 * cell, CreateCells picks a width index (nCurIdx1), a direction index (nCurIdx2) and an
 * orientation index (nCurIdx3). Streak counters and the limits of the current cPhase constrain
 * these picks, and lookup tables map them to an eCelltype. CreateCell then places that prefab off
 * the previous cell and attaches doors, materials, waypoints and spawn data. Update deletes cells
 * behind the player and appends eight more, ChangePhase swaps in another phase's limits and
 * speeds, and the saved weapon and bed are instantiated last.
 */
using System.Collections;
using UnityEngine;
using System;
    
/// <summary>
/// Each value is also the index into prefabs, because CreateCell instantiates prefabs[(int)type],
/// so the prefab array must follow this exact order. The width tables in CreateCells produce every
/// value except the Up/Down "DR" variants and eSpecial_Reception and eSpecial_DentistLab.
/// </summary>
public enum eCelltype
{
    eLeft2Up = 0,
    eLeft2Forward,
    eLeft2Down,
    eRight2Up,
    eRight2Forward,
    eRight2Down,
    eUp3,
    eForward3,
    eDown3,
    eRightDownDD,
    eRightDownDR,
    eRight1Forward,
    eRightUpDD,
    eRightUpDR,
    eMiddleDownDD,
    eMiddleDownDR,
    eMiddle1Forward,
    eMiddleUpDD,
    eMiddleUpDR,
    eLeftDownDD,
    eLeftDownDR,
    eLeft1Forward,
    eLeftUpDD,
    eLeftUpDR,
    eSpecial_Reception,
    eSpecial_Morgue,
    eSpecial_DentistLab
};
public class CharacterScript2 : MonoBehaviour {
    /// <summary>
    /// PlayerPrefs keys whose stored ints index weaponPrefabs and bedPrefabs in
    /// InstantiatePlayerStuff; a stored index outside those arrays throws there.
    /// </summary>
    public const string KEY_PLAYER_WEAPON = "PLAYER_ACTIVE_WEAPON";
    public const string KEY_PLAYER_BED = "PLAYER_ACTIVE_BED";
    /// <summary>
    /// CharacterHealth component of the spawned bed, given the pause and game-over references in
    /// InstantiatePlayerStuff.
    /// </summary>
    public CharacterHealth _TempRef;
	public GameOver gameOverRef;
	public GamePause pauseScript;
    public Motor motor;
    /// <summary>
    /// cCell entries in build order. The last entry is the one the next cell attaches to, and the
    /// entry before the player's current cell is the oldest one DeleteCells keeps.
    /// </summary>
    public ArrayList aCells = new ArrayList();
	public ModeSpeedMoves speedMoves;
    /// <summary>
    /// These six limits are overwritten from aPhases in Start (after the first batch of cells) and
    /// in ChangePhase, so inspector values only shape cells built before that.
    /// </summary>
    public int nSameWidthPlatfromRepeatedLimit = 20;
    public int nSameDirectionPlatfromRepeatedLimit = 10;
    public int nSamePlatfromRepeatedLimit = 5;
    public int nSamePlatfromRepeatedLimitUp = 5;
    public int nSamePlatfromRepeatedLimitFwd = 5;
    public int nSamePlatfromRepeatedLimitDown = 5;
    /// <summary>
    /// Bed index used when no bed has been saved under KEY_PLAYER_BED.
    /// </summary>
    public int defaultKey;
    public Camera mainCamera;
    
    [HideInInspector]
    public CreepSpawn creepSpawn;
    public GameObject spawnManager;

    /// <summary>
    /// Cell prefabs indexed by eCelltype value.
    /// </summary>
    public GameObject[] prefabs;
    /// <summary>
    /// Door prefabs: entries 0 to 2 serve width-1 cells by direction, and entries 3 and 4 serve
    /// width-2 cells by direction.
    /// </summary>
    public GameObject[] doors;
    public GameObject[] weaponPrefabs;
    public GameObject[] bedPrefabs;
    public GameObject bladesOfGlory;
    /// <summary>
    /// When true, DeleteCells also destroys creeps registered on removed cells.
    /// </summary>
    bool deleteCreeps = true;

    /// <summary>
    /// Platform materials are indexed by matIdx, which ChangePhase keeps equal to the phase (0 to
    /// 4), so each array needs an entry for every phase reached.
    /// </summary>
    public Material[] singleHallMaterials; public Material[] multipleHallMaterials; public Material[] intersectionMaterials; public Material[] InterDoorsMaterial; 
    /// <summary>
    /// Handed to the spawned weapon's WeaponAttack as its muzzle.
    /// </summary>
    public GameObject Muzzle;

    public int _curWeaponID = 0;
    public GameObject weapon, bed, characterObject;
    public Transform cartObject;
    /// <summary>
    /// newPs is the parent of every generated cell object, and HUD must have a child named
    /// "Camera".
    /// </summary>
    public Transform HUD, newPs;

    /// <summary>
    /// Pre-placed starting platform; Start wraps it in the first cCell when aCells is empty.
    /// </summary>
    public GameObject p00;
    /// <summary>
    /// Index into aPhases, kept between 0 and 4 by ChangePhase.
    /// </summary>
    public int nCurPhase = 0;

    /// <summary>
    /// eCelltype value chosen by the latest CreateCells iteration.
    /// </summary>
    public int Idx;
    /// <summary>
    /// Yaw in degrees applied to new cells. CreateCell offsets placement only for exactly 0, 90,
    /// 180 or 270; any other value leaves x and z at the previous cell's position.
    /// </summary>
    public float fCurAngle;
    float fCellSpacing;
    Vector3 vLeftCellCorrection;
    public float tTmp;
    private Vector3 tempReceptionPosition = new Vector3();
    /// <summary>
    /// One cPhase per difficulty phase. This file reads nCurIdx3Min/Max, the repetition limits,
    /// fFwdSpeed and creepTriggerThreshold from them.
    /// </summary>
    public cPhase[] aPhases = new cPhase[] {
        new cPhase(0, 10, 0.8f, 0.1f, 0.05f, 1f, 0, 0.8f, 3, 1, 6, 5, 4, 1, 5, 1, 1, 1, 1, 1, 1, 2, 4.2f),
        new cPhase(1, 30, 1f, 0.08f, 0.06f, 1f, 0, 0.7f, 4, 1, 6, 4, 3, 1, 4, 1, 1, 2, 1, 1, 0, 1, 4.2f),
        new cPhase(2, 60, 1.2f, 0.06f, 0.07f, 1f, 1, 0.6f, 5, 1, 5, 3, 2, 1, 3, 1, 1, 3, 0, 1, 0, 2, 4.2f),
        new cPhase(3, 100, 1.5f, 0.04f, 0.08f, 1f, 1, 0.5f, 6, 1, 4, 2, 1, 1, 2, 1, 1, 4, 1, 2, 0, 2, 4.2f),
        new cPhase(4, 150, 1.8f, 0.02f, 0.09f, 1f, 1, 0.4f, 7, 1, 3, 1, 1, 1, 1, 1, 1, 4, 0, 2, 0, 2, 4.2f) };
    /// <summary>
    /// Called at the end of Start. The weapon comes from the saved index (default 0) and the bed
    /// from the saved index (default defaultKey); both are parented to this object. Start places
    /// this object at (0, 0.1204007, -0.7671061), so the bed offset of (0, -0.1204007, +0.7671061)
    /// puts the bed at world origin.
    /// </summary>
    public void InstantiatePlayerStuff()
    {
        int weaponKey = PlayerPrefs.GetInt(KEY_PLAYER_WEAPON, 0);
        weapon = (GameObject)Instantiate(weaponPrefabs[weaponKey], Vector3.zero, Quaternion.identity);
        weapon.transform.parent = transform;
        WeaponPrefabRef = weapon.GetComponent<WeaponAttack>();
        WeaponPrefabRef.muzzle = Muzzle;
        WeaponPrefabRef.mainCamera = mainCamera;
        int bedKey = PlayerPrefs.GetInt(KEY_PLAYER_BED, defaultKey);
        bed = (GameObject)Instantiate(bedPrefabs[bedKey],new Vector3(transform.position.x,transform.position.y-0.1204007f,transform.position.z+0.7671061f), Quaternion.identity);
        bed.transform.parent = transform;
        bedPrefabRef = bed.GetComponent<BedManagerScript>();
        bedAnim = bedPrefabRef.bedAnimRef;
		// The health component gets its pause and game-over links, and is published through
		// StaticVariables, before GetPlayerHealth is called at the end.
		_TempRef 						= bed.GetComponent<CharacterHealth>();
		_TempRef.pauseObject			 = pauseScript;
        StaticVariables.characterHealthReference = bed.GetComponent<CharacterHealth>();
		_TempRef.gameOverRef			 = gameOverRef;
		gameOverRef.GetPlayerHealth();
    }
    public WeaponAttack WeaponPrefabRef;
    public BedManagerScript bedPrefabRef;
    public GameObject bedObject;
    
    /// <summary>
    /// nCurIdx1 is the width class (1 to 5, choosing table p1 to p5), nCurIdx2 is the row within p1
    /// or p2, and nCurIdx3 is 0 for up, 1 for forward and 2 for down. The Last fields hold the
    /// previous cell's picks.
    /// </summary>
    public int nCurIdx1 = 0, nLastIdx1 = 0;
    public int nCurIdx2 = 0, nLastIdx2 = 0;
    public int nCurIdx3 = 0, nLastIdx3 = 0;

    /// <summary>
    /// Counts of consecutive cells whose width, direction or orientation matched the previous cell;
    /// each resets to 0 when a new pick differs.
    /// </summary>
    public int nSameWidthPlatfromRepeated = 0;
    public int nSameDirectionPlatfromRepeated = 0;
    public int nSamePlatfromRepeated = 0;

    /// <summary>
    /// Wraps by a single 360 step only: 370 gives 10 and -90 gives 270, but 730 gives 370.
    /// </summary>
    float ClampAngle(float nIn)
    {
        if (nIn >= 360)
        {
            nIn = nIn - 360;
        }
        else if (nIn < 0)
        {
            nIn = nIn + 360;
        }
        return nIn;
    }
    /// <summary>
    /// Set true when a forced width change happens and false when a cell leaves a morgue width.
    /// </summary>
    public bool placeRandomDoor = true;
    /// <summary>
    /// Appends nCount cells. While both the width and direction streaks are under their limits,
    /// width and direction carry over and only orientation may be rerolled. A direction streak at
    /// its limit rerolls the direction (and forces width 2 after width 1). A width streak at its
    /// limit picks a new width. Every reroll keeps nCurIdx2 inside the rows of the chosen table.
    /// UnityEngine.Random.Range on ints excludes its max, so Range(2, 4) yields 2 or 3.
    /// </summary>
    void CreateCells(int nCount)
    {
        // p4 and p5 are the morgue tables, and each holds eSpecial_Morgue for all three
        // orientations.
        eCelltype[] p5 = new eCelltype[3] { eCelltype.eSpecial_Morgue, eCelltype.eSpecial_Morgue, eCelltype.eSpecial_Morgue };
        eCelltype[] p4 = new eCelltype[3] { eCelltype.eSpecial_Morgue, eCelltype.eSpecial_Morgue, eCelltype.eSpecial_Morgue};
        eCelltype[] p3 = new eCelltype[3] { eCelltype.eUp3, eCelltype.eForward3, eCelltype.eDown3 };
        eCelltype[,] p2 = new eCelltype[2, 3] {
                                              {eCelltype.eLeft2Up,eCelltype.eLeft2Forward,eCelltype.eLeft2Down},
                                              {eCelltype.eRight2Up,eCelltype.eRight2Forward,eCelltype.eRight2Down} };
        // Example: width 1, direction 2, orientation 0 selects p1[2,0] = eRightUpDD (value 12),
        // which instantiates prefabs[12].
        eCelltype[,] p1 = new eCelltype[3, 3] {
                                              {eCelltype.eLeftUpDD,eCelltype.eLeft1Forward,eCelltype.eLeftDownDD},
                                              {eCelltype.eMiddleUpDD,eCelltype.eMiddle1Forward,eCelltype.eMiddleDownDD},
                                              {eCelltype.eRightUpDD,eCelltype.eRight1Forward,eCelltype.eRightDownDD}};
        for (int i = 0; i < nCount; i++)
        {
            if (nSameWidthPlatfromRepeated < nSameWidthPlatfromRepeatedLimit)
            {
                if (nSameDirectionPlatfromRepeated < nSameDirectionPlatfromRepeatedLimit)
                {
                    // The orientation is rerolled only when the streak for the current orientation
                    // has reached its own limit (up, forward or down).
                    if (((nCurIdx3 == 0 && nSamePlatfromRepeated >= nSamePlatfromRepeatedLimitUp) || (nCurIdx3 == 1 && nSamePlatfromRepeated >= nSamePlatfromRepeatedLimitFwd) || (nCurIdx3 == 2 && nSamePlatfromRepeated >= nSamePlatfromRepeatedLimitDown)))
                    {
                        // The reroll is tried twice to move away from the last orientation; if
                        // both tries match, the streak is not reset and keeps growing.
                        nCurIdx3 = UnityEngine.Random.Range(aPhases[nCurPhase].nCurIdx3Min, aPhases[nCurPhase].nCurIdx3Max + 1);
                        if (nCurIdx3 != nLastIdx3)
                        {
                            nSamePlatfromRepeated = 0;
                        }
                        else
                        {
                            nCurIdx3 = UnityEngine.Random.Range(aPhases[nCurPhase].nCurIdx3Min, aPhases[nCurPhase].nCurIdx3Max + 1);
                            if (nCurIdx3 != nLastIdx3)
                            {
                                nSamePlatfromRepeated = 0;
                            }
                        }
                    }
                }
                else
                {
                    // After a width-1 cell, hitting the direction limit switches to width 2. The
                    // direction maps 0 to 0, 1 to 0 or 1, and 2 to 1, so it fits p2's two rows.
                    if (nLastIdx1 == 1)
                    {
                        nCurIdx1 = 2;
                        if (nLastIdx2 == 0)
                        {
                            nCurIdx2 = 0;
                        }
                        else if (nLastIdx2 == 1)
                        {
                            nCurIdx2 = UnityEngine.Random.Range(0, 2);
                        }
                        else if (nLastIdx2 == 2)
                        {
                            nCurIdx2 = 1;
                        }
                    }
                    else if (nCurIdx1 == 1)
                    {
                        nCurIdx2 = UnityEngine.Random.Range(0, 3);
                    }
                    else if (nCurIdx1 == 2)
                    {
                        nCurIdx2 = UnityEngine.Random.Range(0, 2);
                    }
                    else if (nCurIdx1 == 3)
                    {
                        nCurIdx2 = 0;
                    }
                    else if (nCurIdx1 == 4 || nCurIdx1 == 5)
                    {
                        nCurIdx2 = 0;
                    }
                    // The direction-limit path always rerolls the orientation too, within the
                    // phase's nCurIdx3Min..nCurIdx3Max.
                    nCurIdx3 = UnityEngine.Random.Range(aPhases[nCurPhase].nCurIdx3Min, aPhases[nCurPhase].nCurIdx3Max + 1);
                    if (nCurIdx2 != nLastIdx2)
                    {
                        nSameDirectionPlatfromRepeated = 0;
                    }
                    if (nCurIdx3 != nLastIdx3)
                    {
                        nSamePlatfromRepeated = 0;
                    }
                }
            }
            else
            {
                // Width change: width 1 goes to 2 or 3, widths 2 and 3 go to 1, 2 or 3, and morgue
                // widths 4 and 5 always go to 3. Widths 4 and 5 are never picked here; they arrive
                // only through ChangePhase setting nCurIdx1.
                if (nLastIdx1 == 1)
                {
                    nCurIdx1 = UnityEngine.Random.Range(2, 4);

                    if (nCurIdx1 == 2)
                    {
                        if (nLastIdx2 == 0)
                        {
                            nCurIdx2 = 0;
                        }
                        else if (nLastIdx2 == 1)
                        {
                            nCurIdx2 = UnityEngine.Random.Range(0, 2);
                        }
                        else if (nLastIdx2 == 2)
                        {
                            nCurIdx2 = 1;
                        }
                    }
                    else if (nCurIdx1 == 3)
                    {
                        nCurIdx2 = 0;
                    }
                    else if (nCurIdx1 == 4 || nCurIdx1 == 5)
                    {
                        nCurIdx2 = 0;
                    }
                }
                else if (nLastIdx1 == 2)
                {
                    nCurIdx1 = UnityEngine.Random.Range(1, 4);
                    if (nCurIdx1 == 1)
                    {
                        // Going from width 2 (rows 0 or 1) to width 1 gives the last row plus 0 or
                        // 1, so the result stays within p1's rows 0 to 2.
                        nCurIdx2 = UnityEngine.Random.Range(0, 2) + nLastIdx2;
                    }
                    else if (nCurIdx1 == 2)
                    {
                        nCurIdx2 = UnityEngine.Random.Range(0, 2);
                    }
                    else if (nCurIdx1 == 3)
                    {
                        nCurIdx2 = 0;
                    }
                    else if (nCurIdx1 == 4 || nCurIdx1 == 5)
                    {
                        nCurIdx2 = 0;
                    }
                }
                else if (nLastIdx1 == 3 )
                {
                    nCurIdx1 = UnityEngine.Random.Range(1, 4);
                    if (nCurIdx1 == 1)
                    {
                        nCurIdx2 = UnityEngine.Random.Range(0, 3);
                    }
                    else if (nCurIdx1 == 2)
                    {
                        nCurIdx2 = UnityEngine.Random.Range(0, 2);
                    }
                    else if (nCurIdx1 == 3)
                    {
                        nCurIdx2 = 0;
                    }
                    else if (nCurIdx1 == 4 || nCurIdx1 == 5)
                    {
                        nCurIdx2 = 0;
                    }
                }
                else if (nLastIdx1 == 4 || nLastIdx1 == 5)
                {
                    // Only the nCurIdx1 == 3 branch below can run here, so the direction becomes
                    // 0.
                    nCurIdx1 = 3;
                    if (nCurIdx1 == 1)
                    {
                        nCurIdx2 = UnityEngine.Random.Range(0, 3);
                    }
                    else if (nCurIdx1 == 2)
                    {
                        nCurIdx2 = UnityEngine.Random.Range(0, 2);
                    }
                    else if (nCurIdx1 == 3)
                    {
                        nCurIdx2 = 0;
                    }
                    else if (nCurIdx1 == 4 || nCurIdx1 == 5)
                    {
                        nCurIdx2 = 0;
                    }
                }
                nCurIdx3 = UnityEngine.Random.Range(aPhases[nCurPhase].nCurIdx3Min, aPhases[nCurPhase].nCurIdx3Max + 1);
                // A width change resets the width streak and sets placeRandomDoor.
                if (nCurIdx1 != nLastIdx1)
                {
                    nSameWidthPlatfromRepeated = 0;
                    // FORCE THE ROAD TO HAVE A DOOR HIMSELF
                    placeRandomDoor = true;
                }
                if (nCurIdx2 != nLastIdx2)
                {
                    nSameDirectionPlatfromRepeated = 0;
                }
                if (nCurIdx3 != nLastIdx3)
                {
                    nSamePlatfromRepeated = 0;
                }
            }
            // Streaks are counted after the picks, so a counter equals the number of consecutive
            // repeats. With a forward limit of 5, the sixth forward cell in a row triggers an
            // orientation reroll.
            if (nCurIdx1 == nLastIdx1)
            {
                nSameWidthPlatfromRepeated++;
            }
            if (nCurIdx2 == nLastIdx2)
            {
                nSameDirectionPlatfromRepeated++;
            }
            if (nCurIdx3 == nLastIdx3)
            {
                nSamePlatfromRepeated++;
            }
            // Widths 3, 4 and 5 use one-dimensional tables, so nCurIdx2 does not affect their cell
            // type.
            if (nCurIdx1 == 1)
            {
                Idx = (int)p1[nCurIdx2, nCurIdx3];
            }
            else if (nCurIdx1 == 2)
            {
                Idx = (int)p2[nCurIdx2, nCurIdx3];
            }
            else if (nCurIdx1 == 3)
            {
                Idx = (int)p3[nCurIdx3];
            }
            else if (nCurIdx1 == 4)
            {
                Idx = (int)p4[nCurIdx3];
             }
           else if (nCurIdx1 == 5)
            {
                Idx = (int)p5[nCurIdx3];
            }
            CreateCell((eCelltype)Idx);
            // The Last fields must update after CreateCell, because CreateCell records the current
            // indices and the next iteration compares against these.
            nLastIdx1 = nCurIdx1;
            nLastIdx2 = nCurIdx2;
            nLastIdx3 = nCurIdx3;
        }

	// Last room with a morgue cant have it. We must change to a morgue with no drawers.
	if(nCurIdx1 == 4 || nCurIdx1 == 5)
	{
		// Only nCurIdx1 changes here; nLastIdx1 keeps 4 or 5, so the next batch's first cell uses
		// width 3 and does not count as a width repeat.
		nCurIdx1 = 3;
	}
    }
    /*0= Up, 1 = Forward, 2=Down */
    public float fTimerCount = 0.0f;
    /// <summary>
    /// Wall door placed when a morgue cell follows a width-3 cell, and on the last morgue cell when
    /// the corridor leaves a morgue.
    /// </summary>
    public GameObject Pre_DoorBwWalls;
    /// <summary>
    /// Wall door placed when a morgue cell follows a cell of width 1 or 2.
    /// </summary>
    public GameObject ThreeDoors;
    private GameObject tempGameObject;
    /// <summary>
    /// Instantiates one cell of the given type after the current last entry of aCells, which must
    /// be non-empty (Start seeds it). The cell's width, direction and orientation are recorded from
    /// the current nCurIdx fields, not derived from type.
    /// </summary>
    void CreateCell(eCelltype type)
    {
        int nIdx = (int)type;
        Quaternion CurRotn = Quaternion.AngleAxis(fCurAngle, new Vector3(0, 1, 0));
        eCellDirection curDir = (eCellDirection)(int)fCurAngle;
        cCell lastCell = (cCell)aCells[aCells.Count - 1];
        Vector3 vLastPos = lastCell.vPos;
        // Advance along the facing direction by the previous cell's z scale minus 0.06 plus
        // 0.5049. For example, a scale of 4 at angle 0 moves z forward by 4.4449.
        if (fCurAngle == 270)
        {
            vLastPos.x = vLastPos.x + (-lastCell.obj.transform.localScale.z + 0.06f - 0.5049f);
        }
        else if (fCurAngle == 90)
        {
            vLastPos.x = vLastPos.x + (lastCell.obj.transform.localScale.z - 0.06f + 0.5049f );
        }
        else if (fCurAngle == 0)
        {
            vLastPos.z = vLastPos.z + (lastCell.obj.transform.localScale.z - 0.06f + 0.5049f ) ;
        }
        else if (fCurAngle == 180)
        {
            vLastPos.z = vLastPos.z + (-lastCell.obj.transform.localScale.z + 0.06f - 0.5049f);
        }
        // A climbing predecessor raises the new cell by half its y scale minus 0.11, and a
        // descending one lowers it by half its y scale minus 0.0939. A y scale of 2 gives +0.89 or
        // -0.9061.
        if (lastCell.type == eCelltype.eMiddleUpDD || lastCell.type == eCelltype.eMiddleUpDR || lastCell.type == eCelltype.eLeftUpDD || lastCell.type == eCelltype.eLeftUpDR || lastCell.type == eCelltype.eRightUpDD || lastCell.type == eCelltype.eRightUpDR || lastCell.type == eCelltype.eLeft2Up || lastCell.type == eCelltype.eRight2Up || lastCell.type == eCelltype.eUp3)
        {
            vLastPos.y = vLastPos.y + (lastCell.obj.transform.localScale.y/2 - 0.11f);
        }
        else if (lastCell.type == eCelltype.eMiddleDownDD || lastCell.type == eCelltype.eMiddleDownDR || lastCell.type == eCelltype.eLeftDownDD || lastCell.type == eCelltype.eLeftDownDR || lastCell.type == eCelltype.eRightDownDD || lastCell.type == eCelltype.eRightDownDR || lastCell.type == eCelltype.eLeft2Down || lastCell.type == eCelltype.eRight2Down || lastCell.type == eCelltype.eDown3)
        {
            vLastPos.y = vLastPos.y + (-lastCell.obj.transform.localScale.y / 2 + 0.0939f);
        }
        GameObject tempGO = (GameObject)Instantiate(prefabs[nIdx], vLastPos, CurRotn);
        tempGO.transform.parent = newPs;
        cCell newCell = new cCell();
        newCell.type = type;
        newCell.dir = curDir;
        newCell.vPos = vLastPos;    
        newCell.obj = tempGO;
        // Running path length, equal to the previous cell's total plus the straight distance
        // between the two cell positions.
        newCell.fMagDistance = lastCell.fMagDistance + (newCell.vPos - lastCell.vPos).magnitude;

        newCell.cellTypeInfo.Add("CellOrientation", this.nCurIdx3);
        newCell.cellTypeInfo.Add("CellDirection", this.nCurIdx2);
        newCell.cellTypeInfo.Add("CellWidth", this.nCurIdx1);
        newCell.phaseOfThisCell = nCurPhase;

        tempGO.GetComponent<PlatformReference>().myCell = newCell;

        // Morgue widths 4 and 5 keep their prefab material. For other widths, up and down cells
        // take an intersection material and forward cells take a single- or multiple-hall material
        // by width, each selected by phase through matIdx.
        if (newCell.cellTypeInfo["CellWidth"] != 4 && newCell.cellTypeInfo["CellWidth"] != 5)
        {
            Renderer platformRef = tempGO.GetComponent<PlatformReference>().platformRendererRef;
            if (platformRef != null)
            {
                platformRef.material.shader = Shader.Find("Mobile/Unlit");
                if (this.nCurIdx3 == 0 || this.nCurIdx3 == 2)
                {
                    platformRef.material = intersectionMaterials[matIdx];
                }
                else if (this.nCurIdx3 == 1)
                {
                    if (this.nCurIdx1 == 1)
                    {
                        platformRef.material = singleHallMaterials[matIdx];
                    }
                    else if (this.nCurIdx1 == 2 || this.nCurIdx1 == 3)
                    {
                        platformRef.material = multipleHallMaterials[matIdx];
                    }
                }   
            }
        }
        // Doors go only on forward cells. One is placed on entering width 1 or 2, or when a
        // width-2 run changes rows; width 1 uses doors[direction] and width 2 uses doors[3 +
        // direction]. Width 2 with direction 1 gives doors[4].
        if (newCell.cellTypeInfo["CellOrientation"] == 1)
        {
            if (newCell.cellTypeInfo["CellWidth"] == 1 && lastCell.cellTypeInfo["CellWidth"] != 1)
            {
                if (newCell.cellTypeInfo["CellDirection"] == 0)
                {
                    newCell.Door = Instantiate(doors[0], vLastPos, CurRotn) as GameObject;
                }
                else if (newCell.cellTypeInfo["CellDirection"] == 1)
                {
                    newCell.Door = Instantiate(doors[1], vLastPos, CurRotn) as GameObject;
                }
                else if (newCell.cellTypeInfo["CellDirection"] == 2)
                {
                    newCell.Door = Instantiate(doors[2], vLastPos, CurRotn) as GameObject;
                }
            }
            else if (newCell.cellTypeInfo["CellWidth"] == 2 && lastCell.cellTypeInfo["CellWidth"] != 2)
            {
                if (newCell.cellTypeInfo["CellDirection"] == 0)
                {
                    newCell.Door = Instantiate(doors[3], vLastPos, CurRotn) as GameObject;
                }
                else if (newCell.cellTypeInfo["CellDirection"] == 1)
                {
                    newCell.Door = Instantiate(doors[4], vLastPos, CurRotn) as GameObject;
                }
            }
            else if (newCell.cellTypeInfo["CellWidth"] == 2 && lastCell.cellTypeInfo["CellWidth"] == 2 && newCell.cellTypeInfo["CellDirection"]  != lastCell.cellTypeInfo["CellDirection"])
            {
                if (newCell.cellTypeInfo["CellDirection"] == 0)
                {
                    newCell.Door = Instantiate(doors[3], vLastPos, CurRotn) as GameObject;
                }
                else if (newCell.cellTypeInfo["CellDirection"] == 1)
                {
                    newCell.Door = Instantiate(doors[4], vLastPos, CurRotn) as GameObject;
                }             
            }

        }
        // Cells within the first repeat after a width or direction change do not spawn zombies;
        // the counters already include this cell's increment from CreateCells.
        if (nSameDirectionPlatfromRepeated < 2 || nSameWidthPlatfromRepeated < 2)
        {
            newCell.spawnZombieOrNot = false;
        }

        Transform curWaypoints = tempGO.transform.FindChild("Waypoints");
        Transform curWaypointsR = tempGO.transform.FindChild("WaypointsR");
        Transform curWaypointsL = tempGO.transform.FindChild("WaypointsL");

        if (newCell.cellTypeInfo["CellOrientation"] == 1 && newCell.cellTypeInfo["CellWidth"] !=4 && newCell.cellTypeInfo["CellWidth"] != 5)
        {
            // GetComponentInChildren<Transform> returns the SpawnPoints transform itself, so the
            // loop walks its direct children. A non-morgue forward prefab without a "SpawnPoints"
            // child throws here.
            Transform spawnPointsInCaseOfForward = newCell.obj.transform.FindChild("SpawnPoints").GetComponentInChildren<Transform>();
            foreach (Transform sp in spawnPointsInCaseOfForward)
            {
                if (newCell.cellTypeInfo["CellWidth"] == 1 && sp.name == "GreenDoorSpawnPoint1") continue;
                newCell.spawnPointsInCaseOfForward.Add(sp.position);
            }
        }

        // SET UP THE RECEPTION SPAWN PONIT FOR THE NURSE
        if (aCells.Count > 1 && newCell.obj.transform.FindChild("ReceptionSpawnPoint") != null)
        {
            // aCells still ends with the previous cell here, because newCell is added later. Since
            // && binds tighter than ||, the nurse point is kept when a width-1 or width-2 cell
            // follows width 3, or whenever the previous cell had width 2.
            if (newCell.cellTypeInfo["CellWidth"] == 2 && ((cCell)aCells[aCells.Count - 1]).cellTypeInfo["CellWidth"] == 3 ||
                newCell.cellTypeInfo["CellWidth"] == 1 && ((cCell)aCells[aCells.Count - 1]).cellTypeInfo["CellWidth"] == 3 ||
                ((cCell)aCells[aCells.Count - 1]).cellTypeInfo["CellWidth"] == 2) 
                newCell.receptionNurseSpawnPoint = newCell.obj.transform.FindChild("ReceptionSpawnPoint").position;
        }

        // Entering a morgue places a wall door 1.27 below the cell in world z, whatever fCurAngle
        // is. Width 4 also hides the eighth child (index 7) of the prefab's WallDrawers.
        if (newCell.cellTypeInfo["CellWidth"] == 4 && ((cCell)aCells[aCells.Count - 1]).cellTypeInfo["CellWidth"] != 4)
        {
            Vector3 tempVec = vLastPos;
            tempVec.z -= 1.27f;
            
            newCell.spawnZombieOrNot = false;
            tempGameObject = ((cCell)aCells[aCells.Count - 1]).cellTypeInfo["CellWidth"] == 3 ? Pre_DoorBwWalls : ThreeDoors;
            newCell.AddedWallDoor = (GameObject)Instantiate(tempGameObject, tempVec, Quaternion.identity);
            newCell.obj.transform.FindChild("WallDrawers").GetChild(7).gameObject.SetActive(false);

        }
        else if (newCell.cellTypeInfo["CellWidth"] == 5 && ((cCell)aCells[aCells.Count - 1]).cellTypeInfo["CellWidth"] != 5)
        {
            Vector3 tempVec = vLastPos;
            tempVec.z -= 1.27f;
            newCell.spawnZombieOrNot = false;
            tempGameObject = ((cCell)aCells[aCells.Count - 1]).cellTypeInfo["CellWidth"] == 3 ? Pre_DoorBwWalls : ThreeDoors;
            newCell.AddedWallDoor = (GameObject)Instantiate(tempGameObject, tempVec, Quaternion.identity);
        }
				
		if(aCells.Count > 1)
		{
			// Leaving a morgue puts a Pre_DoorBwWalls 0.2 ahead in z on the previous (last morgue)
			// cell, stores it on that cell so DeleteCells removes it, and disables zombies on the
			// new cell.
			if(((cCell)aCells[aCells.Count - 1]).cellTypeInfo["CellWidth"] == 4 && newCell.cellTypeInfo["CellWidth"] != 4 || ((cCell)aCells[aCells.Count - 1]).cellTypeInfo["CellWidth"] == 5 && newCell.cellTypeInfo["CellWidth"] != 5)
			{
				Vector3 tempVec = ((cCell)aCells[aCells.Count - 1]).vPos;
                tempVec.z += 0.2f;
                ((cCell)aCells[aCells.Count - 1]).AddedWallDoor = (GameObject)Instantiate(Pre_DoorBwWalls, tempVec, Quaternion.identity);
				newCell.spawnZombieOrNot = false;
				placeRandomDoor = false;
			}
		}

        // Each waypoint group copies exactly its first five children's world positions; a group
        // with fewer children throws.
        if (curWaypoints != null)
        {
            newCell.fixedWaypoints = new Vector3[5];
            for (int nTempCounter = 0; nTempCounter < 5; nTempCounter++)
            {
                newCell.fixedWaypoints[nTempCounter] = curWaypoints.GetChild(nTempCounter).position;
            }
        }
        if (curWaypointsL != null)
        {
            newCell.fixedWaypointsL = new Vector3[5];
            for (int nTempCounter = 0; nTempCounter < 5; nTempCounter++)
            {
                newCell.fixedWaypointsL[nTempCounter] = curWaypointsL.GetChild(nTempCounter).position;
            }
        }
        if (curWaypointsR != null)
        {
            newCell.fixedWaypointsR = new Vector3[5];
            for (int nTempCounter = 0; nTempCounter < 5; nTempCounter++)
            {
                newCell.fixedWaypointsR[nTempCounter] = curWaypointsR.GetChild(nTempCounter).position;
            }
        }        
        // arrayIndex is the list position at insertion. DeleteCells removes older entries without
        // renumbering, so it no longer matches the position after a deletion.
        aCells.Add(newCell);
        newCell.arrayIndex = aCells.Count - 1;
        if (newCell.cellTypeInfo["CellWidth"] == 4 || newCell.cellTypeInfo["CellWidth"] == 5)
        {
            // The first drawer pick is 0 or 1 and the second is 3, 4 or 5. Coins are created only
            // after the cell is in aCells.
            newCell.morgueDrawers[0] = UnityEngine.Random.Range(0, 2);
            newCell.morgueDrawers[1] = UnityEngine.Random.Range(3, 6);
			GetComponent<CoinSpawn>().CreateCoins(newCell);
        }
        // Forward width-3 cells get an interactive object with a one-in-six chance.
        if (UnityEngine.Random.Range(0,6) == 1 && newCell.cellTypeInfo["CellOrientation"] == 1 && newCell.cellTypeInfo["CellWidth"] == 3)
        {
            GetComponent<InteractiveNPOSpawn>().CreateInteractiveNPO(newCell);
        }
    }

    /// <summary>
    /// Sets the same fixed start position that Start sets again.
    /// </summary>
    void Awake()
    {
        transform.position = new Vector3(0.00f, 0.1204007f, -0.7671061f);
    }

    /// <summary>
    /// Material index shared by the platform material arrays; ChangePhase sets it to the phase.
    /// </summary>
    public int matIdx = 0;

    // Use this for initialization
    void Start()
    {
        transform.position = new Vector3(0.00f, 0.1204007f, -0.7671061f);
        motor = GetComponent<CharacterMovement>();

        // Caps the frame rate at 35 and fixes the HUD camera aspect at 0.675.
        Application.targetFrameRate = 35;
        HUD.FindChild("Camera").camera.aspect = 0.675f;
        creepSpawn = spawnManager.GetComponent<CreepSpawn>();
        // Seeds the list only when empty. Width 1, direction 1 and forward orientation give
        // p1[1,1] = eMiddle1Forward, which matches the starting cell's type, so the first
        // generated cell continues consistently.
        if (aCells.Count == 0)
        {
            cCell startingCell = new cCell();
            startingCell.type = eCelltype.eMiddle1Forward;
            startingCell.vPos = p00.transform.position;
            startingCell.dir = eCellDirection.eNorth;
            startingCell.obj = p00;
            // Path length starts at the distance of p00 from world origin instead of zero.
            startingCell.fMagDistance = startingCell.vPos.magnitude;

            startingCell.cellTypeInfo.Add("CellOrientation", 1);
            startingCell.cellTypeInfo.Add("CellDirection",1);
            startingCell.cellTypeInfo.Add("CellWidth", 1);
            startingCell.phaseOfThisCell = 0;

            p00.GetComponent<PlatformReference>().myCell = startingCell;

            aCells.Add(startingCell);
            motor.curPlatform = startingCell;

            // Both current and last indices are set so the first CreateCells comparison sees a
            // repeat of the starting cell.
            nLastIdx1 = nCurIdx1 = 1;
            nLastIdx2 = nCurIdx2 = 1;
            nLastIdx3 = nCurIdx3 = 1;

            Transform curWaypoints = p00.transform.FindChild("Waypoints");
            Transform curWaypointsR = p00.transform.FindChild("WaypointsR");
            Transform curWaypointsL = p00.transform.FindChild("WaypointsL");
            if (curWaypoints != null)
            {
                startingCell.fixedWaypoints = new Vector3[5];
                for (int nTempCounter = 0; nTempCounter < 5; nTempCounter++)
                {
                    startingCell.fixedWaypoints[nTempCounter] = curWaypoints.GetChild(nTempCounter).position;
                }
            }
            if (curWaypointsL != null)
            {
                startingCell.fixedWaypointsL = new Vector3[5];
                for (int nTempCounter = 0; nTempCounter < 5; nTempCounter++)
                {
                    startingCell.fixedWaypointsL[nTempCounter] = curWaypointsL.GetChild(nTempCounter).position;
                }
            }
            if (curWaypointsR != null)
            {
                startingCell.fixedWaypointsR = new Vector3[5];
                for (int nTempCounter = 0; nTempCounter < 5; nTempCounter++)
                {
                    startingCell.fixedWaypointsR[nTempCounter] = curWaypointsR.GetChild(nTempCounter).position;
                }
            }
        }
        nSameWidthPlatfromRepeated = 0;
        nSameDirectionPlatfromRepeated = 0;
        nSamePlatfromRepeated = 0;
        // This first batch uses whatever limit values the fields hold now; the phase-0 limits are
        // copied in only afterwards.
        CreateCells(8);

        // The motor's ten limited waypoints are filled with slots 0 to 4 from the current cell and
        // slots 5 to 9 from the next. Groups the cell lacks leave those slots untouched.
        motor.nextPlatform = (cCell)aCells[1];
        for (int i = 0; i < 10; i++)
        {
            if (i < 5)
            {
                if (motor.curPlatform.fixedWaypoints != null)
                {
                    motor.limitedWaypoints[i] = motor.curPlatform.fixedWaypoints[i];
                }
                if (motor.curPlatform.fixedWaypointsR != null)
                {
                    motor.limitedWaypointsR[i] = motor.curPlatform.fixedWaypointsR[i];
                }
                if (motor.curPlatform.fixedWaypointsL != null)
                {
                    motor.limitedWaypointsL[i] = motor.curPlatform.fixedWaypointsL[i];
                }
            }
            else if (i >= 5)
            {
                if (motor.nextPlatform.fixedWaypoints != null)
                {
                    motor.limitedWaypoints[i] = motor.nextPlatform.fixedWaypoints[i - 5];
                }
                if (motor.nextPlatform.fixedWaypointsR != null)
                {
                    motor.limitedWaypointsR[i] = motor.nextPlatform.fixedWaypointsR[i - 5];
                }
                if (motor.nextPlatform.fixedWaypointsL != null)
                {
                    motor.limitedWaypointsL[i] = motor.nextPlatform.fixedWaypointsL[i - 5];
                }
            }
        }

        nCurPhase = 0;
        nSamePlatfromRepeatedLimit = aPhases[nCurPhase].nSamePlatfromRepetiton;
        nSamePlatfromRepeatedLimitUp = aPhases[nCurPhase].nSamePlatfromRepetitonUp;
        nSamePlatfromRepeatedLimitFwd = aPhases[nCurPhase].nSamePlatfromRepetitonFwd;
        nSamePlatfromRepeatedLimitDown = aPhases[nCurPhase].nSamePlatfromRepetitonDown;
        nSameDirectionPlatfromRepeatedLimit = aPhases[nCurPhase].nSameDirectionPlatfromRepetiton;
        nSameWidthPlatfromRepeatedLimit = aPhases[nCurPhase].nSameWidthPlatfromRepetiton;
        // Runs last so the health and game-over wiring happens after the corridor exists.
        InstantiatePlayerStuff();
    }
    /// <summary>
    /// Removes every cell at index nCurIdx - 2 and below, keeping the cell just behind the current
    /// one. Iterating downward lets RemoveAt shift only entries already visited. For nCurIdx 5,
    /// indices 3 to 0 go and the current cell moves to index 1. StartCoroutine runs this body up to
    /// its yield at once, so removal finishes before Update appends new cells.
    /// </summary>
    IEnumerator DeleteCells(int nCurIdx)
    {
        for (int i = nCurIdx - 2; i >= 0; i--)
        {
            cCell deleteCell = (cCell)aCells[i];
            if (deleteCreeps)
            {
                for (int j = 0; j < deleteCell.creepsOnIndividualCell.Count; j++)
                {
                    Destroy(((cCell)aCells[i]).creepsOnIndividualCell[j]);
                }
            }
            for (int j = 0; j < deleteCell.ObstaclesOnIndividualCell.Count; j++)
            {
                Destroy(((cCell)aCells[i]).ObstaclesOnIndividualCell[j]);
            }
            for (int j = 0; j < deleteCell.coinsOnIndividualCell.Count; j++)
            {
                Destroy(((cCell)aCells[i]).coinsOnIndividualCell[j]);
            }
            if (deleteCell.Door != null)
            {
                Destroy(deleteCell.Door);
            }
            if (deleteCell.AddedWallDoor != null)
            {
                Destroy(deleteCell.AddedWallDoor);
            }
            if (deleteCell.powerUpOnThisCell != null)
            {
                Destroy(deleteCell.powerUpOnThisCell);
            }
            if (deleteCell.interactiveNPOOnThisCell != null)
            {
                Destroy(deleteCell.interactiveNPOOnThisCell);
            }
            if (deleteCell.ZombieHeadOnThisCell != null)
            {
                Destroy(deleteCell.ZombieHeadOnThisCell);
            }
            Destroy(deleteCell.obj);
            aCells.RemoveAt(i);
        }
        yield return null;
    }
    /// <summary>
    /// Destroys creeps, obstacles and every cell object, then empties the list.
    /// </summary>
    public void AppQuit()
    {
        DeleteExistingCreeps();
        DeleteExistingObstacles();
        for (int i = 0; i < aCells.Count; i++)
        {
            Destroy(((cCell)aCells[i]).obj);
        }
        aCells.Clear();
    }
    public void DeleteExistingCreeps()
    {
        for (int i = 0;i<aCells.Count;i++)
        {
            for (int j = 0; j < ((cCell)aCells[i]).creepsOnIndividualCell.Count; j++)
            {
                Destroy(((cCell)aCells[i]).creepsOnIndividualCell[j]);
            }
        }
    }
    public void DeleteExistingObstacles()
    {
        for (int i = 0;i<aCells.Count;i++)
        {
            for (int j = 0;j<((cCell)aCells[i]).ObstaclesOnIndividualCell.Count;j++)
            {
                Destroy(((cCell)aCells[i]).ObstaclesOnIndividualCell[j]);
            }
        }
    }
   
    /// <summary>
    /// Moves one phase up or down within 0 to 4. creepSpeed changes by 0.15 only when the phase
    /// actually moves; everything after the if/else runs even at a bound.
    /// </summary>
    public void ChangePhase(bool bUp)
    {
        if (bUp)
        {
            if (nCurPhase < 4)
            {
                nCurPhase++;
                CreepStates.creepSpeed = CreepStates.creepSpeed + 0.15f;
            }
        }
        else
        {
            if (nCurPhase > 0)
            {
                nCurPhase--;
                CreepStates.creepSpeed = CreepStates.creepSpeed - 0.15f;
            }
        }
        CharacterMovement.fTimerCount = 0.0f;
        matIdx = nCurPhase;
        motor.SpeedFwd = aPhases[nCurPhase].fFwdSpeed;
        motor.SpeedFwdTmp = motor.SpeedFwd;
        // Speed bounds follow the phase speed; for example, a forward speed of 1.2 gives an upper
        // limit of 2.4 and a lower limit of 0.84.
        motor.SpeedFwdLimitUp = motor.SpeedFwd * 2.0f;
        motor.SpeedFwdLimitDown = motor.SpeedFwd * 0.7f;
        nSamePlatfromRepeatedLimit = aPhases[nCurPhase].nSamePlatfromRepetiton;
        nSamePlatfromRepeatedLimitUp = aPhases[nCurPhase].nSamePlatfromRepetitonUp;
        nSamePlatfromRepeatedLimitFwd = aPhases[nCurPhase].nSamePlatfromRepetitonFwd;
        nSamePlatfromRepeatedLimitDown = aPhases[nCurPhase].nSamePlatfromRepetitonDown;
        nSameDirectionPlatfromRepeatedLimit = aPhases[nCurPhase].nSameDirectionPlatfromRepetiton;
        nSameWidthPlatfromRepeatedLimit = aPhases[nCurPhase].nSameWidthPlatfromRepetiton;
        // All streaks restart, so the next CreateCells stays in its first branch and keeps the
        // nCurIdx1 set below.
        nSamePlatfromRepeated = 0;
        nSameDirectionPlatfromRepeated = 0;
        nSameWidthPlatfromRepeated = 0;
        Creep.TriggerDistance = aPhases[nCurPhase].creepTriggerThreshold;
        // A phase change sets the width for upcoming cells. Phases 3 and 4 get width 3, 4 or 5,
        // and lower phases always get a morgue width of 4 or 5. nLastIdx1 is left untouched.
        if(nCurPhase >= 3)
        {
            nCurIdx1 = UnityEngine.Random.Range(3, 6);
        }
        else
        {
            nCurIdx1 = UnityEngine.Random.Range(4, 6);
        }


    }
    /**Animations**/
    public Animation bedAnim;
    public Texture door;

    void Update()
    {


        // Once the player's cell is at or past the middle of the list, older cells are dropped and
        // eight are added. With 9 cells, Count / 2 is 4: reaching index 4 removes indices 0 to 2,
        // leaving 6, and the new batch brings the list to 14.
        int nCurIdx = aCells.IndexOf(motor.curPlatform);
        if (nCurIdx >= aCells.Count / 2)
        {
            StartCoroutine(DeleteCells(nCurIdx));
            CreateCells(8);
            if (UnityEngine.Random.Range(0, 6) == 3)
            {
                // Power-ups have a one-in-six chance per batch. Count minus Random.Range(1, 9)
                // picks one of the last eight cells, which is always inside the batch just
                // created.
                GetComponent<PowerUpSpawn>().CreatePowerUp((cCell)aCells[aCells.Count - UnityEngine.Random.Range(1, 9)]);
            }
            // Zombie heads have a one-in-fifteen chance per batch and are placed on one of the
            // eight newest cells in the same way.
            if ( UnityEngine.Random.Range(0,15)== 5)
            {
                GetComponent<SpawnZombieHead>().CreateZombieHead((cCell)aCells[aCells.Count - UnityEngine.Random.Range(1, 9)]);
            }
        }
    }
}
