using UnityEngine;
using UnityEngine.UI;

public class SM_Slot : MonoBehaviour
{
	public SlotType slotType;
	public Image image;
	public AudioSource source;
	public SM_SlotSounds sounds;
	public SM_ColorSetting colours;

	public void changeSlot(SlotType type)
	{
		slotType = type;
		switch(type)
		{
			case SlotType.A:
			image.color = colours.A;
			break;
			case SlotType.B:
			image.color = colours.B;
			break;
			case SlotType.C:
			image.color = colours.C;
			break;
			case SlotType.D:
			image.color = colours.D;
			break;
			case SlotType.E:
			image.color = colours.E;
			break;
		}
	}

	public void playSound()
	{
		switch(slotType)
		{
			case SlotType.A:
			source.clip = sounds.A;
			break;
			case SlotType.B:
			source.clip = sounds.B;
			break;
			case SlotType.C:
			source.clip = sounds.C;
			break;
			case SlotType.D:
			source.clip = sounds.D;
			break;
			case SlotType.E:
			source.clip = sounds.E;
			break;
		}
		source.Play();
	}
}
