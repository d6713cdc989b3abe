/*
 * Holds the player's audio levels and game options as a scene-surviving singleton and persists
 * part of them to an XML file in the app's persistent data folder. The first instance sets
 * platform flags and the minimum tap radius, then loads saved values, and later copies destroy
 * themselves. SetVolume is the path for volume changes: it stores the level, pushes it to the
 * audio managers and saves at once. Both static file methods build their path from savePath, so it
 * must be set before either runs.
 */
using System.Xml;
using UnityEngine;
public class SettingsManager : MonoBehaviour
{
    public enum GameState
    {
            CONTINUE
            , NEW_GAME
            , TUTORIAL
            , WINNINGS_TABLE
            , HIGH_SCORE
            , NEW_GAME_FROM_TUTORIAL
    }

    private string savePath;

    public bool firstTimePlaying;

    public bool isSighted ;

    public bool isDevelopmentMode ;

    public bool isVibrationOff ;

    public bool visibleBonusFlag ;

    public float sfx = 0.9f;
    public float voice = 0.9f;
    public float ambient = 0.7f;
    public float border = 1.0f;

    public float music = 0.7f;

    public float location = 0.9f;

    public bool visible = true;

    public int numPlayer = 1;

    public GameState state;

    public bool isSettingsScreen;

    public bool borderSoundOn = false;

    public bool isPC = false;

    //If true, simulate mobile with the following width and height
    public bool simulateMobile = false;

    int screenShotIndex = 0;

    public int mobileHeight;
    public int mobileWidth;

    string saveFileName = "AudioHubSettings.xml";

    /// <summary>
    /// Static so it can be read without the instance; set once by the first Awake.
    /// </summary>
    public static float minTapRadius;

    public enum VolumeType
    {
        VOICE
        , SFX
        , AMBIENT
        , MUSIC
        , LOCATION
        , BORDER
    }

    public Vector2 firstTapPosition;
    public int donateAmount;
    public int tempDonateAmount;
    public static SettingsManager settings;
    // Use this for initialization
    void Awake()
    {
        if (settings == null)
        {
            //If I am the first instance, make me the Singleton
            DontDestroyOnLoad(gameObject);
            settings = this;
            // Simulating mobile resizes the window to the inspector's mobileWidth by mobileHeight,
            // windowed, at 60 Hz.
            if (simulateMobile)
            {
                isPC = false;
                Screen.SetResolution(mobileWidth, mobileHeight, false, 60);
            }
            else
            {
                isPC = true;
            }
            // The radius is 17.5% of the shorter screen side: for 1920 by 1080 that is 1080 ×
            // 0.175 = 189 pixels.
            if (Screen.width > Screen.height)
            {
                minTapRadius = Screen.height * .175f;
            }
            else
            {
                minTapRadius = Screen.width * .175f;
            }
        }
        else if (settings != this)
        {
            Destroy(gameObject);
        }
        // Assigned before LoadSettings, which reads it through the static reference; duplicates
        // set it too but never load.
        savePath = Application.persistentDataPath + "/";
        if (settings == this) LoadSettings();
    }

    void Update()
    {
        // Each press saves ScreenShot<n>.png and increments n; the counter resets each run, so
        // names restart at ScreenShot0.png.
        if (Input.GetKeyDown(KeyCode.L))
        {
            Application.CaptureScreenshot("ScreenShot" + screenShotIndex + ".png");
            ++screenShotIndex;
        }
    }

    /// <summary>
    /// BORDER acts as an on/off switch: any value above 0, e.g. 0.3, stores 1 and sets
    /// borderSoundOn, while 0 or below stores 0. Only SFX and VOICE also refresh GlobalOverlay.
    /// </summary>
    public void SetVolume(float newVolume, VolumeType type)
    {
        switch (type)
        {
            case VolumeType.AMBIENT:
                ambient = newVolume;
                break;
            case VolumeType.SFX:
                sfx = newVolume;
                GlobalOverlay.SetVolume();
                break;
            case VolumeType.VOICE:
                voice = newVolume;
                GlobalOverlay.SetVolume();
                break;
            case VolumeType.BORDER:
                borderSoundOn = newVolume > 0.0f;
                if (newVolume > 0.0f)
                    border = 1;
                else
                    border = 0;
                break;
            case VolumeType.MUSIC:
                music = newVolume;
                break;
            case VolumeType.LOCATION:
                location = newVolume;
            break;
        }

        // The new level then reaches the running game's VolumeManager, the ambience when its
        // object is active, and AudioManager, and every call rewrites the settings file.
        if (ScreenManager.Instance().inGame)
            GameObject.FindWithTag("GameManager").GetComponent<VolumeManager>().ApplySettings();
        if (AmbienceManager._instance.gameObject.activeSelf)
            AmbienceManager.ApplyVolume();

        AudioManager.UpdateVolume();

        SaveSettings();
    }

    public float getVolume(VolumeType type)
    {
        switch (type)
        {
            case VolumeType.AMBIENT:
                return ambient;
            case VolumeType.SFX:
                return sfx;
            case VolumeType.BORDER:
                return border;
            case VolumeType.VOICE:
                return voice;
            case VolumeType.MUSIC:
                return music;
            case VolumeType.LOCATION:
                return location;
        }
        // Reached only for a value outside the six named members.
        return -1.0f;
    }

    /// <summary>
    /// Stores only the audio levels, three game flags and the donation amount; fields such as state
    /// or numPlayer start from their initial values each launch. Border is saved as the
    /// borderSoundOn boolean, not the float.
    /// </summary>
    public static void SaveSettings()
    {
        using (XmlWriter writer = XmlWriter.Create(settings.savePath + settings.saveFileName, settings.xmlWriterSettings))
        {
            writer.WriteStartDocument();
            writer.WriteStartElement("SaveFile");
            writer.WriteStartElement("AudioSettings");
            writer.WriteElementString("SFX", XmlConvert.ToString(settings.sfx));
            writer.WriteElementString("Voice", XmlConvert.ToString(settings.voice));
            writer.WriteElementString("Ambient", XmlConvert.ToString(settings.ambient));
            writer.WriteElementString("Border", XmlConvert.ToString(settings.borderSoundOn));
            writer.WriteElementString("Music", XmlConvert.ToString(settings.music));
            writer.WriteElementString("Location", XmlConvert.ToString(settings.location));
            writer.WriteEndElement();
            writer.WriteStartElement("GameSettings");
            writer.WriteElementString("FirstTimePlaying", XmlConvert.ToString(settings.firstTimePlaying));
            writer.WriteElementString("isSighted", XmlConvert.ToString(settings.isSighted));
            writer.WriteElementString("isVibrationOff", XmlConvert.ToString(settings.isVibrationOff));
            writer.WriteEndElement();
            writer.WriteStartElement("Donation");
            writer.WriteElementString("donateAmount", string.Empty + settings.donateAmount);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }
    }

    /// <summary>
    /// With no file the initializer defaults stay. Values are read with ReadToFollowing in the
    /// order SaveSettings writes them; one not found puts the reader at end of file, so it and
    /// every later value keep their current values.
    /// </summary>
    public static void LoadSettings()
    {
        if (System.IO.File.Exists(settings.savePath + settings.saveFileName))
        {
            using XmlReader reader = XmlReader.Create(settings.savePath + settings.saveFileName);

            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    if (reader.ReadToFollowing("SFX"))
                    {
                        settings.sfx = reader.ReadElementContentAsFloat();
                    }
                    if (reader.ReadToFollowing("Voice"))
                    {
                        settings.voice = reader.ReadElementContentAsFloat();
                    }
                    if (reader.ReadToFollowing("Ambient"))
                    {
                        settings.ambient = reader.ReadElementContentAsFloat();
                    }
                    if (reader.ReadToFollowing("Border"))
                    {
                        settings.borderSoundOn = reader.ReadElementContentAsBoolean();
                        // The float is rebuilt from the saved boolean, matching what SetVolume
                        // stores.
                        settings.border = settings.borderSoundOn ? 1 : 0;
                    }
                    if (reader.ReadToFollowing("Music"))
                    {
                        settings.music = reader.ReadElementContentAsFloat();
                    }
                    if (reader.ReadToFollowing("Location"))
                    {
                        settings.location = reader.ReadElementContentAsFloat();
                    }
                    if (reader.ReadToFollowing("FirstTimePlaying"))
                    {
                        settings.firstTimePlaying = reader.ReadElementContentAsBoolean();
                    }
                    if (reader.ReadToFollowing("isSighted"))
                    {
                        settings.isSighted = reader.ReadElementContentAsBoolean();
                    }
                    if (reader.ReadToFollowing("isVibrationOff"))
                    {
                        settings.isVibrationOff = reader.ReadElementContentAsBoolean();
                    }
                    if (reader.ReadToFollowing("donateAmount"))
                    {
                        settings.donateAmount = reader.ReadElementContentAsInt();
                    }
                }
                reader.Close();
            }
        }
    }
    private System.Xml.XmlWriterSettings xmlWriterSettings = new System.Xml.XmlWriterSettings()
        {
            Indent = true,
            IndentChars = ("\t"),
            NewLineOnAttributes = false,
        };
}
