/*
 * Asks the object tagged GameManager to repeat its instruction through its IRepeater component,
 * doing nothing when no such object exists.
 */
using UnityEngine;

public class SettingsRepeatInstruction: MonoBehaviour {
    public void RepeatInstruction()
    {
        GameObject gm = GameObject.FindWithTag("GameManager");
        if (gm != null)
        {
            gm.GetComponent<IRepeater>().RepeatInstruction();
        }
    }

}
