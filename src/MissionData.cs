/*
 * Editor asset describing one mission: its challenge type, the value that completes it, and its
 * gem reward.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Mission data")]
public class MissionData : ScriptableObject
{
	public ChallengeType misionType = ChallengeType.TotalFlips;
	public float challangeCompleteValue = 50;
	public int reward = 10;
}
