/*
 * Throttles repeated plays of one sound name and spreads them over two or three GameSound
 * instances, scaling each by the volume setting for its SoundType. Play accepts a request only if
 * enough time has passed since the last accepted one. It then hands the request to the first
 * instance with no loaded clip. CheckPlaying later starts any instance whose clip has finished
 * loading.
 */
using UnityEngine;
using System;


public class GameSoundGroup
{
	private string FileName = string.Empty;
	public string RelatedText = string.Empty;
	public string PartialFilename = string.Empty;

	private GameSound[] Sounds;
	
	private DateTime LastStartedPlay = DateTime.Now;
	private int NextPlayCutoff = 100;
	private int ExtraPlayCutoff = 0;
	private int ExtraPlayMaxCount = 0;
	private int NumberSinceLastPlay = 0;
	
	public GameSoundGroup(string FileName)
	{
		this.FileName = FileName;
		
		
		// Names starting with Shot or ShipExplode get three instances and a longer throttle based
		// on a count of suppressed requests.
		if(FileName.StartsWith("Shot") || FileName.StartsWith("ShipExplode")) 
		{
			Sounds = new GameSound[3];
			
			NextPlayCutoff = 75;
			ExtraPlayCutoff = 30;
			ExtraPlayMaxCount = 30;
		}
		else
		{
			Sounds = new GameSound[2];
		}

		for(int a=0; a<this.Sounds.Length; a++)
		{
			Sounds[a] = new GameSound(this.FileName);
		}
		
		switch (FileName)
		{
		case @"Sounds/NuclearExplosion3.ogg":
			NextPlayCutoff = 500;
			break;
		}
	}
	
	private bool CheckLastPlay()
	{
		int TotalMilliseconds = Convert.ToInt32((DateTime.Now - LastStartedPlay).TotalMilliseconds);
		// For a Shot group with no suppressed requests, the first test blocks plays within 75 +
		// 30*30 = 975 ms, plus a random -40 to 39 ms. Each suppressed request lowers that window
		// by 30 ms. Other groups wait only 100 ms plus the same jitter.
		if(ExtraPlayCutoff > 0 && ExtraPlayMaxCount > NumberSinceLastPlay && TotalMilliseconds < NextPlayCutoff + ((ExtraPlayMaxCount - NumberSinceLastPlay) * ExtraPlayCutoff) + Configuration.PermanentRandom.Next(-40, 40))
		{
			NumberSinceLastPlay++;
			return false;
		}
		else if(TotalMilliseconds < NextPlayCutoff + Configuration.PermanentRandom.Next(-40, 40))
		{
			NumberSinceLastPlay++;
			return false;
		}
		
		return true;
	}
	
	private void SetLastPlay()
	{
		LastStartedPlay = DateTime.Now;
		
		if(this.ExtraPlayMaxCount > 0)
		{
			// Subtracting 30 instead of zeroing carries a burst of suppressed requests past this
			// play; for example, 45 suppressed leaves 15.
			NumberSinceLastPlay -= ExtraPlayMaxCount;
		} 
		else
		{
			NumberSinceLastPlay = 0;
		}
		
		if(NumberSinceLastPlay < 0)
		{
			NumberSinceLastPlay = 0;
		}
	}
	
	public void Play(SoundType SoundType)
	{
		if(!CheckLastPlay())
		{
			return;
		}
		
		foreach(GameSound Sound in this.Sounds)
		{
			if(Sound.Clip == null)
			{
				Sound.VolumeToUse = this.GetVolume(SoundType);
				Sound.Play();
				SetLastPlay();
				break;
			}
		}
	}

	public void Play(SoundType SoundType, float Volume)
	{
		if(!CheckLastPlay())
		{
			return;
		}
		
		foreach(GameSound Sound in this.Sounds)
		{
			if(Sound.Clip == null)
			{
				Sound.VolumeToUse = this.GetVolume(SoundType) * Volume;
				Sound.Play();
				SetLastPlay();
				break;
			}
		}
	}

	private float GetVolume(SoundType Type)
	{
		switch (Type)
		{
			case SoundType.Explosion:
				return Game.Instance.GameSettings.EffectiveExplosionVolume;
			case SoundType.Interface:
				return Game.Instance.GameSettings.EffectiveInterfaceVolume;
			case SoundType.Voice:
				return Game.Instance.GameSettings.EffectiveVoiceVolume;
			case SoundType.Weapon:
				return Game.Instance.GameSettings.EffectiveWeaponVolume;
			case SoundType.ShipSounds:
				return Game.Instance.GameSettings.EffectiveShipSoundsVolume;
			case SoundType.Alerts:
				return Game.Instance.GameSettings.EffectiveAlertsVolume;
		}
		
		throw new Exception ("Unknown sound type!");
	}

	public void CheckPlaying()
	{
		foreach(GameSound Sound in this.Sounds)
		{
			if(Sound.Clip != null && !Sound.HasStartedPlaying)
			{
				Sound.Play();
			}
		}
	}
	
	public void Stop()
	{
		foreach(GameSound Sound in this.Sounds)
		{
			Sound.Stop();
		}
	}
}
