/*
 * Reads per-character starting stats and power-up durations from a bundled binary asset and pushes
 * them into the player and power-up singletons. LoadDistributionDefaults parses the asset into
 * CharacterDefault records, turns each into a Stats handed to PlayerManager, then sets the magnet,
 * crash and float durations.
 */
using UnityEngine;
using ALRITRA.Engine.Player;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class CharacterDefault
{
    public CharacterStats.CharacterIDs characterID;
    public byte power;
    public byte dash;
    public byte jump;
    public byte jumpHeight;
    public bool unlocked;
}
[System.Serializable]
public class Defaults : MonoBehaviour
{
    public CharacterDefault[] characterDefaults;
    private bool initted;
    /// <summary>
    /// The 5-second values stay in effect until LoadDistributionDefaults overwrites them with the
    /// asset's values.
    /// </summary>
    public float floatDuration = 5.0f;
    public float magnetDuration = 5.0f;
    public float crashDuration = 5.0f;
    string defaultDataPath;
    // Use this for initialization
    void Start()
    {
    }

    void OnGUI()
    {
    }

    private void LoadDistributionDefaults()
    {
        TextAsset textAsset = Resources.Load("Text_Assets/Settings/DefaultsV4") as TextAsset;
        {
            List<CharacterDefault> characters = new List<CharacterDefault>();
            using (BinaryReader reader = new BinaryReader(new MemoryStream(textAsset.bytes)))
            {
                // Layout: an int count, then per character one ID byte, four stat bytes in the
                // order power, dash, jump, jumpHeight and a boolean, six bytes each; three floats
                // follow the records.
                int length = reader.ReadInt32();
                for (int i = 0; i < length; i++)
                {

                    CharacterDefault c = new CharacterDefault();
                    c.characterID = (CharacterStats.CharacterIDs)reader.ReadByte();
                    c.power = reader.ReadByte();
                    c.dash = reader.ReadByte();
                    c.jump = reader.ReadByte();
                    c.jumpHeight = reader.ReadByte();
                    c.unlocked = reader.ReadBoolean();
                    characters.Add(c);

                }
                floatDuration = reader.ReadSingle();
                magnetDuration = reader.ReadSingle();
                crashDuration = reader.ReadSingle();
            }
            characterDefaults = characters.ToArray();
        }

        for (int i = 0; i < characterDefaults.Length; i++)
        {
            Stats stats = new Stats();
            stats.SetStatLevel(Stats.StatIDs.Power, characterDefaults[i].power);
            stats.SetStatLevel(Stats.StatIDs.Dash, characterDefaults[i].dash);
            stats.SetStatLevel(Stats.StatIDs.Jump, characterDefaults[i].jump);
            stats.SetStatLevel(Stats.StatIDs.JumpHeight, characterDefaults[i].jumpHeight);
            // A new Stats starts locked, so only records marked unlocked end up unlocked.
            if (characterDefaults[i].unlocked)
                stats.Unlock();
            PlayerManager.Instance.SetCharacterStats(characterDefaults[i].characterID, stats);
        }
        MagnetPowerup._instance.SetPowerupDuration(magnetDuration);
        // crashDuration goes to CrushPowerup and floatDuration to FlightPowerup.
        CrushPowerup._instance.SetPowerupDuration(crashDuration);
        FlightPowerup._instance.SetPowerupDuration(floatDuration);
    }
}
