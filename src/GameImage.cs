/*
 * Tracks one image file and its Texture2D, loading it asynchronously through a static cache keyed
 * by name, and hands out one lazily built Material per shader type. QueueForLoading registers the
 * image in Game.Instance.LoadingGameImages. StartLoading runs a coroutine that reads the file
 * through WWW and stores the texture, or null on error, in LoadedTextures. CheckLoad then applies
 * the cached result through SetTexture, which swaps a failed load for a hot pink placeholder and
 * sets FailedToLoad so the image is not queued again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
/*
 * Used to keep track of loaded images (Texture2Ds)
 * and assign images to shaders for rendering
 * 
 */ 
public class GameImage
{
	public Texture2D Texture;
	public int Width;
	public int Height;
	public int ImageHalfSize;
	public int ImageSize;
	public string Filename = string.Empty;
	public string TextureLookupName = string.Empty;

	public bool IsCurrentlyLoading = false;

	public bool IsCustomTexture = false;
	public bool IsHighPriorityLoad = false;
	/// <summary>
	/// Side length of the placeholder texture used when a load fails; values below 2 fall back to
	/// 32.
	/// </summary>
	public int DesiredImageSize = -1;

	public bool FailedToLoad = false;

	/// <summary>
	/// The frames of one animation share a single array here, set by the animator that loads them.
	/// </summary>
	public GameImage[] RelatedImages;

	/// <summary>
	/// IDs come from the static NextID counter, so constructed images are numbered 1, 2, 3 and so
	/// on.
	/// </summary>
	public int ID = -1;
	private static int NextID = 1;
	public ShaderType PreferredShader = ShaderType.Normal;

	/// <summary>
	/// Shared by all instances; a key present with a null value marks a file that failed to load.
	/// </summary>
	public static Dictionary<string, Texture2D> LoadedTextures = new Dictionary<string, Texture2D>();

	public GameImage(string TextureLookupName, bool IsRaw)
	{
		// For the name "Ship", a non-raw image reads Images/Ship.png and a raw one reads Ship.png,
		// both under Configuration.CurrentDirectory.
		this.Filename = (IsRaw ? string.Empty : "Images/") + TextureLookupName + ".png";
		this.TextureLookupName = TextureLookupName;
		this.ID = NextID;
		NextID++;
	}

	public GameImage(Texture2D Tex)
	{
		this.IsCustomTexture  = true;
		SetTexture(Tex);
		this.ID = NextID;
		NextID++;
	}

	public void QueueForLoading()
	{
		if(Texture != null || TextureLookupName == string.Empty || FailedToLoad)
		{
			return;
		}
		
		if(LoadedTextures.ContainsKey(TextureLookupName))
		{
			SetTexture(LoadedTextures[TextureLookupName]);
			return;
		}
		
		// Another GameImage with the same name is already queued, so the dictionary keeps one
		// entry per name.
		if(Game.Instance.LoadingGameImages.ContainsKey(TextureLookupName))
		{
			return;
		}
		
		if(IsCurrentlyLoading)
		{
			return;
		}
				
		Game.Instance.LoadingGameImages[TextureLookupName] = this;

	}
	
	/// <summary>
	/// Returns true once it has tried to start the coroutine. It returns false when the image is
	/// already loaded, unnamed, already cached (the cache is applied through CheckLoad), already
	/// loading, or when 12 WWW requests are in flight.
	/// </summary>
	public bool StartLoading()
	{
		if(this.Texture != null || this.TextureLookupName == string.Empty)
		{
			return false;
		}
		
		if(LoadedTextures.ContainsKey(TextureLookupName))
		{
			CheckLoad();
			return false;
		}

		if(IsCurrentlyLoading)
		{
			return false;
		}

		if(Game.Instance.inProgressWWWs.Count >= 12)
		{
			return false;
		} 

		try {
			MainCameraLogic.Instance.StartCoroutine(LoadTextureFromFileAsyncInner(this.Filename, this.TextureLookupName));  
			this.IsCurrentlyLoading = true;
		}
		catch {
		}

		return true;
	}

	IEnumerator LoadTextureFromFileAsyncInner(string Filename, string TextureLookupName)
	{ 
 		string path = "file://" + Configuration.CurrentDirectory + Filename; 

		Texture2D tex = null;

		using(WWW w = new WWW(path)) 
		{
			// Registering the request counts it against the limit of 12 checked by StartLoading
			// and GameSound.LoadForPlay until it is removed below.
			Game.Instance.inProgressWWWs.Add(w);
			yield return w;

			if(w.error == null)
			{
				tex = w.texture;
				
				tex.filterMode = FilterMode.Bilinear;
				tex.mipMapBias = -0.5f;
				tex.anisoLevel = 0;
				tex.wrapMode = TextureWrapMode.Clamp;
				LoadedTextures[TextureLookupName] = tex;
			}
			else
			{
				// Storing null still marks the name as finished, so CheckLoad goes ahead and
				// SetTexture puts in the placeholder.
				LoadedTextures[TextureLookupName] = null;
			}

			Game.Instance.inProgressWWWs.Remove(w);
		}
	}

	/// <summary>
	/// Polls the static cache. It returns true once a real or placeholder texture is set, and
	/// clears IsCurrentlyLoading at that point.
	/// </summary>
	public bool CheckLoad()
	{
		if(this.Texture != null)
		{
			return true;
		}

		if(LoadedTextures.ContainsKey(TextureLookupName))
		{
			SetTexture(LoadedTextures[TextureLookupName]);
			this.IsCurrentlyLoading = false;
			return true;
		}

		return false;
	}

	private void SetTexture(Texture2D Tex)
	{
		Texture = Tex;

		if(this.Texture == null)
		{
			this.FailedToLoad = true;
			int ImageSize = this.DesiredImageSize >= 2 ? this.DesiredImageSize : 32;
			this.Texture = ColorMath.CreateColoredTexture(ImageSize, ImageSize, ColorMath.HotPink, false);
		}
		else
		{
			this.FailedToLoad = false;
		}

		// ImageSize follows the width only: a texture 64 pixels wide gives ImageSize 64 and
		// ImageHalfSize 32.
		this.Width = Texture.width;
		this.Height = Texture.height;
		this.ImageSize = Width;
		this.ImageHalfSize = this.ImageSize >> 1;
	}

	private Material matAdditive;
	private Material matAdditiveDouble;
	private Material matExperimental;
	private Material matInverseAdditive;
	private Material matMultiplicative;
	private Material matNormal;
	private Material matPartialBlend;

	/// <summary>
	/// Each shader type gets one Material, built on first request from the matching Game.Instance
	/// shader and reused after that. The material keeps the Texture it was built with. Returns null
	/// until a texture is set.
	/// </summary>
	public Material GetMaterial(ShaderType ShaderType)
	{
		if(this.Texture == null)
		{
			return null;
		}

		switch(ShaderType)
		{
		case ShaderType.Additive:
			if(this.matAdditive == null)
			{
				matAdditive = new Material(Game.Instance.ssAdditive);
				matAdditive.mainTexture = Texture;
			}
			return matAdditive;
		case ShaderType.AdditiveDouble:
			if(this.matAdditiveDouble == null)
			{
				matAdditiveDouble = new Material(Game.Instance.ssAdditiveDouble);
				matAdditiveDouble.mainTexture = Texture;
			}
			return matAdditiveDouble;
		case ShaderType.Experimental:
			if(this.matExperimental == null)
			{
				matExperimental = new Material(Game.Instance.ssExperimental);
				matExperimental.mainTexture = Texture;
			}
			return matExperimental;
		case ShaderType.InverseAdditive:
			if(this.matInverseAdditive == null)
			{
				matInverseAdditive = new Material(Game.Instance.ssInverseAdditive);
				matInverseAdditive.mainTexture = Texture;
			}
			return matInverseAdditive;
		case ShaderType.Multiplicative:
			if(this.matMultiplicative == null)
			{
				matMultiplicative = new Material(Game.Instance.ssMultiplicative);
				matMultiplicative.mainTexture = Texture;
			}
			return matMultiplicative;
		case ShaderType.Normal:
			if(this.matNormal == null)
			{
				matNormal = new Material(Game.Instance.ssNormal);
				matNormal.mainTexture = Texture;
			}
			return matNormal;
		case ShaderType.PartialBlend:
			if(this.matPartialBlend == null)
			{
				matPartialBlend = new Material(Game.Instance.ssPartialBlend);
				matPartialBlend.mainTexture = Texture;
			}
			return matPartialBlend;
		default:
			throw new Exception("ShaderType " + ShaderType +" not defined for GetMaterial!");
		}
	}
}
