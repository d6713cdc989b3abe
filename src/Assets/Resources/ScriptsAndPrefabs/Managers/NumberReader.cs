/*
 * Speaks numbers by queuing clips. readNumber and readFloat break a value into word clips,
 * addPause queues a silent gap, and startReading starts playback. Update moves on to the next
 * entry once the current one's scheduled end is reached, so clips and lengths are parallel queues
 * that must stay in step. stopReading empties both queues and stops the source, and getTime
 * reports how much queued time is left.
 */
using System.Collections.Generic;
using UnityEngine;

public class NumberReader : MonoBehaviour
{
    //zero to nineteen, and tens[2] (twenty) to tens[9] (ninety)
    public AudioClip[] numbers = new AudioClip[20];
    public AudioClip[] tens = new AudioClip[10];
    public AudioClip hundred;
    public AudioClip thousand;
    public AudioClip million;
    public AudioClip billion;
    public AudioClip point;

    public bool isPlaying;

    private AudioSource source;
    //a null clip is a pause as long as its length
    private Queue<AudioClip> clips = new Queue<AudioClip>();
    private Queue<float> lengths = new Queue<float>();
    private float currentEnd;

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    void Update()
    {
        // The 1 ms tolerance lets an entry end on a frame where Time.time is just short of
        // currentEnd.
        if (isPlaying && Time.time >= currentEnd - 0.001f)
        {
            // Scheduling from currentEnd rather than Time.time keeps frame lag from adding up
            // between clips.
            playNext(currentEnd);
        }
    }

    public void addToQueue(AudioClip clip)
    {
        clips.Enqueue(clip);
        lengths.Enqueue(clip.length);
    }

    public void addPause(float seconds)
    {
        clips.Enqueue(null);
        lengths.Enqueue(seconds);
    }

    public void readNumber(long number)
    {
        // Numbers 0 to 19 each have their own clip.
        if (number < 20)
        {
            addToQueue(numbers[number]);
            return;
        }
        if (number < 100)
        {
            // 45 queues tens[4] then numbers[5]; 40 queues only tens[4].
            addToQueue(tens[number / 10]);
            if (number % 10 > 0)
            {
                addToQueue(numbers[number % 10]);
            }
            return;
        }
        // Uses the largest scale not above the number and recurses on each part. For example,
        // 1234567 reads 1, million, then 234567 as 234 (two hundred thirty four), thousand, 567
        // (five hundred sixty seven).
        long scale = number < 1000 ? 100 : number < 1000000 ? 1000 : number < 1000000000 ? 1000000 : 1000000000;
        readNumber(number / scale);
        addToQueue(scale == 100 ? hundred : scale == 1000 ? thousand : scale == 1000000 ? million : billion);
        if (number % scale > 0)
        {
            readNumber(number % scale);
        }
    }

    //reads up to two decimals
    public void readFloat(float number)
    {
        long whole = (long)number;
        // 3.456 gives whole 3 and decimals 46; 2.999 rounds to 100, which is carried into whole as
        // 3 with no decimals.
        int decimals = Mathf.RoundToInt((number - whole) * 100);
        if (decimals == 100)
        {
            whole++;
            decimals = 0;
        }
        readNumber(whole);
        if (decimals > 0)
        {
            addToQueue(point);
            // Decimals are read digit by digit: 46 reads four six, 5 (from .05) reads zero five,
            // and 50 reads just five.
            addToQueue(numbers[decimals / 10]);
            if (decimals % 10 > 0)
            {
                addToQueue(numbers[decimals % 10]);
            }
        }
    }

    public void startReading()
    {
        // Calling again while playing does nothing, and Update picks up clips queued in the
        // meantime.
        if (!isPlaying)
        {
            isPlaying = true;
            playNext(Time.time);
        }
    }

    public void stopReading()
    {
        clips.Clear();
        lengths.Clear();
        source.Stop();
        isPlaying = false;
        currentEnd = Time.time;
    }

    //seconds of speech and pauses still to come in the reading under way
    public float getTime()
    {
        if (!isPlaying)
        {
            return 0f;
        }
        // For example, 0.4 s left of the current entry plus queued lengths of 1.0 and 0.5 gives
        // 1.9.
        float time = Mathf.Max(currentEnd - Time.time, 0f);
        foreach (float length in lengths)
        {
            time += length;
        }
        return time;
    }

    //each clip is timed from the end of the one before it
    void playNext(float start)
    {
        if (clips.Count == 0)
        {
            // Reached when the last entry's end time has passed.
            isPlaying = false;
            return;
        }
        AudioClip clip = clips.Dequeue();
        currentEnd = start + lengths.Dequeue();
        // For a pause nothing plays and only the end time moves on.
        if (clip != null)
        {
            source.clip = clip;
            source.Play();
        }
    }
}
