/// <summary>
/// Four audio queues, VOICE to MUSIC, numbered 0 to 3.
/// </summary>
public enum SOURCE_QUEUE
{
	VOICE,
	SFX,
	MENU,
	MUSIC
};
