/*
 * Wraps one music track loaded through WWW from an .ogg path, with its own AudioSource object, a
 * fade-in, and tracking of pause and finish. Each EnsurePlaying call raises the fade, applies the
 * volume and starts or resumes playback. It sets HasFinishedPlaying once a started, unpaused
 * source has stopped. Destroy releases the WWW request, clip, source and object.
 */
using UnityEngine;
using System;

public class GameMusic
{
	public string PartialFilename = string.Empty;
	public string FullFilename = string.Empty;

	public AudioClip Clip;
	public GameObject SourceObject;
	public AudioSource Source;
	public WWW www;


	public float FadeInPercent = 0f;
	public float FadeInIncrement = 0f;
	
	public bool HasStartedPlaying = false;
	
	public bool HasFinishedPlaying = false;
	
	public MusicType MusicType;

	public GameMusic(string FullFilename, MusicType MusicType, float FadeInPercent, float FadeInIncrement)
	{
		this.FullFilename = FullFilename;
		this.MusicType = MusicType;

		// Strips the game directory and extension: CurrentDirectory + "Music/Theme.ogg" becomes
		// "Music/Theme".
		this.PartialFilename = FullFilename.Replace(Configuration.CurrentDirectory, string.Empty).Replace(".ogg", string.Empty);

		this.FadeInPercent = FadeInPercent;
		this.FadeInIncrement = FadeInIncrement;

		www = new WWW("file://" + FullFilename);
		Game.Instance.inProgressWWWs.Add(www);
		
		if(www.error == string.Empty || www.error == null)
		{
			Clip = www.audioClip;
			SourceObject = (GameObject) GameObject.Instantiate(Game.Instance.audioObj);
			Game.Instance.audioObjects.Add(SourceObject);
			
			Source = (AudioSource)SourceObject.GetComponent("AudioSource");
			Source.clip = Clip;
			Source.priority = 0;
			// Priority 0 is Unity's highest, and panLevel 0 makes the source play as a 2D sound.
			Source.panLevel = 0f;
		}
		else
		{
			if(www == null)
			{
				Debug.Log("Null WWW: file://" + FullFilename);
			}
			else
			{
				Debug.Log(www.error);
				Destroy();
			}
		}
	}
	
	private bool CheckBeforeUse()
	{
		return Source != null && Source.clip != null && Source.clip.isReadyToPlay;
	}
	
	/// <summary>
	/// With an increment of 0.25 starting from 0, four calls reach 1; a step that would pass 1 is
	/// clamped to 1.
	/// </summary>
	public void IncrementFadeIn()
	{
		if(this.FadeInPercent >= 1)
		{
			return;
		}
		
		this.FadeInPercent += FadeInIncrement;
		
		if(this.FadeInPercent > 1)
		{
			this.FadeInPercent = 1;
		}
	}

	public void EnsurePlaying()
	{
		if(!CheckBeforeUse())
		{
			return;
		}
		
		IncrementFadeIn();
		SetVolume();
		
		Source.loop = false;

		// While the track is started and not paused, only completion is checked. After Pause,
		// isPaused lets the next call resume the track with Play.
		if(HasStartedPlaying && !isPaused)
		{
			if(!Source.isPlaying)
			{
				HasFinishedPlaying = true;
			}
			return;
		}
		
		isPaused = false;
		
		HasStartedPlaying = true;
		
		if(!Source.isPlaying) {
			Source.Play();
		}
	}
	
	public void SetVolume()
	{
		float Volume = 0;
		
		if(FadeInPercent >= 1)
		{
			Volume = Game.Instance.GameSettings.EffectiveMusicVolume;
		}
		else
		{
			Volume = Game.Instance.GameSettings.EffectiveMusicVolume * FadeInPercent;
		}
		
		if(Source.volume != Volume)
		{
			Source.volume = Volume;
		}
	}

	private bool isPaused = false;
	/// <summary>
	/// The given fade value is stored even when nothing is playing, so a later EnsurePlaying fades
	/// in from that value.
	/// </summary>
	public void Pause(float FadeInPercent)
	{
		this.FadeInPercent = FadeInPercent;
		
		if(!CheckBeforeUse())
		{
			return;
		}
		
		if(!Source.isPlaying)
		{
			return;
		}
		
		SetVolume();
		
		isPaused = true;
		
		Source.Pause();
	}
	
	public void Stop()
	{
		if(!CheckBeforeUse())
		{
			return;
		}
		
		if(!Source.isPlaying)
		{
			return;
		}

		Source.Stop();
	}
	
	public void Destroy()
	{
		try
		{
			Stop();
		} 
		catch {
		}

		if(www != null)
		{
			try {
				www.Dispose();
			}
			catch {
			}

			Game.Instance.inProgressWWWs.Remove(www);
			www = null;
		}

		if(Clip != null)
		{
			GameObject.Destroy(Clip);
			Clip = null;
		}
		
		if(Source != null)
		{
			GameObject.Destroy(Source);
			Source = null;
		}
		
		if(SourceObject != null)
		{
			Game.Instance.audioObjects.Remove(SourceObject);
			GameObject.Destroy(SourceObject);
			SourceObject = null;
		}
	}
}
