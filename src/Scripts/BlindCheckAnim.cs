/*
 * Makes a RectTransform pulse by growing its square size toward maxSize and shrinking it toward
 * minSize at changeSpeed units per second, reversing in Update once a bound is passed.
 */
using UnityEngine;

public class BlindCheckAnim : MonoBehaviour
{
    RectTransform rect;

    public float changeSpeed = 50f;
    public float maxSize = 200f;
    public float minSize = 150f;

    float currentSize = 0f;

    /// <summary>
    /// Starts false with the size at minSize, so the first frame shrinks just below minSize before
    /// turning; e.g. speed 50 at 60 fps gives about 149.17.
    /// </summary>
    bool isIncreasing = false;

    Vector2 size = new Vector2();

    // Use this for initialization
    void Start()
    {
        rect = GetComponent<RectTransform>();
        currentSize = minSize;
    }

    // Update is called once per frame
    void Update()
    {
        if (isIncreasing == true)
        {
            increaseSize();
            if (currentSize >= maxSize)
            {
                isIncreasing = false;
            }
        }
        else
        {
            decreaseSize();
            if (currentSize <= minSize)
            {
                isIncreasing = true;
            }
        }

        changeSize();
    }
    void increaseSize()
    {
        currentSize += Time.deltaTime * changeSpeed;
    }

    void decreaseSize()
    {
        currentSize -= Time.deltaTime * changeSpeed;
    }

    void changeSize()
    {
        size.x = currentSize;
        size.y = currentSize;
        rect.sizeDelta = size;
    }

}
