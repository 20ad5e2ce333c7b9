/*
 * Loads sprite animation data, textures and audio clips from Unity Resources folders and hands
 * them out by name or enum key. Initialize creates every cache, then parses the shared text assets
 * into PersistentSequences, loads the shared textures and loads all clips; every getter depends on
 * it having run. LoadCharacter replaces the per-character textures and parses that character's
 * text assets into sequences keyed by animation state, caching those sequences per character. Both
 * parsers turn one header line followed by nine value lines into a Frame whose texture name is the
 * name of the text asset it came from.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using ALRITRA.Engine.Animation;
using ALRITRA.Engine.Player;

namespace ALRITRA.Engine.Assets
{
	/// <summary>
	/// Reached only through Instance; the private constructor leaves every dictionary null until
	/// Initialize runs.
	/// </summary>
	public class AssetManager
	{
		/// <summary>
		/// Shared textures keyed by asset name; GetTexture looks here before characterTextures, so
		/// a shared name hides a character texture with the same name.
		/// </summary>
		private Dictionary<string, Texture2D> persistentTextures = null;
		/// <summary>
		/// Filled only from the text under Text_Assets/Persistent during Initialize; a key exists
		/// only if some file held its header line.
		/// </summary>
		private Dictionary<PersistentSequences, Sequence> persistentSequences = null;
		
        /// <summary>
        /// Holds only the current character's textures: LoadCharacter clears it before loading
        /// another character.
        /// </summary>
        private Dictionary<string, Texture2D> characterTextures = null;
		private Dictionary<string, AudioClip> sounds = null;
		/// <summary>
		/// Kept across character switches, so each character's sequences are stored once and
		/// returned again on later loads.
		/// </summary>
		private Dictionary<CharacterStats.CharacterIDs, Dictionary<PlayerCharacter.AnimationStates, Sequence>> characterSequences =
			null;

        /// <summary>
        /// Character whose textures are in characterTextures; it starts at the enum's zero value,
        /// which is why LoadCharacter also checks the cache before returning early.
        /// </summary>
        private CharacterStats.CharacterIDs characterID;

		// This class is now a singleton.
		private static AssetManager instance = null;

		private AssetManager()
		{
		}
		
		/// <summary>
		/// The caches are created before loading because loadPersistentTextures and AddSounds write
		/// into them; calling this again drops everything loaded so far, cached character sequences
		/// included, and reloads the shared assets.
		/// </summary>
		public void Initialize()
		{
			persistentTextures = new Dictionary<string, Texture2D>();
			characterTextures = new Dictionary<string, Texture2D>();
			sounds = new Dictionary<string, AudioClip>();
			persistentSequences = new Dictionary<PersistentSequences, Sequence>();
            characterSequences = new Dictionary<CharacterStats.CharacterIDs, Dictionary<PlayerCharacter.AnimationStates, Sequence>>();
			loadPersistentTextures();
			AddSounds ("Audio");
		}

		/// <summary>
		/// Creates the instance on first access without loading anything; callers still need to
		/// call Initialize once.
		/// </summary>
		public static AssetManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new AssetManager();
				}
				return instance;
			}
		}
		
		private void loadPersistentTextures()
		{
			// Every object in this folder is cast to TextAsset, so any other asset type there
			// throws InvalidCastException.
			UnityEngine.Object[] persistentText = Resources.LoadAll("Text_Assets/Persistent");
			List<TextAsset> persistent = new List<TextAsset>(persistentText.Length);
			for (int i = 0; i < persistentText.Length; i ++)
			{
				persistent.Add((TextAsset)persistentText[i]);
			}
			
			parsePersistentFrames(persistent);
			
			UnityEngine.Object[] allPersistentTextures = Resources.LoadAll("Textures/Persistent");
			for (int i = 0; i < allPersistentTextures.Length; i ++)
			{
				// Keyed by texture name; two textures with the same name in this folder make Add
				// throw ArgumentException.
				persistentTextures.Add(((Texture2D)allPersistentTextures[i]).name, allPersistentTextures[i] as Texture2D);
			}
		}
		
		/// <summary>
		/// Switching to a character whose sequences are already cached still reloads its textures,
		/// but parseCharacterFrames discards the newly parsed sequences and the cached ones are
		/// returned.
		/// </summary>
		public Dictionary<PlayerCharacter.AnimationStates, Sequence> LoadCharacter(
			CharacterStats.CharacterIDs characterID)
		{
			// Asking again for the current character returns the cached sequences without
			// reloading anything, once they are cached.
			if(characterID == this.characterID && characterSequences.ContainsKey(characterID))
			{
				return characterSequences[characterID];
			}
		
			characterTextures.Clear();
			// Set before parsing because parseCharacterFrames stores its result under this field,
			// not under the parameter.
			this.characterID = characterID;
			// The enum's byte value names the folder: a character whose value is 2 reads
			// Text_Assets/Character/Character_2, and its textures come from
			// Textures/Character/Character_2.
			UnityEngine.Object[] characterText = Resources.LoadAll("Text_Assets/Character/Character_"+(byte)characterID);
			List<TextAsset> character = new List<TextAsset>(characterText.Length);
			for (int i = 0; i < characterText.Length; i ++)
			{
				character.Add((TextAsset)characterText[i]);
			}
		
			parseCharacterFrames(character);
		
			UnityEngine.Object[] allCharacterTextures = Resources.LoadAll("Textures/Character/Character_"+(byte)characterID);
			for (int i = 0; i < allCharacterTextures.Length; i ++)
			{
				characterTextures.Add(((Texture2D)allCharacterTextures[i]).name, allCharacterTextures[i] as Texture2D);
			}
		
			// Always present here, since parseCharacterFrames adds an entry for the field even
			// when the folder held no text, leaving an empty map.
			return characterSequences[characterID];
		}

		/// <summary>
		/// Scans each text asset line by line; only a line that exactly matches a header starts a
		/// frame, and addFrameToSequence consumes the nine lines after it, so scanning resumes
		/// after that frame. Example: a file named DustSheet with the lines Dust, 0, 10, 20, 32,
		/// 32, 0, 0, 0, 0 adds frame 0 to the Dust sequence with rect 10, 20, 32, 32 and texture
		/// name DustSheet.
		/// </summary>
		private void parsePersistentFrames(List<TextAsset> temp)
		{
			for (int j = 0; j < temp.Count; j++)
			{
				StringReader reader = new StringReader(temp[j].text);

				string line;
				int i = 0;
				while( (line = reader.ReadLine()) != null )
				{
					// Matching is exact and case-sensitive; a header with trailing spaces is
					// skipped like any other unmatched line.
					switch (line) 
					{
					case "Chasecase":
						// The sequence is created on its first header, so frames from several
						// headers or several files collect into one Sequence.
						if (!persistentSequences.ContainsKey(PersistentSequences.Chasecase))
						{
							persistentSequences.Add(PersistentSequences.Chasecase, new Sequence());
						}
						
						addFrameToSequence(PersistentSequences.Chasecase, reader, temp[j].name);
						
						break;
					case "Chokerope":
						
						if (!persistentSequences.ContainsKey(PersistentSequences.Chokerope))
						{
							persistentSequences.Add(PersistentSequences.Chokerope, new Sequence());
						}
						
						addFrameToSequence(PersistentSequences.Chokerope, reader, temp[j].name);
						
						break;
					case "Flytrap":
						
						if (!persistentSequences.ContainsKey(PersistentSequences.Flytrap))
						{
							persistentSequences.Add(PersistentSequences.Flytrap, new Sequence());
						}
						
						addFrameToSequence(PersistentSequences.Flytrap, reader, temp[j].name);
						
						break;
					case "Snaptrap":
						
						if (!persistentSequences.ContainsKey(PersistentSequences.Snaptrap))
						{
							persistentSequences.Add(PersistentSequences.Snaptrap, new Sequence());
						}
						
						addFrameToSequence(PersistentSequences.Snaptrap, reader, temp[j].name);
						
						break;
					case "Tranquito":
						
						if (!persistentSequences.ContainsKey(PersistentSequences.Tranquito))
						{
							persistentSequences.Add(PersistentSequences.Tranquito, new Sequence());
						}
						
						addFrameToSequence(PersistentSequences.Tranquito, reader, temp[j].name);
						
						break;
					case "DashRed":
						
						if (!persistentSequences.ContainsKey(PersistentSequences.DashRed))
						{
							persistentSequences.Add(PersistentSequences.DashRed, new Sequence());
						}
						
						addFrameToSequence(PersistentSequences.DashRed, reader, temp[j].name);
						
						break;
					case "Dust":
						
						if (!persistentSequences.ContainsKey(PersistentSequences.Dust))
						{
							persistentSequences.Add(PersistentSequences.Dust, new Sequence());
						}
						
						addFrameToSequence(PersistentSequences.Dust, reader, temp[j].name);

						
						break;

					case "Explosion":
						
						if (!persistentSequences.ContainsKey(PersistentSequences.Explosion))
						{
							persistentSequences.Add(PersistentSequences.Explosion, new Sequence());
						}
						
						addFrameToSequence(PersistentSequences.Explosion, reader, temp[j].name);
						
						break;
					case "POW_AM":
						
						if (!persistentSequences.ContainsKey(PersistentSequences.POW_AM))
						{
							persistentSequences.Add(PersistentSequences.POW_AM, new Sequence());
						}
						
						addFrameToSequence(PersistentSequences.POW_AM, reader, temp[j].name);
						
						break;

					case "Magnet":
						
						// These three headers take a second line naming the part: Run, Start and
						// Fx pick separate sequences, and any other value consumes that line
						// without reading a frame, leaving the nine values to be scanned as
						// ordinary lines.
						string readMagnetLine = reader.ReadLine();
						
						if(readMagnetLine == "Run")
						{
							if (!persistentSequences.ContainsKey(PersistentSequences.MagnetRun))
							{
								persistentSequences.Add(PersistentSequences.MagnetRun, new Sequence());
							}
							
							addFrameToSequence(PersistentSequences.MagnetRun, reader, temp[j].name);
						}
						
						if(readMagnetLine == "Start")
						{
							if (!persistentSequences.ContainsKey(PersistentSequences.MagnetStart))
							{
								persistentSequences.Add(PersistentSequences.MagnetStart, new Sequence());
							}
							
							addFrameToSequence(PersistentSequences.MagnetStart, reader, temp[j].name);
						}
						
						if(readMagnetLine == "Fx")
						{
							if (!persistentSequences.ContainsKey(PersistentSequences.MagnetFX))
							{
								persistentSequences.Add(PersistentSequences.MagnetFX, new Sequence());
							}

							addFrameToSequence(PersistentSequences.MagnetFX, reader, temp[j].name);
						}
						
						break;
					case "Flight":
						
						string readFlightLine = reader.ReadLine();
						
						if(readFlightLine == "Run")
						{
							if (!persistentSequences.ContainsKey(PersistentSequences.FlightRun))
							{
								persistentSequences.Add(PersistentSequences.FlightRun, new Sequence());
							}

							addFrameToSequence(PersistentSequences.FlightRun, reader, temp[j].name);
						}
						
						if(readFlightLine == "Start")
						{
							if (!persistentSequences.ContainsKey(PersistentSequences.FlightStart))
							{
								persistentSequences.Add(PersistentSequences.FlightStart, new Sequence());
							}

							addFrameToSequence(PersistentSequences.FlightStart, reader, temp[j].name);
						}
						
						if(readFlightLine == "Fx")
						{
							if (!persistentSequences.ContainsKey(PersistentSequences.FlightFX))
							{
								persistentSequences.Add(PersistentSequences.FlightFX, new Sequence());
							}

							addFrameToSequence(PersistentSequences.FlightFX, reader, temp[j].name);
						}
						
						break;
					case "Crash":
						
						string readCrashLine = reader.ReadLine();
						
						if(readCrashLine == "Run")
						{
							if (!persistentSequences.ContainsKey(PersistentSequences.CrashRun))
							{
								persistentSequences.Add(PersistentSequences.CrashRun, new Sequence());
							}

							addFrameToSequence(PersistentSequences.CrashRun, reader, temp[j].name);
						}
						
						if(readCrashLine == "Start")
						{
							if (!persistentSequences.ContainsKey(PersistentSequences.CrashStart))
							{
								persistentSequences.Add(PersistentSequences.CrashStart, new Sequence());
							}

							addFrameToSequence(PersistentSequences.CrashStart, reader, temp[j].name);							
						}
						
						if(readCrashLine == "Fx")
						{
							if (!persistentSequences.ContainsKey(PersistentSequences.CrashFX))
							{
								persistentSequences.Add(PersistentSequences.CrashFX, new Sequence());
							}

							addFrameToSequence(PersistentSequences.CrashFX, reader, temp[j].name);
						}
						
						break;
						
					default:
						break;
					}


					i += 1;
				}
			}
		}

		/// <summary>
		/// Reads exactly nine lines, in this order: index, rect x, y, w, h, offset x, y, degrees x,
		/// y. Convert turns a missing line (null) into 0. Text that is not a number throws
		/// FormatException. Numbers are parsed with the invariant culture, so a dot is the decimal
		/// point on every device.
		/// </summary>
		private void addFrameToSequence(PersistentSequences sequence, StringReader reader, string textureName)
		{
			int frameIndex = Convert.ToInt32(reader.ReadLine(), CultureInfo.InvariantCulture);
			float rX = Convert.ToSingle(reader.ReadLine(), CultureInfo.InvariantCulture);
			float rY = Convert.ToSingle(reader.ReadLine(), CultureInfo.InvariantCulture);
			float rW = Convert.ToSingle(reader.ReadLine(), CultureInfo.InvariantCulture);
			float rH = Convert.ToSingle(reader.ReadLine(), CultureInfo.InvariantCulture);
			float offsetX = Convert.ToSingle(reader.ReadLine(), CultureInfo.InvariantCulture);
			float offsetY = Convert.ToSingle(reader.ReadLine(), CultureInfo.InvariantCulture);
			float xDegree = Convert.ToSingle(reader.ReadLine(), CultureInfo.InvariantCulture);
			float yDegree = Convert.ToSingle(reader.ReadLine(), CultureInfo.InvariantCulture);

			// The file lists offsets before degrees, but the constructor takes degrees before
			// offsets, hence the reordered arguments.
			Frame frame = new Frame(textureName, rX, rY, rW, rH, xDegree, yDegree, offsetX, offsetY);
			// Indexes the dictionary directly, so the sequence must exist beforehand, as every
			// case in parsePersistentFrames ensures.
			persistentSequences[sequence].AddFrame(frameIndex, frame);
		}
		
		/// <summary>
		/// Merges every text asset of one character into a single map from animation state to
		/// Sequence with a small state machine: outside a frame it looks for a state name, inside
		/// it parses the next nine lines in the same order as the shared format. A file that ends
		/// partway through a frame adds nothing for that frame.
		/// </summary>
		private void parseCharacterFrames(List<TextAsset> temp)
		{
			Dictionary<PlayerCharacter.AnimationStates, Sequence> tempSequences = 
				new Dictionary<PlayerCharacter.AnimationStates, Sequence>();

			// The array index becomes the AnimationStates value by cast, so this order must match
			// that enum's numbering: JumpApex at index 2 becomes AnimationStates value 2.
			string[] animationStates = 
			{
				"Run",
				"JumpStart",
				"JumpApex",
				"JumpFall",
				"JumpLand",
				"DashStart",
				"DashLoop",
				"DashEnd",
				"Death"
			};

			for (int j = 0; j < temp.Count; j++)
			{
				using(StringReader reader = new StringReader(temp[j].text))
				{

				string line;
				
				// Declared per text asset, so partial values do not carry over from one file to
				// the next.
				int frameIndex = 0;
				float rectW= 0;
				float rectH= 0;
				float rectX= 0;
				float rectY =0;
				float offsetX =0;
				float offsetY =0;
				float xDegree=0;
				float yDegree=0;
				bool readFrames = false;
				int state = 0;
				int frameProcess = 0;
				
				List<string> lineHolder = new List<string>();
				// All lines are buffered first; lineHolder never holds null, so unlike
				// addFrameToSequence an empty value line throws FormatException rather than
				// becoming 0.
				while( (line = reader.ReadLine()) != null )
				{
					lineHolder.Add(line);
				}

				for(int i = 0; i < lineHolder.Count; i++)
				{
					if (!readFrames)
					{
						// Outside a frame, lines that match no state name are skipped.
						for (int k = 0; k < animationStates.Length; k++)
						{
							if (lineHolder[i].Equals(animationStates[k]))
							{
								line = lineHolder[i];
								readFrames = true;
								state = k;
								frameProcess = 0;
							}
						}
					}
					else
					{
					
						// frameProcess counts value lines since the header; case 8 closes the
						// frame so the block below adds it.
						switch(frameProcess)
						{
						case 0:
							frameIndex = Convert.ToInt32(lineHolder[i], CultureInfo.InvariantCulture);
							frameProcess += 1;
							break;
						case 1:
							rectX = (float)Convert.ToDouble(lineHolder[i], CultureInfo.InvariantCulture);
							frameProcess += 1;
							break;
						case 2:
							rectY = (float)Convert.ToDouble(lineHolder[i], CultureInfo.InvariantCulture);
							frameProcess += 1;
							break;
						case 3:
							rectW = (float)Convert.ToDouble(lineHolder[i], CultureInfo.InvariantCulture);
							frameProcess += 1;
							break;
						case 4:
							rectH = (float)Convert.ToDouble(lineHolder[i], CultureInfo.InvariantCulture);
							frameProcess += 1;
							break;
						case 5:
							offsetX = (float)Convert.ToDouble(lineHolder[i], CultureInfo.InvariantCulture);
							frameProcess += 1;
							break;
						case 6:
							offsetY = (float)Convert.ToDouble(lineHolder[i], CultureInfo.InvariantCulture);
							frameProcess += 1;
							break;
						case 7:
							xDegree = (float)Convert.ToDouble(lineHolder[i], CultureInfo.InvariantCulture);
							frameProcess += 1;
							break;
						case 8:
							yDegree = (float)Convert.ToDouble(lineHolder[i], CultureInfo.InvariantCulture);
							frameProcess += 1;
							readFrames = false;
							break;
						}
						
						if(!readFrames)
						{
							// The first frame for a state creates its Sequence; later frames for
							// that state, from this or any other text asset of the character, join
							// it.
							if (!tempSequences.ContainsKey((PlayerCharacter.AnimationStates)state))
							{
								tempSequences.Add((PlayerCharacter.AnimationStates)state, new Sequence());
							}

							// The frame's texture name is the name of the text asset it was read
							// from.
							tempSequences[(PlayerCharacter.AnimationStates)state].AddFrame(frameIndex, 
																					new Frame(temp[j].name, 
																					          rectX, rectY, rectW, rectH, 
																					          xDegree, yDegree, offsetX, offsetY));
						}
					}
				}
			}
			// Only the first parse for a character is stored; a later load of that character
			// parses again but keeps the older map.
			if(!characterSequences.ContainsKey(characterID))
			{
				characterSequences.Add(characterID, tempSequences);
			}
		}
		
	}
		
		
			/// <summary>
			/// Checks shared textures before the current character's, so on a name clash the shared
			/// one wins; returns null when neither holds the name.
			/// </summary>
			public Texture2D GetTexture(string imageName)
			{
				if (persistentTextures.ContainsKey(imageName))
				{
					return persistentTextures[imageName];
				}
				else if (characterTextures.ContainsKey(imageName))
				{
					return characterTextures[imageName];
				}
				else
				{
					return null;
				}
			}
		
			/// <summary>
			/// Keys are clip names loaded from the Audio folder by Initialize; an unknown name
			/// yields null rather than an exception.
			/// </summary>
			public AudioClip GetSound(string soundName)
			{
				if (!sounds.ContainsKey(soundName))
				{
					return null;
				}
		
				return sounds[soundName];
			}
		
		/// <summary>
		/// Header lines in the shared text map to these values; Magnet, Flight and Crash each split
		/// into Run, Start and FX entries, chosen by the line after the header.
		/// </summary>
		public enum PersistentSequences : byte
		{
			Chasecase		=	0,
			Chokerope		=	1,
			Flytrap			=	2,
			Snaptrap		=	3,
			Tranquito		=	4,
			DashRed			=	5,
			Dust			=	6,
			Explosion		=	7,
			MagnetRun		=	8,
			MagnetStart		=	9,
			MagnetFX		=	10,
			FlightRun		=	11,
			FlightStart		=	12,
			FlightFX		=	13,
			CrashRun		=	14,
			CrashStart		=	15,
			CrashFX			=	16,
			POW_AM			=	17,
		}
		
		/// <summary>
		/// Throws KeyNotFoundException when no shared text file contained a header for the
		/// requested sequence.
		/// </summary>
		public Sequence GetPersistentSequence(PersistentSequences sequence)
		{
			return persistentSequences[sequence];
		}

		/// <summary>
		/// Adds every asset under path by name and keeps the existing entry when a name is already
		/// present; an asset with a new name that is not a Texture2D throws InvalidCastException at
		/// the cast.
		/// </summary>
		protected void AddTextures(string path)
		{
			UnityEngine.Object[] allPersistentTextures = Resources.LoadAll(path);
			for (int i = 0; i < allPersistentTextures.Length; i ++)
			{
				if (!persistentTextures.ContainsKey(allPersistentTextures[i].name))
				{
					persistentTextures.Add(allPersistentTextures[i].name, (Texture2D)allPersistentTextures[i]);
					allPersistentTextures[i] = null;
				}
			}
			allPersistentTextures = null;
		}
		
		/// <summary>
		/// Resources.Load returns null for a path with no asset, and reading temp.name then throws
		/// NullReferenceException; an existing name keeps its earlier texture.
		/// </summary>
		protected void AddTexture(string path)
		{
			Texture2D temp = (Texture2D)Resources.Load(path);
			
			if (!persistentTextures.ContainsKey(temp.name))
			{
				persistentTextures.Add(temp.name, temp);
				temp = null;
			}
			temp = null;
		}
		
		/// <summary>
		/// Works like AddTextures but for clips; Initialize calls it with the Audio folder, and a
		/// repeated clip name keeps the first clip loaded.
		/// </summary>
		protected void AddSounds(string path)
		{
			UnityEngine.Object[] sound = Resources.LoadAll(path);
			
			for (int i = 0; i < sound.Length; i ++)
			{
				if (!sounds.ContainsKey(sound[i].name))
				{
					sounds.Add(sound[i].name, (AudioClip)sound[i]);
					sound[i] = null;
				}
			}
			sound = null;
		}
	}
}
