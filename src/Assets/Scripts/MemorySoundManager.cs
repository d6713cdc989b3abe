/*
 * Loads the Memory game's voice and sound-effect clips at runtime from an XML index file under
 * Resources. ImportAudioFile loads the text asset named by XML from the Data folder and walks it
 * with an XmlReader. Each element whose name matches a case gives its inner text as a Resources
 * path. The clip loaded from that path replaces the matching public AudioClip field. Fields that
 * no element names keep whatever was assigned in the Inspector, so other scripts reading these
 * fields see the XML value only after ImportAudioFile has run.
 */
using UnityEngine;

using System.IO;
using System.Xml;

public class MemorySoundManager : MonoBehaviour {

	/// <summary>
	/// These clips can be assigned in the Inspector; ImportAudioFile overwrites only those named by
	/// a switch case. Memory_Welcome, points, point, household_door_open_1, skipSound,
	/// repeatDoubleTap and repeatDoubleTap_PC have no case and always keep their Inspector value.
	/// </summary>
	public AudioClip Memory_Welcome;
	public AudioClip Memory_Instruction;
	public AudioClip Memory_Instruction_pc;
	public AudioClip Memory_Introduction_1_alternative;
	public AudioClip Memory_Introduction_1_alternative_pc;
	public AudioClip Memory_Introduction_1;
	public AudioClip Memory_Introduction_1_pc;
	public AudioClip Memory_Introduction_2;
	public AudioClip Memory_Introduction_2_pc;
	public AudioClip Memory_Introduction_3;
	public AudioClip Memory_Start_New_level;
	public AudioClip Memory_Box_Ammount_6;
	public AudioClip Memory_Box_Ammount_8;
	public AudioClip Memory_Box_Ammount_12;
	public AudioClip Memory_Box_Ammount_16;
	public AudioClip Memory_Box_Ammount_20;
	public AudioClip Memory_Box_Ammount_24;
	public AudioClip Memory_Finish_Game_1;
	public AudioClip Memory_Finish_Game_2;
	public AudioClip Memory_Finish_Game_3;
	public AudioClip Memory_Finish_Game_4;
	public AudioClip Memory_Tries;
	public AudioClip Memory_Finish_Level;
	public AudioClip Memory_Finish_all;
	public AudioClip Memory_and;
	public AudioClip Memory_Boxes;
	public AudioClip Memory_New_Highscore;
	public AudioClip Memory_Easter_Egg_1;
	public AudioClip Memory_Easter_Egg_2;
	public AudioClip Memory_Easter_Egg_3;
	public AudioClip Highscores_Double_Tap_Repeat;
	public AudioClip Highscores_Double_Tap_Repeat_PC;
	public AudioClip Highscores_The_highiest;
	public AudioClip NoHighscoreSavedForThisGame;
	public AudioClip General_Games_Minutes;
	public AudioClip General_Games_Minute;
	public AudioClip General_Games_Second;
	public AudioClip General_Games_Seconds;
	public AudioClip points;
	public AudioClip point;
	public AudioClip cat_meow_09;
	public AudioClip chicken_cackle_03;
	public AudioClip cow_moo_01;
	public AudioClip frog_ribbit_01;
	public AudioClip geese_02;
	public AudioClip goat_bleat_15;
	public AudioClip horse_whinny_01;
	public AudioClip neighbor_dog03;
	public AudioClip PigSqueal;
	public AudioClip rooster_crow01;
	public AudioClip SheepBaa;
	public AudioClip turkey_01;
	/// <summary>
	/// This field is filled from an element named household_door_open_04, not from one named
	/// household_door_open.
	/// </summary>
	public AudioClip household_door_open;
	public AudioClip household_door_open_1;
	public AudioClip household_door_slam_01;
	public AudioClip household_door_slam_02;
	public AudioClip household_door_slam_03;
	public AudioClip wood_door_knock_01_one_Knock;
	public AudioClip sweep_magical_03;
	public AudioClip skipSound;
	
	public AudioClip repeatDoubleTap;
	public AudioClip repeatDoubleTap_PC;
	



	/// <summary>
	/// Name of the index file, without extension, inside Resources/Data; the value X loads Data/X.
	/// When it equals string.Empty, ImportAudioFile returns without touching any clip.
	/// </summary>
	public string XML;
	
	/// <summary>
	/// Scans the whole index document once and reassigns clip fields in document order. If the same
	/// element name appears twice, the later path wins.
	/// </summary>
	public void ImportAudioFile(){
		if (XML != string.Empty)
		{
			// Resources.Load takes a path relative to a Resources folder with no file extension,
			// and returns the asset as a plain Object that must be cast.
			TextAsset text = (TextAsset)Resources.Load("Data/"+XML);
			// The reader works over the asset's text held in memory, so no file is opened on disk.
			XmlReader xmlReader = XmlReader.Create(new StringReader(text.text));
			
			
			// Each pass through the loop moves the reader forward, so the loop reaches EOF.
			// Matched cases move it with ReadInnerXml, and every other node moves it with Read.
			while (!xmlReader.EOF)
			{
				// Nodes that are not elements are stepped over one at a time. These include the
				// XML declaration, whitespace, text and end tags.
				if (xmlReader.NodeType == XmlNodeType.Element) // The node is an element.
				{
					// Element names are compared exactly and with case, so a name that differs
					// only in capitals falls to the default branch.
					switch(xmlReader.Name){
					case "cat_meow_09":
						// ReadInnerXml returns the element's content and leaves the reader after
						// its end tag. For <cat_meow_09>Sounds/cat</cat_meow_09>, the path
						// "Sounds/cat" is loaded. If no asset exists there, Resources.Load gives
						// null and the field becomes null. An asset of another type makes the cast
						// throw.
						cat_meow_09 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "chicken_cackle_03":
						chicken_cackle_03 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "cow_moo_01":
						cow_moo_01 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "frog_ribbit_01":
						frog_ribbit_01 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "geese_02":
						geese_02 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "goat_bleat_15":
						goat_bleat_15 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "horse_whinny_01":
						horse_whinny_01 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "neighbor_dog03":
						neighbor_dog03 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "PigSqueal":
						PigSqueal = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "rooster_crow01":
						rooster_crow01 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "SheepBaa":
						SheepBaa = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "turkey_01":
						turkey_01 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					// This element name carries a _04 suffix and assigns the household_door_open
					// field.
					case "household_door_open_04":
						household_door_open = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "household_door_slam_01":
						household_door_slam_01 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "household_door_slam_02":
						household_door_slam_02 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "household_door_slam_03":
						household_door_slam_03 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "wood_door_knock_01_one_Knock":
						wood_door_knock_01_one_Knock = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "sweep_magical_03":
						sweep_magical_03 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Instruction":
						Memory_Instruction = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Instruction_pc":
						Memory_Instruction_pc = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Introduction_1_alternative":
						Memory_Introduction_1_alternative = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Introduction_1_alternative_pc":
						Memory_Introduction_1_alternative_pc = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					
					case "Memory_Introduction_1":
						Memory_Introduction_1 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
						
					case "Memory_Introduction_1_pc":
						Memory_Introduction_1_pc = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Introduction_2":
						Memory_Introduction_2 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Introduction_2_pc":
						Memory_Introduction_2_pc = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Introduction_3":
						Memory_Introduction_3 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Start_New_level":
						Memory_Start_New_level = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Box_Ammount_6":
						Memory_Box_Ammount_6 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Box_Ammount_8":
						Memory_Box_Ammount_8 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Box_Ammount_12":
						Memory_Box_Ammount_12 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Box_Ammount_16":
						Memory_Box_Ammount_16 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Box_Ammount_20":
						Memory_Box_Ammount_20 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Box_Ammount_24":
						Memory_Box_Ammount_24 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Finish_Game_1":
						Memory_Finish_Game_1 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Finish_Game_2":
						Memory_Finish_Game_2 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Finish_Game_3":
						Memory_Finish_Game_3 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Finish_Game_4":
						Memory_Finish_Game_4 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Tries":
						Memory_Tries = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Finish_Level":
						Memory_Finish_Level = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Finish_all":
						Memory_Finish_all = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_and":
						Memory_and = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Boxes":
						Memory_Boxes = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_New_Highscore":
						Memory_New_Highscore = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Easter_Egg_1":
						Memory_Easter_Egg_1 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Easter_Egg_2":
						Memory_Easter_Egg_2 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Memory_Easter_Egg_3":
						Memory_Easter_Egg_3 = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Highscores_Double_Tap_Repeat":
						Highscores_Double_Tap_Repeat = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Highscores_Double_Tap_Repeat_PC":
						Highscores_Double_Tap_Repeat_PC = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "Highscores_The_highiest":
						Highscores_The_highiest = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "NoHighscoreSavedForThisGame":
						NoHighscoreSavedForThisGame = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "General_Games_Minutes":
						General_Games_Minutes = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "General_Games_Minute":
						General_Games_Minute = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "General_Games_Second":
						General_Games_Second = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					case "General_Games_Seconds":
						General_Games_Seconds = (AudioClip)Resources.Load(xmlReader.ReadInnerXml());
						break;
					// Read steps into an unmatched element instead of skipping its subtree. A root
					// or grouping element is therefore entered, and its children are still matched
					// at any depth. Unknown leaf names are simply passed over.
					default:
						xmlReader.Read();
						break;
					}
				}
				else
				{
					xmlReader.Read();
				}
			}
		}
	}
}
