/*
 * Keeps a fixed pool of 15 AudioSource objects that GameSound instances borrow to play clips.
 * LoadSoundObjectFromPool grants a player only to the first request since the last
 * CheckSoundPoolPerFrame call. CheckSoundPoolPerFrame resets that count, frees at most one
 * finished player per call by destroying its sound's loaded data, and then lets every sound group
 * start clips that have finished loading. Initialize must run before any request, because the pool
 * loop reads every slot without a null check.
 */
using UnityEngine;

public class GameSoundObject
{
	private static GameSoundObject[] SoundObjectPool = new GameSoundObject[15];
	public static int AttemptedSoundsThisFrame = 0;
	public static int AttemptedSoundsLastFrame = 0;
	
	private GameSound currentSound;
	private GameObject sourceObject;
	public AudioSource source;
	private static bool WasOffsetLeft = false;

	public static void LoadSoundObjectFromPool(GameSound GS)
	{
		GS.SoundPlayer = null;

		AttemptedSoundsThisFrame++;

		// Every request is counted, so later requests before the next reset leave GS without a
		// player.
		if(AttemptedSoundsThisFrame > 1)
		{
			return;
		}

		GameSoundObject SoundPlayer = null;
		
		for(int a=0; a<SoundObjectPool.Length; a++)
		{
			SoundPlayer = SoundObjectPool[a];

			if(SoundPlayer.currentSound == null)
			{
				SoundPlayer.currentSound = GS;
				SoundPlayer.currentSound.SoundPlayer = SoundPlayer;
				return;
			}
		}
	}

	public static void Initialize()
	{
		for(int a=0; a<SoundObjectPool.Length; a++)
		{
			SoundObjectPool[a] = new GameSoundObject();
		}
	}

	public GameSoundObject()
	{
		this.sourceObject = (GameObject) GameObject.Instantiate(Game.Instance.audioObj);
		Game.Instance.audioObjects.Add(this.sourceObject);
		
		this.source = (AudioSource)this.sourceObject.GetComponent("AudioSource");
		this.source.panLevel = 0f;
		// 256 is Unity's lowest priority, below music at 0. Successive objects alternate pan
		// between -0.8 and 0.8, starting with -0.8.
		this.source.priority = 256;
					 
		if(WasOffsetLeft)
		{
			this.source.pan = 0.8f;
		}
		else
		{
			this.source.pan = -0.8f;
		}

		WasOffsetLeft = !WasOffsetLeft;
	}

	public static void CheckSoundPoolPerFrame()
	{
		AttemptedSoundsLastFrame = AttemptedSoundsThisFrame;
		AttemptedSoundsThisFrame = 0;

		GameSoundObject SoundPlayer = null;
		int RemovedCount = 0;
		for(int a=0; a<SoundObjectPool.Length; a++)
		{
			SoundPlayer = SoundObjectPool[a];
			
			if(SoundPlayer != null && SoundPlayer.currentSound != null)
			{
				if(SoundPlayer.source.loop)
				{
					SoundPlayer.source.loop = false;
				}

				if(RemovedCount == 0 && !SoundPlayer.source.isPlaying && SoundPlayer.currentSound.HasStartedPlaying)
				{
					RemovedCount++;
					SoundPlayer.currentSound.SoundPlayer = null;
					SoundPlayer.source.clip = null;
					SoundPlayer.currentSound.Destroy();
					SoundPlayer.currentSound.HasStartedPlaying = false;
					SoundPlayer.currentSound = null;
				}
			}
		}

		foreach(GameSoundGroup Group in Game.Instance.Sounds.Values)
		{
			Group.CheckPlaying();
		}
	}
	
	public bool IsPlaying
	{
		get 
		{
			return this.source.isPlaying;
		}
	}
	public void SetVolume(float NewVolume)
	{
		this.source.volume = NewVolume;
	}
	
	public void Play()
	{
		this.source.loop = false;
		this.source.Play();
	}
	
	public void Stop()
	{
		this.source.Stop();
	}
}
