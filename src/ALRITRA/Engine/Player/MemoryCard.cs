/*
 * Stores the player's progress in one binary file under Unity's persistent data path and rebuilds
 * the in-memory objects from it. The constructor makes sure the file exists, writing a default one
 * when it is missing, and then loads it, so the passed objects are filled as soon as a MemoryCard
 * is built. Save, Load, createDefaultSave and LoadDefaultSave share one field order: 17 character
 * records, the inventory, the two settings, selected character, highscore, day of year, language,
 * the two coin lists and a final byte; changing the layout means changing all four together.
 */
using System.IO;
using System.Linq;
using ALRITRA.Engine.Player;

namespace ALRITRA.Engine.Player
{
    class MemoryCard
    {
        string savePath;
        public MemoryCard(CharacterStats characterStats, Inventory inventory, Settings settings, ref CharacterStats.CharacterIDs selectedCharacter, ref long highscore, ScannedCoins scannedCoins)
        {
            // The file name is fixed, so every save and load in this class uses this one path.
            savePath = UnityEngine.Application.persistentDataPath + "/SaveDataV7.dat";
            if (!File.Exists(savePath))
            {

                createDefaultSave();
            }
            // selectedCharacter and highscore are passed by reference, so what Load reads into
            // them reaches the caller.
            Load(characterStats, inventory, settings, ref selectedCharacter, ref highscore, scannedCoins);

        }

        /// <summary>
        /// Afterwards a default file always exists at savePath, so a later Load still has something
        /// to read.
        /// </summary>
        public void DeleteSave()
        {
            if (File.Exists(savePath))
                File.Delete(savePath);

            createDefaultSave();
        }

        public void Save(CharacterStats characterStats, Inventory inventory, Settings settings, CharacterStats.CharacterIDs selectedCharacter, long highscore, ScannedCoins scannedCoins)
        {
            // DeleteSave leaves a default file behind; File.Create then truncates it and the
            // current state is written over it.
            DeleteSave();
            using (BinaryWriter stream = new BinaryWriter(File.Create(savePath)))
            {
                // IDs 1 to 17 cover every CharacterIDs value; each record is the unlocked flag
                // then the Dash, Jump, JumpHeight and Power levels, one byte each, so five bytes
                // per character.
                for (byte i = 1; i < 18; i++)
                {

                    Stats stats = characterStats.GetCharacterStats((CharacterStats.CharacterIDs)i);
                    stream.Write(stats.IsUnlocked);
                    stream.Write(stats.GetStatLevel(Stats.StatIDs.Dash));
                    stream.Write(stats.GetStatLevel(Stats.StatIDs.Jump));
                    stream.Write(stats.GetStatLevel(Stats.StatIDs.JumpHeight));
                    stream.Write(stats.GetStatLevel(Stats.StatIDs.Power));
                }

                stream.Write(inventory.HasDoubler);
                // Balances and power-up counts go out as 32-bit ints, with Float written before
                // Magnet; Load reads them back in the same order.
                stream.Write(inventory.GetBalance(Inventory.Currencies.Premium));
                stream.Write(inventory.GetBalance(Inventory.Currencies.Standard));
                stream.Write(inventory.GetPowerUpQuantity(PowerUpItem.PowerUpsIDs.Crash));
                stream.Write(inventory.GetPowerUpQuantity(PowerUpItem.PowerUpsIDs.Float));
                stream.Write(inventory.GetPowerUpQuantity(PowerUpItem.PowerUpsIDs.Magnet));
                stream.Write(settings.SFXSettings);
                stream.Write(settings.SoundSettings);
                stream.Write((byte)selectedCharacter);
                stream.Write(highscore);
                // The current day of year is stored; Load hands it to
                // RandomDailyCharacter.lastSavedDay.
                stream.Write(System.DateTime.Now.DayOfYear);
                stream.Write((byte)ALRITRA.Engine.Localization.LocalizationManager.Instance.CurrentLanguage);

                // Each coin list is written as an int count followed by one byte per unlocked key,
                // so Load knows how many bytes to read back; only the keys are stored.
                stream.Write(scannedCoins.UnlockedORCoins.Count);

                for (int i = 0; i < scannedCoins.UnlockedORCoins.Count; i++)
                {
                    stream.Write(scannedCoins.UnlockedORCoins.ElementAt(i).Key);
                }

                stream.Write(scannedCoins.UnlockedQRCoins.Count);

                for (int i = 0; i < scannedCoins.UnlockedQRCoins.Count; i++)
                {
                    // QRCoins is byte-backed, so the cast keeps its value intact.
                    stream.Write((byte)scannedCoins.UnlockedQRCoins.ElementAt(i).Key);
                }
                stream.Write(DragStatRoll.FirstTimePlayer);
            }
        }

        public void Load(CharacterStats characterStats, Inventory inventory, Settings settings, ref CharacterStats.CharacterIDs selectedCharacter, ref long highscore, ScannedCoins scannedCoins)
        {
            // Fields are read in exactly the order Save wrote them; a file shorter than that
            // layout makes a read throw EndOfStreamException.
            using (BinaryReader reader = new BinaryReader(File.Open(savePath, FileMode.Open)))
            {

                for (byte i = 1; i < 18; i++)
                {
                    // A fresh Stats is built and swapped in through SetCharacterStats, replacing
                    // the object CharacterStats held before.
                    Stats stats = new Stats();
                    stats.IsUnlocked = reader.ReadBoolean();
                    stats.SetStatLevel(Stats.StatIDs.Dash, reader.ReadByte());
                    stats.SetStatLevel(Stats.StatIDs.Jump, reader.ReadByte());
                    stats.SetStatLevel(Stats.StatIDs.JumpHeight, reader.ReadByte());
                    stats.SetStatLevel(Stats.StatIDs.Power, reader.ReadByte());
                    characterStats.SetCharacterStats((CharacterStats.CharacterIDs)i, stats);
                }
                if (reader.ReadBoolean())
                    inventory.BuyDoubler();
                // AwardCurrency adds to the current balance, so the loaded value becomes the
                // balance only when the inventory starts at 0, as a new Inventory does.
                inventory.AwardCurrency(Inventory.Currencies.Premium, reader.ReadInt32());
                inventory.AwardCurrency(Inventory.Currencies.Standard, reader.ReadInt32());
                inventory.SetPowerUpQuantity(PowerUpItem.PowerUpsIDs.Crash, reader.ReadInt32());
                inventory.SetPowerUpQuantity(PowerUpItem.PowerUpsIDs.Float, reader.ReadInt32());
                inventory.SetPowerUpQuantity(PowerUpItem.PowerUpsIDs.Magnet, reader.ReadInt32());
                settings.SFXSettings = reader.ReadBoolean();
                settings.SoundSettings = reader.ReadBoolean();
                // The byte is cast as it stands; the default file stores 0 here, which none of the
                // named CharacterIDs members uses.
                selectedCharacter = (CharacterStats.CharacterIDs)reader.ReadByte();
                highscore = reader.ReadInt64();
                RandomDailyCharacter.lastSavedDay = reader.ReadInt32();
                ALRITRA.Engine.Localization.Languages language = (ALRITRA.Engine.Localization.Languages)reader.ReadByte();
                // Applies the stored language at once, so loading also changes the active
                // localization.
                ALRITRA.Engine.Localization.LocalizationManager.Instance.ChangeLanguage(language);
                int amount = reader.ReadInt32();

                // The unlock methods skip keys already present, so loading into a ScannedCoins
                // that already holds coins merges the two sets.
                for (int i = 0; i < amount; i++)
                {
                    scannedCoins.UnlockORCoin(reader.ReadByte());
                }

                amount = reader.ReadInt32();
                for (int i = 0; i < amount; i++)
                {
                    scannedCoins.UnlockQRCoin((ScannedCoins.QRCoins)reader.ReadByte());
                }

                // Read as a single byte, matching the last value createDefaultSave writes.
                DragStatRoll.FirstTimePlayer = reader.ReadByte();
            }
        }

        void createDefaultSave()
        {
            // 85 bytes match 17 character records of five bytes each, the layout Save and Load
            // use, so the asset's bytes become the initial character table.
            byte[] distribValues = new byte[85];
            // The asset is read as raw bytes and must hold at least 85 of them, or ReadByte
            // throws.
            UnityEngine.TextAsset textAsset = UnityEngine.Resources.Load("Text_Assets/Settings/Distribs") as UnityEngine.TextAsset;
            {
                using (BinaryReader reader = new BinaryReader(new MemoryStream(textAsset.bytes)))
                {
                    for (int i = 0; i < 85; i++)
                    {
                        distribValues[i] = reader.ReadByte();
                    }
                }
            }

            using (BinaryWriter writer = new BinaryWriter(File.Create(savePath)))
            {

                for (int i = 0; i < 85; i++)
                {
                    writer.Write(distribValues[i]);
                }

                writer.Write(false);//doubler?
                writer.Write((int)0);//premium
                writer.Write((int)0);//standard
                writer.Write((int)0);//Crash
                writer.Write((int)0);//Float
                writer.Write((int)0);//Magnet
                writer.Write(true);//sfxsetting
                writer.Write(true);//soundsetting
                writer.Write((byte)0);//selectedcharacter
                writer.Write((long)0);//highscore
                // The default file stamps today's day of year, just as Save does.
                writer.Write(System.DateTime.Now.DayOfYear);
                writer.Write((byte)ALRITRA.Engine.Localization.Languages.English);//english
                writer.Write(0);//no orcoins
                writer.Write(0);//no qrcoins
                writer.Write((byte)0);//not first time player
            }

        }

        public void LoadDefaultSave(CharacterStats characterStats, Inventory inventory, Settings settings, ref CharacterStats.CharacterIDs selectedCharacter, ref long highscore, ScannedCoins scannedCoins)
        {
            // Reads from a bundled resource instead of the save file, but the byte layout and the
            // steps that apply it are the same as in Load.
            UnityEngine.TextAsset textAsset = UnityEngine.Resources.Load("Text_Assets/Settings/Default") as UnityEngine.TextAsset;
            if (textAsset == null)
                UnityEngine.Debug.LogError("FUK");
            using (BinaryReader reader = new BinaryReader(new MemoryStream(textAsset.bytes)))
            {


                for (byte i = 1; i < 18; i++)
                {
                    UnityEngine.Debug.Log(i);
                    Stats stats = new Stats();
                    stats.IsUnlocked = reader.ReadBoolean();
                    stats.SetStatLevel(Stats.StatIDs.Dash, reader.ReadByte());
                    stats.SetStatLevel(Stats.StatIDs.Jump, reader.ReadByte());
                    stats.SetStatLevel(Stats.StatIDs.JumpHeight, reader.ReadByte());
                    stats.SetStatLevel(Stats.StatIDs.Power, reader.ReadByte());
                    characterStats.SetCharacterStats((CharacterStats.CharacterIDs)i, stats);
                }
                // As in Load, balances are added, so the result equals the asset's values only on
                // a fresh Inventory.
                if (reader.ReadBoolean())
                    inventory.BuyDoubler();
                inventory.AwardCurrency(Inventory.Currencies.Premium, reader.ReadInt32());
                inventory.AwardCurrency(Inventory.Currencies.Standard, reader.ReadInt32());
                inventory.SetPowerUpQuantity(PowerUpItem.PowerUpsIDs.Crash, reader.ReadInt32());
                inventory.SetPowerUpQuantity(PowerUpItem.PowerUpsIDs.Float, reader.ReadInt32());
                inventory.SetPowerUpQuantity(PowerUpItem.PowerUpsIDs.Magnet, reader.ReadInt32());
                settings.SFXSettings = reader.ReadBoolean();
                settings.SoundSettings = reader.ReadBoolean();
                selectedCharacter = (CharacterStats.CharacterIDs)reader.ReadByte();
                highscore = reader.ReadInt64();
                RandomDailyCharacter.lastSavedDay = reader.ReadInt32();
                ALRITRA.Engine.Localization.Languages language = (ALRITRA.Engine.Localization.Languages)reader.ReadByte();
                ALRITRA.Engine.Localization.LocalizationManager.Instance.ChangeLanguage(language);
                int amount = reader.ReadInt32();

                for (int i = 0; i < amount; i++)
                {
                    scannedCoins.UnlockORCoin(reader.ReadByte());
                }

                amount = reader.ReadInt32();
                for (int i = 0; i < amount; i++)
                {
                    scannedCoins.UnlockQRCoin((ScannedCoins.QRCoins)reader.ReadByte());
                }

                DragStatRoll.FirstTimePlayer = reader.ReadByte();
            }
        }
    }
}
