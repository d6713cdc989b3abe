/*
 * Keeps one persistent copy of per-game high scores, per-game flags and in-progress game state,
 * and mirrors it to an XML file in the app's persistent data folder. The first instance to wake
 * becomes the shared singleton, survives scene loads and reads the file, and later copies destroy
 * themselves. Callers use the static methods: SaveGame replaces one game's scores and rewrites the
 * whole file, LoadScore rereads the file before returning a slot, and PostHighScore packs every
 * slot into an encrypted query string for the browser. SaveXml and LoadXml must agree on element
 * names and order, because the reader only searches forward.
 */
using System.Xml;
using UnityEngine;

public class SaveLoadManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; every static method dereferences it, so none may be called before a
    /// SaveLoadManager has woken in some scene.
    /// </summary>
    public static SaveLoadManager _instance;
    public string saveFileName = "AudioHubScores.xml";
    /// <summary>
    /// These flag arrays, with visibleBonusFlag below, hold one entry per game indexed by
    /// (int)Games; they are written and read back by position, not by name.
    /// </summary>
    public bool[] hasContinue = new bool[(int)Games.MAX_COUNT];
    public bool[] skippable = new bool[(int)Games.MAX_COUNT];
    /// <summary>
    /// A null slot means nothing has been loaded or saved for that game yet; SaveXml and LoadScore
    /// fill it with a one-rank zero HighScore.
    /// </summary>
    HighScore[] scores = new HighScore[(int)Games.MAX_COUNT];
    public bool[] visibleBonusFlag = new bool[(int)Games.MAX_COUNT];
    static System.Collections.Generic.Dictionary<string, int> dd;

    //SLOT MACHINE VARIABLES
    public long slotMoney;

    //SAMURAI_TOURNAMENT VARIABLES
    public int ST_Level;
    public int SD_Level;
    public float ST_TotalTime;

    //SAMURAI_DOJO VARIABLES
    public int SD_TotalHits;

    //ARCHERY VARIABLES
    public int Archery_level;
    public int Archery_totalScore;

    //MEMORY VARIABLES
    public int Memory_level;
    public int Memory_numTries;
    public float Memory_totalTime;

    //LABYRINTH VARIABLES
    public float Labyrinth_totalTime;
    public int Labyrinth_level;
    //HUNT VARIABLES
    public int hunt_level;
    public float hunt_totalTime;


    //Bonus variables
    public int ST_CurrentScore;
    public int SD_CurrentScore ;
    public int Memory_totalScore;

    public int ST_MyScore;
    public int ST_OpponentScore;
    public int ST_Round;

    public int archery_ShotsLeft;
    public int archery_currentScore;

    public int hunt_ShotsLeft;
    public int hunt_currentScore;

    private System.Xml.XmlWriterSettings xmlWriterSettings = new System.Xml.XmlWriterSettings()
        {
            Indent = true,
            IndentChars = ("\t"),
            NewLineOnAttributes = false,
        };

    /// <summary>
    /// Each member's integer value is its slot in every per-game array, and MAX_COUNT is both the
    /// array length (8) and getGame's "unknown game" result. Scores are matched back by name, but
    /// flags are positional, so inserting a member shifts which stored flag belongs to which game.
    /// </summary>
    public enum Games : int
    {
        SLOT_MACHINE,
        ARCHERY,
        HUNT,
        SAMURAI_TOURNAMENT,
        SAMURAI_DOJO,
        LABYRINTH,
        MEMORY,
        BLOCKS,
        MAX_COUNT
    };

    /// <summary>
    /// The first instance loads saved data right away, so scores exist before any game asks for
    /// them; a copy arriving with a later scene destroys its own GameObject and leaves the loaded
    /// state untouched.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            //If I am the first instance, make me the Singleton
            DontDestroyOnLoad(gameObject);
            _instance = this;
            LoadXml();
        }
        else
        {
            //If a Singleton already exists and you find another
            //this one, destroy it, because it's not the right one.
            if (_instance != this)
                Destroy(gameObject);
        }
    }

    /// <summary>
    /// Builds "TITLE:score," for all eight games in enum order, e.g. "SLOT
    /// MACHINE:...,ARCHERY:0,...", then appends the current local time and, when positive, the
    /// donation amount from SettingsManager. The text is encrypted, URL-escaped and appended to the
    /// query, and Application.OpenURL hands the address to the system. Requires both singletons to
    /// exist.
    /// </summary>
    public static void PostHighScore()
    {
        string url = "http://www.highscores.example/highscores/savehighscore/?scores=";
        string text = string.Empty;
        string separator = ",";
        string fieldSeparator = ":";
        int counter = 0;
        for (counter = 0; counter < (int)Games.MAX_COUNT; ++counter)
        {
            // Concatenating with string.Empty uses the enum's ToString, giving the member name
            // such as "SAMURAI_DOJO", which is then made readable by replacing underscores.
            string gameTitle = string.Empty + (Games)counter;
            if (gameTitle.Contains("_"))
            {
                gameTitle = gameTitle.Replace("_", " ");
            }
            text += gameTitle;
            text += fieldSeparator;
            // A slot never loaded or saved is sent as "0"; otherwise whatever HighScore.ToString
            // returns.
            text += _instance.scores[counter] != null ? _instance.scores[counter].ToString() : "0";
            text += separator;
        }
        text += "Upload date: " + System.DateTime.Now;
        if (SettingsManager.settings.donateAmount > 0)
        {
            text += ",Donation: " + SettingsManager.settings.donateAmount;
        }
        text = Cryptography.AES.Encrypt(text, "ENCRYPTION_KEY_PLACEHOLDER", null, null);
        // Escaping after encryption keeps the ciphertext's characters from breaking the query
        // string.
        text = WWW.EscapeURL(text);

        url += text;
        Application.OpenURL(url);
    }

    /// <summary>
    /// Replaces the whole slot, not one rank, and rewrites the entire file, so flags and SaveInfo
    /// values in memory are persisted along with it.
    /// </summary>
    public static void SaveGame(Games game, HighScore newScore)
    {
        _instance.scores[(int)game] = newScore;
        _instance.SaveXml();
    }

    /// <summary>
    /// Rereads the file first, which also overwrites flags and SaveInfo fields with their stored
    /// values. If the slot is still null, e.g. LoadScore(Games.ARCHERY) with no save file, it
    /// becomes a HighScore with gameScores {0} and timers {0f}, so callers never get null.
    /// </summary>
    public static HighScore LoadScore(Games game)
    {
        _instance.LoadXml();
        if (_instance.scores[(int)game] == null)
        {
            long[] gameScores = new long[1];
            float[] timers = new float[1];
            _instance.scores[(int)game] = new HighScore(gameScores, timers);
        }
        return _instance.scores[(int)game];
    }

    /// <summary>
    /// Overwrites the file with SaveFile holding HighScore (one Score per game, named by a GameName
    /// attribute), then CheckFlag, ContinueFlag, SightedFlag and SaveInfo; disposing the writer
    /// flushes and closes the file.
    /// </summary>
    void SaveXml()
    {
        using (XmlWriter writer = XmlWriter.Create(Application.persistentDataPath + "/" + saveFileName, xmlWriterSettings))
        {
            writer.WriteStartDocument();
            writer.WriteStartElement("SaveFile");
            //HIGH SCORES BEGIN
            writer.WriteStartElement("HighScore");
            for (int i = 0; i < scores.Length; ++i)
            {
                writer.WriteStartElement("Score");
                writer.WriteAttributeString("GameName", string.Empty + (Games)i);
                // Filling null slots in place guarantees each game a Score element and leaves no
                // nulls in the array after a save.
                if (scores[i] == null)
                {
                    long[] gameScores = new long[1];
                    float[] timers = new float[1];
                    scores[i] = new HighScore(gameScores, timers);
                }
                // NumRanks precedes the pairs so LoadXml can size its arrays; timers must be at
                // least as long as gameScores, since both are indexed by j. Three ranks write
                // NumRanks 3 then three GameScore/Timer pairs.
                writer.WriteElementString("NumRanks", string.Empty + scores[i].gameScores.Length);
                for (int j = 0; j < scores[i].gameScores.Length; ++j)
                {
                    writer.WriteElementString("GameScore", scores[i].gameScores[j].ToString());
                    // XmlConvert writes floats and bools in the culture-independent form that the
                    // reader's typed ReadElementContentAs calls parse back.
                    writer.WriteElementString("Timer", XmlConvert.ToString(scores[i].timers[j]));
                }
                writer.WriteEndElement();
            }
            //HIGH SCORES END
            writer.WriteEndElement();
            writer.WriteStartElement("CheckFlag");
            for (int i = 0; i < skippable.Length; ++i)
            {
                writer.WriteElementString("Skippable", XmlConvert.ToString(skippable[i]));
            }
            writer.WriteEndElement();

            writer.WriteStartElement("ContinueFlag");
            for (int i = 0; i < hasContinue.Length; ++i)
            {
                writer.WriteElementString("HasContinue", XmlConvert.ToString(hasContinue[i]));
            }
            writer.WriteEndElement();

            writer.WriteStartElement("SightedFlag");
            for (int i = 0; i < visibleBonusFlag.Length; ++i)
            {
                writer.WriteElementString("playedOnSighted", XmlConvert.ToString(visibleBonusFlag[i]));
            }
            writer.WriteEndElement();

            // Every value here is read back strictly in this order; moving a line without moving
            // its reader counterpart makes LoadXml search past it.
            writer.WriteStartElement("SaveInfo");

            //SLOT MACHINE
            writer.WriteElementString("Money", string.Empty + slotMoney);

            //SAMURAI TOURNAMENT
            writer.WriteElementString("ST_Level", string.Empty + ST_Level);
            writer.WriteElementString("SD_Level", string.Empty + SD_Level);
            writer.WriteElementString("ST_TotalTime", XmlConvert.ToString(ST_TotalTime));

            //SAMURAI DOJO
            writer.WriteElementString("SD_TotalHits", string.Empty + SD_TotalHits);

            //ARCHERY
            writer.WriteElementString("Archery_level", string.Empty + Archery_level);
            writer.WriteElementString("Archery_totalScore", string.Empty + Archery_totalScore);

            //MEMORY
            writer.WriteElementString("Memory_level", string.Empty + Memory_level);
            writer.WriteElementString("Memory_numTries", string.Empty + Memory_numTries);
            writer.WriteElementString("Memory_totalTime", XmlConvert.ToString(Memory_totalTime));

            //LABYRINTH
            writer.WriteElementString("Labyrinth_totalTime", XmlConvert.ToString(Labyrinth_totalTime));
            writer.WriteElementString("Labyrinth_level", string.Empty + Labyrinth_level);

            //HUNT
            writer.WriteElementString("Hunt_totalTime", XmlConvert.ToString(hunt_totalTime));
            writer.WriteElementString("Hunt_level", string.Empty + hunt_level);

            writer.WriteElementString("SD_CurrentScore", string.Empty + SD_CurrentScore);
            writer.WriteElementString("ST_CurrentScore", string.Empty + ST_CurrentScore);
            writer.WriteElementString("Memory_TotalScore", string.Empty + Memory_totalScore);
            writer.WriteElementString("ST_MyScore", string.Empty + ST_MyScore);
            writer.WriteElementString("ST_OpponentScore", string.Empty + ST_OpponentScore);
            writer.WriteElementString("ST_Round", string.Empty + ST_Round);

            writer.WriteElementString("archery_ShotsLeft", string.Empty + archery_ShotsLeft);
            writer.WriteElementString("archery_currentScore", string.Empty + archery_currentScore);

            writer.WriteElementString("hunt_ShotsLeft", string.Empty + hunt_ShotsLeft);
            writer.WriteElementString("hunt_currentScore", string.Empty + hunt_currentScore);

            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndDocument();
        }
    }
    /// <summary>
    /// Streams the file forward once if it exists; a missing file leaves every field as it is. Each
    /// block is found by element name and filled with ReadToFollowing calls, which search forward
    /// through the rest of the document.
    /// </summary>
    public void LoadXml()
    {
        if (System.IO.File.Exists(Application.persistentDataPath + "/" + saveFileName))
        {
            using XmlReader reader = XmlReader.Create(Application.persistentDataPath + "/" + saveFileName);
            while (reader.Read())
            {
                // Only Score elements carry attributes in this format, so this test picks out each
                // per-game entry.
                if (reader.HasAttributes && reader.Name == "Score")
                {
                    Games game = getGame(reader.GetAttribute("GameName"));
                    // An unrecognized GameName is skipped; its child elements are then passed over
                    // by the outer loop, because none of the later name checks match them.
                    if (game == Games.MAX_COUNT)
                    {
                        continue;
                    }
                    if (reader.ReadToFollowing("NumRanks"))
                    {
                        // The stored count sizes both arrays; a count of 0 yields empty arrays,
                        // and the loop reads that many GameScore/Timer pairs, leaving 0 where an
                        // element is not found.
                        int numTimeRanking = reader.ReadElementContentAsInt();
                        float[] timers = new float[numTimeRanking];
                        long[] gameScores = new long[numTimeRanking];
                        for (int j = 0; j < numTimeRanking; ++j)
                        {
                            if (reader.ReadToFollowing("GameScore"))
                            {
                                gameScores[j] = reader.ReadElementContentAsLong();
                            }
                            if (reader.ReadToFollowing("Timer"))
                            {
                                timers[j] = reader.ReadElementContentAsFloat();
                            }
                        }
                        scores[(int)game] = new HighScore(gameScores, timers);
                    }
                }

                // The IsStartElement test keeps the closing tag, which has the same Name, from
                // starting another pass.
                if (reader.Name == "CheckFlag" && reader.IsStartElement())
                {
                    // One Skippable value per slot in index order; slots without a value keep
                    // their current one.
                    for (int i = 0; i < skippable.Length; ++i)
                    {
                        if (reader.ReadToFollowing("Skippable"))
                        {
                            skippable[i] = reader.ReadElementContentAsBoolean();
                        }
                    }
                }
                if (reader.Name == "ContinueFlag" && reader.IsStartElement())
                {
                    for (int i = 0; i < hasContinue.Length; ++i)
                    {
                        if (reader.ReadToFollowing("HasContinue"))
                        {
                            hasContinue[i] = reader.ReadElementContentAsBoolean();
                        }
                    }
                }
                if (reader.Name == "SightedFlag" && reader.IsStartElement())
                {
                    for (int i = 0; i < visibleBonusFlag.Length; ++i)
                    {
                        if (reader.ReadToFollowing("playedOnSighted"))
                        {
                            visibleBonusFlag[i] = reader.ReadElementContentAsBoolean();
                        }
                    }
                }

                // When an element is not found, ReadToFollowing leaves the reader at end of file,
                // so that field and every one after it keep their current values.
                if (reader.Name == "SaveInfo" && reader.IsStartElement())
                {
                    if (reader.ReadToFollowing("Money"))
                    {
                        slotMoney = reader.ReadElementContentAsLong();
                    }
                    if (reader.ReadToFollowing("ST_Level"))
                    {
                        ST_Level = reader.ReadElementContentAsInt();
                    }
                    if (reader.ReadToFollowing("SD_Level"))
                    {
                        SD_Level = reader.ReadElementContentAsInt();
                    }
                    if (reader.ReadToFollowing("ST_TotalTime"))
                    {
                        ST_TotalTime = reader.ReadElementContentAsFloat();
                    }
                    if (reader.ReadToFollowing("SD_TotalHits"))
                    {
                        SD_TotalHits = reader.ReadElementContentAsInt();
                    }
                    if (reader.ReadToFollowing("Archery_level"))
                    {
                        Archery_level = reader.ReadElementContentAsInt();
                    }
                    if (reader.ReadToFollowing("Archery_totalScore"))
                    {
                        Archery_totalScore = reader.ReadElementContentAsInt();
                    }
                    if (reader.ReadToFollowing("Memory_level"))
                    {
                        Memory_level = reader.ReadElementContentAsInt();
                    }
                    
                    if (reader.ReadToFollowing("Memory_numTries"))
                    {
                        Memory_numTries = reader.ReadElementContentAsInt();
                    }
                    if (reader.ReadToFollowing("Memory_totalTime"))
                    {
                        Memory_totalTime = reader.ReadElementContentAsFloat();
                    }
                    if (reader.ReadToFollowing("Labyrinth_totalTime"))
                    {
                        Labyrinth_totalTime = reader.ReadElementContentAsFloat();
                    }
                    if (reader.ReadToFollowing("Labyrinth_level"))
                    {
                        Labyrinth_level = reader.ReadElementContentAsInt();
                    }
                    if (reader.ReadToFollowing("Hunt_totalTime"))
                    {
                        hunt_totalTime = reader.ReadElementContentAsFloat();
                    }
                    if (reader.ReadToFollowing("Hunt_level"))
                    {
                        hunt_level = reader.ReadElementContentAsInt();
                    }
                    if (reader.ReadToFollowing("SD_CurrentScore"))
                    {
                        SD_CurrentScore = reader.ReadElementContentAsInt();
                    }
                    if (reader.ReadToFollowing("ST_CurrentScore"))
                    {
                        ST_CurrentScore = reader.ReadElementContentAsInt();
                    }
                    if (reader.ReadToFollowing("Memory_TotalScore"))
                    {
                        Memory_totalScore = reader.ReadElementContentAsInt();
                    }
                    if (reader.ReadToFollowing("ST_MyScore"))
                    {
                        ST_MyScore = reader.ReadElementContentAsInt();
                    }
                    if (reader.ReadToFollowing("ST_OpponentScore"))
                    {
                        ST_OpponentScore = reader.ReadElementContentAsInt();
                    }
                    if (reader.ReadToFollowing("ST_Round"))
                    {
                        ST_Round = reader.ReadElementContentAsInt();
                    }
                    if (reader.ReadToFollowing("archery_ShotsLeft"))
                    {
                        archery_ShotsLeft = reader.ReadElementContentAsInt();
                    }
                    if (reader.ReadToFollowing("archery_currentScore"))
                    {
                        archery_currentScore = reader.ReadElementContentAsInt();
                    }
                    if (reader.ReadToFollowing("hunt_ShotsLeft"))
                    {
                        hunt_ShotsLeft = reader.ReadElementContentAsInt();
                    }
                    if (reader.ReadToFollowing("hunt_currentScore"))
                    {
                        hunt_currentScore = reader.ReadElementContentAsInt();
                    }
                }

            }
            reader.Close();
        }

    }
	/// <summary>
	/// Reverses the enum ToString used when writing; any other string, including null from a
	/// missing attribute, returns MAX_COUNT, which LoadXml treats as "skip this entry".
	/// </summary>
	Games getGame (string gameName)
	{
		switch (gameName)
		{
			case "BLOCKS":
				return Games.BLOCKS;
			case "SLOT_MACHINE":
				return Games.SLOT_MACHINE;
			case "SAMURAI_TOURNAMENT":
				return Games.SAMURAI_TOURNAMENT;
			case "SAMURAI_DOJO":
				return Games.SAMURAI_DOJO;
			case "ARCHERY":
				return Games.ARCHERY;
			case "HUNT":
				return Games.HUNT;
			case "LABYRINTH":
				return Games.LABYRINTH;
			case "MEMORY":
				return Games.MEMORY;
			default:
				return Games.MAX_COUNT;
		}
	}
}
