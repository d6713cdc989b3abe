/*
 * Moves the Hunt game's target around the view and places its sound relative to the pointer.
 * Enable puts it at a random point and starts its looping clip. Update walks it between random
 * points at the level's speed, then Locate sets pan, pitch and the hover flag. Hunt is told
 * through locationBeepChange whenever hover changes. Disable stops the sound and hides the object.
 */
using UnityEngine;

public class TargetController : MonoBehaviour {

    public Hunt hunt;
    public AudioClip[] animalSounds;
    public AudioClip[] killSounds;
    /// <summary>
    /// speeds, animalSounds and killSounds are all indexed by level, so each needs an entry for
    /// every level used.
    /// </summary>
    public float[] speeds;
    public float radius = 1f;

    public bool processing = false;
    public bool mouseHover = false;
    /// <summary>
    /// This is only cleared here, in Enable, and while it is set Update does nothing.
    /// </summary>
    public bool isHit = false;
    public float currPitch = 1f;
    public float currPan = 0f;

    private int level;
    private Vector2 destination;
    private AudioSource source;

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (!processing || isHit)
        {
            return;
        }

        // wander towards a random point of the screen
        Vector2 position = transform.position;
        Vector2 way = destination - position;
        float step = speeds[level] * Time.deltaTime;
        // The target arrives when the remaining distance fits in one frame's step; speed 2 with a
        // 0.02 s frame gives 0.04 units. It then snaps to the point and picks a new one.
        if (way.magnitude <= step)
        {
            transform.position = destination;
            destination = RandomPoint();
        }
        else
        {
            way.Normalize();
            transform.position = position + way * step;
        }
        Locate();
    }

    // where the animal is from the pointer: left/right as pan, up/down as pitch
    private void Locate()
    {
        Vector2 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector2 offset = (Vector2)transform.position - pointer;
        // With orthographicSize 5 on a 1280x720 screen, the half width is about 8.89. A target
        // 4.44 units right of the pointer therefore pans 0.5.
        currPan = Mathf.Clamp(offset.x / HalfWidth(), -1f, 1f);
        // The y offset is divided by the full view height: 2.5 units above with size 5 gives 1.25,
        // and the clamp is reached at half the height. currPitch is not applied to the source
        // here.
        currPitch = Mathf.Clamp(1f + offset.y / (2f * Camera.main.orthographicSize), 0.5f, 1.5f);
        source.panStereo = currPan;

        bool hover = offset.magnitude <= radius;
        if (hover != mouseHover)
        {
            mouseHover = hover;
            // Sends 1 when the pointer comes within radius and 0 when it leaves, only when the
            // state changes.
            hunt.locationBeepChange(hover ? 1 : 0);
        }
    }

    private float HalfWidth()
    {
        return Camera.main.orthographicSize * Screen.width / Screen.height;
    }

    private Vector2 RandomPoint()
    {
        Vector2 centre = Camera.main.transform.position;
        // The 0.8 factor keeps targets within 80 percent of the view around the camera.
        float width = HalfWidth() * 0.8f;
        float height = Camera.main.orthographicSize * 0.8f;
        return new Vector2(centre.x + Random.Range(-width, width), centre.y + Random.Range(-height, height));
    }

    public void SetLevel(int newLevel)
    {
        level = newLevel;
    }

    public void Enable()
    {
        gameObject.SetActive(true);
        transform.position = RandomPoint();
        destination = RandomPoint();
        isHit = false;
        mouseHover = false;
        processing = true;
        // mouseHover was just cleared and 0 sent, so Locate sends 1 if the target starts under the
        // pointer. SetLevel must come before Enable to get that level's clip.
        hunt.locationBeepChange(0);
        Locate();
        source.clip = animalSounds[level];
        source.loop = true;
        source.Play();
    }

    public void Disable()
    {
        processing = false;
        mouseHover = false;
        source.Stop();
        gameObject.SetActive(false);
    }

    public bool isEnabled()
    {
        // Reports the object's active flag, not processing.
        return gameObject.activeSelf;
    }

    public AudioClip KillSound()
    {
        return killSounds[level];
    }

    public void UpdateSoundVolume(float volume)
    {
        source.volume = volume;
    }
}
