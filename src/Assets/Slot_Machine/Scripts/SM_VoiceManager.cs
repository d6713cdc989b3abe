using UnityEngine;

public class SM_VoiceManager : MonoBehaviour
{
	public AudioClip betReduced;
	public AudioClip betVoice;
	public AudioClip coin;
	public AudioClip coins;
	public AudioClip excellent;
	public AudioClip good;
	public AudioClip highestScore;
	public AudioClip lostAllMoney;
	public AudioClip multiplier;
	public AudioClip newHighScore;
	public AudioClip noScoreSaved;
	public AudioClip not_Enough_Money;
	public AudioClip repeatHighScore;
	public AudioClip repeatHighScore_pc;
	public AudioClip slot_Instructions_1;
	public AudioClip slot_Instructions_1_pc;
	public AudioClip slot_Instructions_2;
	public AudioClip slot_Instructions_3;
	public AudioClip slot_Instructions_3_pc;
	public AudioClip slot_Instructions_4;
	public AudioClip slot_Instructions_4_pc;
	public AudioClip slot_Instructions_5;
	public AudioClip welcome;
	public AudioClip winningMoney;
	public AudioClip winningsTable;
	public AudioClip you_Now_Have;
	public AudioClip[] changingBet;
	public AudioClip[] milestones;
	public AudioClip[] fallingCoins;
	public AudioClip[] eggs;
}
