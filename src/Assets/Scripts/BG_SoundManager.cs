/*
 * Holds one game's audio clips as fields set in the Unity inspector, some as single clips and some
 * as arrays of several clips each. It has no methods, so choosing and playing the clips is left to
 * whatever component reads these fields.
 */
using UnityEngine;

public class BG_SoundManager : MonoBehaviour {
    public AudioClip fastDown;
    public AudioClip gameOver;
    public AudioClip highestScore;
    public AudioClip hitGround;
    public AudioClip hitWall;
    public AudioClip infoEnd;
    public AudioClip level;
    public AudioClip levelUp;
    public AudioClip lost;
    public AudioClip newHighScore;
    public AudioClip noScoreSaved;
    public AudioClip point;
    public AudioClip points;
    public AudioClip repeatHighScore;
    public AudioClip repeatHighScore_pc;
    public AudioClip skipSound;
    public AudioClip speedUpInfo;
    public AudioClip startSound;
    public AudioClip switchLeft;
    public AudioClip switchRight;
    public AudioClip welcome;
    public AudioClip youGathered;

    public AudioClip[] blocks;
    public AudioClip[] clearBlocks;
    public AudioClip[] eggs;
    public AudioClip[] info;
    public AudioClip[] info_pc;
    public AudioClip[] nextLevel;
}
