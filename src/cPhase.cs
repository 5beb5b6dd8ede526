/*
 * Tuning record for one difficulty phase; the constructor copies its 23 arguments into the
 * matching fields in order. CharacterMovement and CharacterHealth read the current phase as
 * controller.aPhases[controller.nCurPhase].
 */
using UnityEngine;

public class cPhase
{
    public int nIndex;
    public int nDistanceThreshold;
    /// <summary>
    /// Base forward speed; the speed target and both limits are scaled from it.
    /// </summary>
    public float fFwdSpeed;
    /// <summary>
    /// Easing rate toward the upper speed limit, applied on downhill cells.
    /// </summary>
    public float fFwdUpFactor;
    /// <summary>
    /// Easing rate toward the lower speed limit, applied on uphill cells.
    /// </summary>
    public float fFwdDownFactor;
    /// <summary>
    /// Easing rate back to the speed target on level cells.
    /// </summary>
    public float fFwdTmpFactor;
    /// <summary>
    /// Together with nZombieMin, this is handed to spawning for the cell two ahead.
    /// </summary>
    public int nObstacles;
    /// <summary>
    /// Fraction of maxHealth: damage that leaves health at or above maxHealth times this value
    /// resets the speed-up.
    /// </summary>
    public float fHealthLimit;
    public int nZombieMax;
    public int nZombieMin;
    public int nSameWidthPlatfromRepetiton;
    public int nSameDirectionPlatfromRepetiton;
    public int nSamePlatfromRepetiton;
    public int nSamePlatfromRepetitonUp;
    public int nSamePlatfromRepetitonFwd;
    public int nSamePlatfromRepetitonDown;
    public int nCurIdx1Min;
    public int nCurIdx1Max;
    public int nCurIdx2Min;
    public int nCurIdx2Max;
    public int nCurIdx3Min;
    public int nCurIdx3Max;
    public float creepTriggerThreshold;
    
    /// <summary>
    /// Arguments are positional and many share a type, so swapping two of them compiles but fills
    /// the wrong fields.
    /// </summary>
    public cPhase(
        int Index,
        int DistanceThreshold,
        float FwdSpeed,
        float FwdUpFactor,
        float FwdDownFactor,
        float FwdTmpFactor,
        int Obstacles,
		float HealthLimit,
		int ZombieMax,
        int ZombieMin,
        int SameWidthPlatfromRepetiton,
		int SameDirectionPlatfromRepetiton,
		int SamePlatfromRepetiton,
		int SamePlatfromRepetitonUp,
        int SamePlatfromRepetitonFwd,
		int SamePlatfromRepetitonDown,
        int CurIdx1Min,
        int CurIdx1Max,
        int CurIdx2Min,
        int CurIdx2Max,
        int CurIdx3Min,
        int CurIdx3Max,
		float TriggerThreshold )
    {
        nIndex = Index;
        nDistanceThreshold = DistanceThreshold;
        fFwdSpeed = FwdSpeed;
        fFwdUpFactor = FwdUpFactor;
        fFwdDownFactor = FwdDownFactor;
        fFwdTmpFactor = FwdTmpFactor;
        nObstacles = Obstacles;
		fHealthLimit = HealthLimit;
		nZombieMax = ZombieMax;
        nZombieMin = ZombieMin;
        nSameWidthPlatfromRepetiton = SameWidthPlatfromRepetiton;
        nSameDirectionPlatfromRepetiton = SameDirectionPlatfromRepetiton;
        nSamePlatfromRepetiton = SamePlatfromRepetiton;
        nSamePlatfromRepetitonUp = SamePlatfromRepetitonUp;
        nSamePlatfromRepetitonFwd = SamePlatfromRepetitonFwd;
        nSamePlatfromRepetitonDown = SamePlatfromRepetitonDown;
        nCurIdx1Min = CurIdx1Min;
		nCurIdx1Max = CurIdx1Max;
		nCurIdx2Min = CurIdx2Min;
		nCurIdx2Max = CurIdx2Max;
		nCurIdx3Min = CurIdx3Min;
		nCurIdx3Max = CurIdx3Max;
		creepTriggerThreshold = TriggerThreshold;
    }
}
