using UnityEngine;

public class SM_WinRate : MonoBehaviour
{
	private int multiplier = 0;
	private int win = 0;

	//	Pays what the winnings table reads for the middle row.
	public void setCombination(SlotType[] combination)
	{
		int numE = 0;
		for(int i = 0; i < combination.Length; i++)
		{
			if(combination[i] == SlotType.E)
			{
				numE++;
			}
		}

		if(numE == 3)
		{
			multiplier = 10000;
		}
		else if(numE == 2)
		{
			multiplier = 50;
		}
		else if(numE == 1)
		{
			multiplier = 2;
		}
		else if(combination[0] == combination[1] && combination[1] == combination[2])
		{
			switch(combination[0])
			{
				case SlotType.A:
				multiplier = 5;
				break;
				case SlotType.B:
				multiplier = 25;
				break;
				case SlotType.C:
				multiplier = 1000;
				break;
				case SlotType.D:
				multiplier = 10000;
				break;
			}
		}
		else
		{
			multiplier = 0;
		}

		//	0 no win, 1 small, 2 medium, 3 big win.
		if(multiplier >= 1000)
		{
			win = 3;
		}
		else if(multiplier >= 25)
		{
			win = 2;
		}
		else if(multiplier > 0)
		{
			win = 1;
		}
		else
		{
			win = 0;
		}
	}

	public bool getWinStatus()
	{
		return multiplier > 0;
	}

	public int getMultiplier()
	{
		return multiplier;
	}

	public int getWin()
	{
		return win;
	}

	public int getWinSound()
	{
		if(win == 0)
		{
			return 0;
		}
		return win - 1;
	}
}
