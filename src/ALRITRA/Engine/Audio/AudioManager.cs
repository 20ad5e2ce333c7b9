/*
 * Plays music and sound effects through a fixed set of AudioSource channels. Each SoundFiles value
 * maps to a clip loaded from Audio/Runner/ under its enum name and, through soundFileChannels, to
 * one channel, so files sharing a channel share one AudioSource. InitAudio must run before any
 * play, stop or duration call: it loads the clips, builds the channels under the Environment
 * object, reads both on/off switches from the player settings and starts menu music.
 */
using UnityEngine;
using System;
 
using System.Collections.Generic;
using ALRITRA.Engine.Player;

namespace ALRITRA.Engine.Audio
{
	public class AudioManager
	{
		/// <summary>
		/// Filled by InitAudio; until then every clip lookup throws NullReferenceException.
		/// </summary>
		private Dictionary<SoundFiles, AudioClip> audioClips;

		private string soundFilePath = "Audio/Runner/";
		private static AudioManager instance;

		private bool playingBG;
		private bool playingSFX;

		private SoundFiles bgFile;
		private float bgTimeLength;
		private float bgTimeCounter;

		public enum SoundChannel : byte
		{
			BGM,
			SFX,
			SFXCoins,
			SFXAlert,
			SFXPylons,
			SFXPlayer,
			SFXPlayerLoop,
			SFXPlayerPowerupLoop,
			SFXExplosions,
			Count
		}

		/// <summary>
		/// One AudioSource per SoundChannel value except Count, nine in all, created by InitAudio.
		/// </summary>
		private AudioSource[] soundChannels = new AudioSource[(byte)SoundChannel.Count];
		
		/// <summary>
		/// Indexed by the SoundFiles value, so entries must stay in that enum's order; the size is
		/// the constant Count, so the compiler requires exactly one entry per file. SFX_Jump and
		/// SFX_Dash both map to SFXPlayer and share one source.
		/// </summary>
		public SoundChannel[] soundFileChannels = new SoundChannel[(byte)SoundFiles.Count]
		{
			SoundChannel.BGM,		// SoundFiles.BGM_Alt_Run
			SoundChannel.BGM,		// SoundFiles.BGM_Main_Menu
			SoundChannel.BGM,		// SoundFiles.BGM_Pause
			SoundChannel.BGM,		// SoundFiles.BGM_Run
			SoundChannel.SFX,		// SoundFiles.SFX_Achievement
			SoundChannel.SFX,		// SoundFiles.SFX_BelchBoost
			SoundChannel.SFX,		// SoundFiles.SFX_BreakHazard
			SoundChannel.SFXCoins,		// SoundFiles.SFX_Collect
			SoundChannel.SFXPlayerPowerupLoop,	// SoundFiles.SFX_FartLoop
			SoundChannel.SFXPlayer,		// SoundFiles.SFX_Grease
			SoundChannel.SFXPlayer,		// SoundFiles.SFX_JumpLanding
			SoundChannel.SFX,		// SoundFiles.SFX_MenuBCK
			SoundChannel.SFX,		// SoundFiles.SFX_MenuFWD
			SoundChannel.SFX,		// SoundFiles.SFX_MenuScanCoin
			SoundChannel.SFX,		// SoundFiles.SFX_MenuScanPet
			SoundChannel.SFX,		// SoundFiles.SFX_MenuSwipeIn
			SoundChannel.SFX,		// SoundFiles.SFX_MenuSwipeOut
			SoundChannel.SFX,		// SoundFiles.SFX_MenuTab
			SoundChannel.SFXPlayer,		// SoundFiles.SFX_PlayerDeath
			SoundChannel.SFX,		// SoundFiles.SFX_Purchase
			SoundChannel.SFXPlayer,		// SoundFiles.SFX_Revive001
			SoundChannel.SFXPlayerLoop,		// SoundFiles.SFX_RunLoop
			SoundChannel.SFX,		// SoundFiles.SFX_Scroll
			SoundChannel.SFX,		// SoundFiles.SFX_Button
			SoundChannel.SFXPlayer,		// SoundFiles.SFX_Shield
			SoundChannel.SFXPlayer,		// SoundFiles.SFX_Jump
			SoundChannel.SFXPlayer,		// SoundFiles.SFX_Jump_2
			SoundChannel.SFXPlayer,		// SoundFiles.SFX_Jump_3
			SoundChannel.SFXPlayer,		// SoundFiles.SFX_Jump_4
			SoundChannel.SFXPlayer,		// SoundFiles.SFX_Jump_5
			SoundChannel.SFXPlayerPowerupLoop,		// SoundFiles.SFX_Stink
			SoundChannel.SFXPlayer,		// SoundFiles.SFX_Dash
			SoundChannel.SFXAlert,		// SoundFiles.SFX_Green_Coin_Alarm
			SoundChannel.SFXAlert,		// SoundFiles.SFX_Green_Coin_Combo_1
			SoundChannel.SFXAlert,		// SoundFiles.SFX_Green_Coin_Combo_2
			SoundChannel.SFXAlert,		// SoundFiles.SFX_Green_Coin_Combo_3
			SoundChannel.SFXAlert,		// SoundFiles.SFX_Green_Coin_Combo_4
			SoundChannel.SFXAlert,		// SoundFiles.SFX_Green_Coin_Combo_5
			SoundChannel.SFXAlert,		// SoundFiles.SFX_Green_Coin_Combo_6
			SoundChannel.SFXAlert,		// SoundFiles.SFX_Green_Coin_Combo_7
			SoundChannel.SFXAlert,		// SoundFiles.SFX_Green_Coin_Combo_8
			SoundChannel.SFXAlert,		// SoundFiles.SFX_Green_Coin_Combo_Max
			SoundChannel.SFXAlert,		// SoundFiles.SFX_Missile_Alarm
			SoundChannel.SFXAlert,		// SoundFiles.SFX_Missile_Launch
			SoundChannel.SFXPylons,		// SoundFiles.SFX_Pylon_Hard
			SoundChannel.SFXPylons,		// SoundFiles.SFX_Pylon_Splat
			SoundChannel.SFXPylons,		// SoundFiles.SFX_Pylon_Sticks
			SoundChannel.SFX,		// SoundFiles.SFX_Magnet_Start
			SoundChannel.SFX,		// SoundFiles.SFX_Fly_Start
			SoundChannel.SFX,		// SoundFiles.SFX_Crash_Start
			SoundChannel.SFX,		// SoundFiles.SFX_Unavailable
			SoundChannel.SFXExplosions,		// SoundFiles.SFX_Explosion_1
			SoundChannel.SFXExplosions,		// SoundFiles.SFX_Explosion_2
			SoundChannel.SFXExplosions,		// SoundFiles.SFX_Explosion_3
			SoundChannel.SFXAlert,		// SoundFiles.SFX_Premium_Coin_Alarm
			SoundChannel.SFX,		// SoundFiles.SFX_Tut_Left
			SoundChannel.SFX,		// SoundFiles.SFX_Tut_Right
		};

		public enum SoundFiles : byte
		{
			BGM_Alt_Run,
			BGM_Main_Menu,
			BGM_Pause,
			BGM_Run,
			SFX_Achievement,
			SFX_BelchBoost,
			SFX_BreakHazard,
			SFX_Collect,
			SFX_FartLoop,
			SFX_Grease,
			SFX_JumpLanding,
			SFX_MenuBCK,
			SFX_MenuFWD,
			SFX_MenuScanCoin,
			SFX_MenuScanPet,
			SFX_MenuSwipeIn,
			SFX_MenuSwipeOut,
			SFX_MenuTab,
			SFX_PlayerDeath,
			SFX_Purchase,
			SFX_Revive001,
			SFX_RunLoop,
			SFX_Scroll,
			SFX_Button,
			SFX_Shield,
			SFX_Jump,
			SFX_Jump_2,
			SFX_Jump_3,
			SFX_Jump_4,
			SFX_Jump_5,
			SFX_Stink,
			SFX_Dash,
			SFX_Green_Coin_Alarm,
			SFX_Green_Coin_Combo_1,
			SFX_Green_Coin_Combo_2,
			SFX_Green_Coin_Combo_3,
			SFX_Green_Coin_Combo_4,
			SFX_Green_Coin_Combo_5,
			SFX_Green_Coin_Combo_6,
			SFX_Green_Coin_Combo_7,
			SFX_Green_Coin_Combo_8,
			SFX_Green_Coin_Combo_Max,
			SFX_Missile_Alarm,
			SFX_Missile_Launch,
			SFX_Pylon_Hard,
			SFX_Pylon_Splat,
			SFX_Pylon_Sticks,
			SFX_Magnet_Start,
			SFX_Fly_Start,
			SFX_Crash_Start,
			SFX_Unavailable,
			SFX_Explosion_1,
			SFX_Explosion_2,
			SFX_Explosion_3,
			SFX_Premium_Coin_Alarm,
			SFX_Tut_Left,
			SFX_Tut_Right,
			Count
		}


		private AudioManager()
		{
		}

		public static AudioManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new AudioManager();
				}

				return instance;
			}
		}

		public void InitAudio()
		{
			if ( soundFileChannels.Length != (byte)SoundFiles.Count )
			{
				Debug.LogError("Mismatch in sound files channels array and number of sound files.");
			}

			audioClips = new Dictionary<SoundFiles, AudioClip> ();

			// Paths come from enum names: SFX_Jump_2 loads Audio/Runner/SFX_Jump_2, and a missing
			// or non-clip asset is stored as null. GetNames includes Count, so a Count key is
			// added as well.
			for ( byte i = 0; i < Enum.GetNames(typeof(SoundFiles)).Length; ++i)
			{
				audioClips.Add( (SoundFiles)i,
                               Resources.Load( soundFilePath + (SoundFiles)i ) as AudioClip );
			}
			
			// GameObject.Find returns null if no active object has this name, and AddSoundChannel
			// then throws at environment.transform.
			GameObject environment = GameObject.Find("Environment");
			for (	byte i = 0; i < soundChannels.Length;	++i )
			{
				AddSoundChannel( (SoundChannel)i, environment );
			}

			// Read before the first play so the starting state follows the saved settings.
			playingBG = PlayerManager.Instance.PlayerSettings.SoundSettings;
			playingSFX = PlayerManager.Instance.PlayerSettings.SFXSettings;
			
			// Called with music off too: the file is recorded, so ToggleBG starts the menu music.
			PlayBackgroundMusic(SoundFiles.BGM_Main_Menu);

			environment = null;
		}

		/// <summary>
		/// Records the file and its length before PlayBG checks playingBG, so the choice survives
		/// while music is off; a null clip throws here.
		/// </summary>
		public void PlayBackgroundMusic( SoundFiles fileToPlay )
		{
			bgFile = fileToPlay;
			bgTimeLength = audioClips[fileToPlay].length;
			PlayBG(fileToPlay);
		}
		
		private void PlayBG(SoundFiles fileToPlay)
		{
			if ( playingBG )
			{
				AudioSource audioSource = GetSoundChannel(fileToPlay);

				audioSource.Stop();
				audioSource.clip = audioClips[fileToPlay];
				audioSource.Play();
				audioSource.loop = true;
			}
		}

		/// <summary>
		/// Does nothing while effects are off; the clip plays on the channel chosen by
		/// soundFileChannels, so SFX_Collect goes to SFXCoins.
		/// </summary>
		public void PlaySound( SoundFiles fileToPlay )
		{
			if ( playingSFX )
			{
				AudioSource audioSource = GetSoundChannel(fileToPlay);

				audioSource.Stop ();

				audioSource.PlayOneShot( audioClips[ fileToPlay ] );
			}
		}
		

		/// <summary>
		/// Stops the whole channel, not just this file: stopping SFX_Stink stops the
		/// SFXPlayerPowerupLoop source that SFX_FartLoop also uses. Runs even while effects are
		/// off.
		/// </summary>
		public void StopSound(SoundFiles file)
		{
			AudioSource audioSource = GetSoundChannel(file);

			audioSource.Stop();
		}
		
		/// <summary>
		/// Clip length in seconds, read from the clip InitAudio loaded.
		/// </summary>
		public float GetSoundDuration(SoundFiles file)
		{
			return audioClips[file].length;
		}

		/// <summary>
		/// Gates only later PlaySound calls; effects already playing keep going.
		/// </summary>
		public bool ToggleSFX()
		{
			playingSFX = 		( playingSFX ) ? false : true;
			PlayerManager.Instance.PlayerSettings.SFXSettings = playingSFX;
			return playingSFX;
		}

		/// <summary>
		/// Turning music on restarts the last file recorded by PlayBackgroundMusic; turning it off
		/// stops the BGM channel directly. Either way the new state is saved to the player
		/// settings.
		/// </summary>
		public bool ToggleBG()
		{
			if ( playingBG )
			{
				playingBG = false;
				AudioSource audioSource = soundChannels[ (int)SoundChannel.BGM ];
				audioSource.Stop();
			}
			else
			{
				playingBG = true;
				PlayBG(bgFile);
			}
			PlayerManager.Instance.PlayerSettings.SoundSettings = playingBG;
			return playingBG;
		}

		private AudioSource GetSoundChannel(SoundFiles file)
		{
			// Two lookups, file to channel and then channel to source: SFX_Collect gives SFXCoins,
			// index 2.
			return soundChannels[ (int)soundFileChannels[ (int)file ] ];
		}

		private void AddSoundChannel( SoundChannel channel, GameObject environment )
		{
			// Each channel gets its own GameObject named after the channel, such as SFXCoins,
			// parented to Environment.
			GameObject temp = new GameObject();
			temp.transform.parent = environment.transform;
			temp.name = Enum.GetName(typeof(SoundChannel), channel);
			soundChannels[ (int)channel ] = temp.AddComponent<AudioSource>();
		}
	}
}
