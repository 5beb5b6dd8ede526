/// <summary>
/// How fast zombies walk, in units a second; each phase up adds 0.15.
/// </summary>
public class CreepStates {
	public static float creepSpeed = 0.5f;
}
