/*
 * Loads one sound file from Sounds/<name>.ogg on demand and plays it through an AudioSource
 * borrowed from the GameSoundObject pool. Play first needs a pool player, then starts the load,
 * and only plays once the clip is ready; otherwise GameSoundGroup.CheckPlaying retries it later.
 * Destroy frees the WWW and the clip, so the next play loads the file again.
 */
using UnityEngine;
using System;
using System.IO;

public class GameSound
{
	public AudioClip Clip;
	public WWW www;
	private string FileName = string.Empty;

	public GameSoundObject SoundPlayer;
	public bool HasStartedPlaying;
	public float VolumeToUse;

	public GameSound(String FileName)
	{
		this.FileName = FileName;
	}
	
	public void LoadForPlay()
	{
		if(this.Clip != null || this.www != null || this.FileName == string.Empty)
		{
			return;
		}

		// Shares the limit of 12 in-flight WWW requests with GameImage; the load is tried again on
		// a later Play.
		if(Game.Instance.inProgressWWWs.Count >= 12)
		{
			return;
		}

		string path = "file://" + Configuration.CurrentDirectory + "Sounds/" + FileName + ".ogg";
		
		try {
			this.www = new WWW(path);
			Game.Instance.inProgressWWWs.Add(www);
		}
		catch (Exception e)
		{
			// Failures are appended with a timestamp to SoundErrors.txt in the local application
			// data folder.
			File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "SoundErrors.txt", DateTime.Now +
			                   "\n-----------------------------------LoadForPlay Error-----------------------------------" +
			                   e.ToString() + "\n");
			return;
		}
		
		if(www != null && (www.error == string.Empty || www.error == null))
		{
			Clip = www.audioClip;
		}
		else
		{
			if(www == null)
			{
				Debug.Log("Null WWW: " + path);
			}
			else
			{
				Debug.Log(www.error + " (" + path + ")");
				File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "SoundErrors.txt", DateTime.Now +
				                   "\n-----------------------------------Loader Error-----------------------------------" +
				                   www.error + " (" + path + ")\n");
				Destroy();
			}
		}
	}

	private bool CheckBeforePlay()
	{
		if(Clip == null)
		{
			return false;
		}

		return Clip.isReadyToPlay;
	}

	public void Play()
	{
		if(SoundPlayer != null)
		{
			// A player still sounding this clip is left alone; otherwise the same player is
			// reused.
			if(SoundPlayer.IsPlaying && HasStartedPlaying)
			{
				return;
			}
		}
		else
		{
			GameSoundObject.LoadSoundObjectFromPool(this);
			
			if(SoundPlayer == null)
			{
				return;
			}
		}

		LoadForPlay();

		if(!CheckBeforePlay())
		{
			return;
		}

		this.HasStartedPlaying = true;
		SoundPlayer.source.clip = Clip;
		SoundPlayer.SetVolume(this.VolumeToUse);
		SoundPlayer.Play();
	}
	
	public void Stop()
	{
		if(SoundPlayer == null)
		{
			return;
		}
		
		SoundPlayer.Stop();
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
	}
}
