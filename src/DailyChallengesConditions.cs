/// <summary>
/// The targets of one daily challenge.
/// </summary>
public struct DailyChallengesConditions {
	public int distance;
	public int kills;
	public int hits;
	public int coins;
}
