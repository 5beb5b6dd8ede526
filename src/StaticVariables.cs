using UnityEngine;

/// <summary>
/// Flags shared across the scripts; statics keep their values across level loads.
/// </summary>
public class StaticVariables
{
    public static bool takeMotorInput = true;
    public static bool speedAfterSppedMoves;
    public static bool alreadyInSpeedMove;
    public static bool bShowPauseMenu;
    public static bool bExitOnEscape;
    public static bool shouldPlaySounds;
    public static CharacterHealth characterHealthReference;
}
