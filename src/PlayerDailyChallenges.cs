/// <summary>
/// Which of the ten daily challenges are done today.
/// </summary>
public struct PlayerDailyChallenges {
	public bool bChallenge1;
	public bool bChallenge2;
	public bool bChallenge3;
	public bool bChallenge4;
	public bool bChallenge5;
	public bool bChallenge6;
	public bool bChallenge7;
	public bool bChallenge8;
	public bool bChallenge9;
	public bool bChallenge10;
}
