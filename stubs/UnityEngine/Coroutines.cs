// Stand-in for Unity: the coroutine handle and the things a coroutine can wait for. Not the Unity engine.
namespace UnityEngine
{
    public class Coroutine
    {
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class AsyncOperation
    {
        public bool allowSceneActivation = true;
        internal bool isDone;
    }
}
