using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SM_WinningsDisplay : MonoBehaviour
{
	public Text winningsText;
	public float showTime = 2;

	public void Initialize(int winnings)
	{
		winningsText.text = "+" + Sol.FormatNumber(winnings);
		StartCoroutine(disappear());
	}

	private IEnumerator disappear()
	{
		yield return new WaitForSeconds(showTime);
		Destroy(gameObject);
	}
}
