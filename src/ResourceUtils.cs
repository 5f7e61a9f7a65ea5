/*
 * Extension methods that show a texture downloaded from a url on a RawImage or a SpriteRenderer.
 * Each call clears the target, records a pending entry in one shared static list, and asks
 * GameResource for the texture with a callback that receives the url. When a texture arrives,
 * every pending entry with that url is filled and removed.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public static class ResourceUtils {
	//create cache pool
	private static List<object> _queue = new List<object>();
	
	
	public static void SetTextureFromUrl(this UnityEngine.UI.RawImage source, string url) {
		source.texture = null;
		
		//add to queue
		RawImageData data = new RawImageData(url, source);
		
		// An older pending entry for the same target is dropped, whatever its url, so each object
		// keeps only one entry and shows the url it was given last.
		for (int i = 0; i < _queue.Count; i++) {
			if (_queue[i] is RawImageData) {
				RawImageData rawData = (RawImageData)_queue[i];
				if (rawData.SourceTarget == data.SourceTarget) {
					_queue.RemoveAt(i);
					i--;
				}
			}
		}
		
		_queue.Add(data);
		
		// Each call starts its own download, even when another entry already waits for the same
		// url.
		GameResource.Api.LoadTextureFile(url, OnLoadTextureComplete);
	}
	
	public static void SetTextureFromUrl(this SpriteRenderer source, string url) {
		source.sprite = null;
		
		//add to queue
		SpriteData data = new SpriteData(url, source);
		
		// As for RawImage, an older pending entry for the same target is dropped.
		_queue.RemoveAll(o => o is SpriteData && ((SpriteData)o).SourceTarget == source);
		_queue.Add(data);
		
		GameResource.Api.LoadTextureFile(url, OnLoadTextureComplete);	
	}
	
	public static void SetTextureFromUrl(this SpriteRenderer source, string url, float pixelInUnit) {
		source.sprite = null;
		
		//add to queue
		SpriteData data = new SpriteData(url, source, pixelInUnit);
		
		_queue.RemoveAll(o => o is SpriteData && ((SpriteData)o).SourceTarget == source);
		_queue.Add(data);
		
		GameResource.Api.LoadTextureFile(url, OnLoadTextureComplete);	
	}
	
	/// <summary>
	/// Matching is by url only. The first download of a url to finish serves all entries waiting
	/// for it, and later ones for that url find nothing left. The index steps back after each
	/// removal so the next entry is not skipped. For one fixed url, the image set is then replaced
	/// by the bundled MyIsland/ava_sm resource.
	/// </summary>
	private static void OnLoadTextureComplete(Texture texture, string url) {
		for (int i = 0; i < _queue.Count; i++) {
			if (_queue[i] is RawImageData) {
				RawImageData data = (RawImageData)_queue[i];
				if (data.ResourceUrl.Equals(url)) {
					// A target destroyed while its download was pending (a scene change) is only dropped.
					if (data.SourceTarget != null) {
						data.SourceTarget.texture = texture;
					}
					_queue.RemoveAt(i);
					i--;
				}
				if (data.ResourceUrl == "https://graph.facebook.com//picture?type=square" && data.SourceTarget != null) {
					Texture ava = Resources.Load<Texture>("MyIsland/ava_sm");					
					data.SourceTarget.texture = ava;
				}
			} else if (_queue[i] is SpriteData) {
				SpriteData data = (SpriteData)_queue[i];
				if (data.ResourceUrl.Equals(url)) {					
					if (data.SourceTarget != null) {
						// The sprite covers the whole texture with its pivot at the centre;
						// PixelPerUnit is 100 unless given.
						data.SourceTarget.sprite = Sprite.Create((Texture2D)texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), data.PixelPerUnit);
					}
					
					_queue.RemoveAt(i);
					i--;
					
					if (data.ResourceUrl == "https://graph.facebook.com//picture?type=square" && data.SourceTarget != null) {
						Sprite ava = Resources.Load<Sprite>("MyIsland/ava_sm");					
						data.SourceTarget.sprite = ava;
					}
				}
			}
		}
	}
}

public class RawImageData {
	public string ResourceUrl;
	public UnityEngine.UI.RawImage SourceTarget;
	
	public RawImageData(string url, UnityEngine.UI.RawImage target) {
		ResourceUrl = url;
		SourceTarget = target;
	}
	
	public string GetName() {
		// Joins the url with the instance id of the target's GameObject.
		return ResourceUrl + SourceTarget.gameObject.GetInstanceID();
	}
}

public class SpriteData {
	public string ResourceUrl;
	public SpriteRenderer SourceTarget;
	public float PixelPerUnit;
	
	public SpriteData(string url, SpriteRenderer target, float pixelPerUnit) {
		ResourceUrl = url;
		SourceTarget = target;
		PixelPerUnit = pixelPerUnit;
	}
	public SpriteData(string url, SpriteRenderer target) {
		ResourceUrl = url;
		SourceTarget = target;
		PixelPerUnit = 100.0f;
	}
}
