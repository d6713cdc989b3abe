using System.Reflection;
using UnityEngine;

public class VolumeManager : MonoBehaviour
{
    //the game manager beside it applies its own volumes (Hunt calls it ApplySettings, the others applySettings)
    public void ApplySettings()
    {
        foreach (MonoBehaviour game in GetComponents<MonoBehaviour>())
        {
            MethodInfo apply = game.GetType().GetMethod("applySettings", BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (game != this && apply != null)
            {
                apply.Invoke(game, null);
            }
        }
    }
}
