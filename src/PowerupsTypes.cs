/// <summary>
/// The power-ups, in the order Scenes makes one Equip button for each.
/// </summary>
public enum PowerupsTypes { Health, SpeedMoves, Cage }
