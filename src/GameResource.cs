/*
 * Loads text, textures and asset bundles over WWW through three separate FIFO queues owned by one
 * lazily created component that persists across scenes. Callers enqueue a request with a Load
 * method. Each frame, Update starts a coroutine for the head of any queue whose ready flag is set,
 * so each queue has at most one download in flight. The coroutine leaves the head in place while
 * it works and dequeues it at the end: a success is dropped, and a failure is moved to the back to
 * be tried after the others.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;

public class GameResource : MonoBehaviour {
	#region Singleton
	private static GameResource _api;
	
	/// <summary>
	/// Creates the host GameObject, its queues and the ready flags on first access;
	/// DontDestroyOnLoad keeps pending downloads alive across scene loads.
	/// </summary>
	public static GameResource Api {
		get {
			if (_api == null) {
				var resourceObj = new GameObject();
				resourceObj.name = "Resource";
				DontDestroyOnLoad(resourceObj);
				_api = resourceObj.AddComponent<GameResource>();
				
				_api._queueText = new Queue<ResourceTextData>();
				_api._queueBundle = new Queue<ResourceBundleData>();
				_api._queueTexture = new Queue<ResourceTextureData>();
				
				_api._isTextReady = _api._isBundleReady = _api._isTextureReady = true;
			}
			return _api;
		}
	}
	
	/// <summary>
	/// Clears the static reference, so the next Api access builds a new component, and empties this
	/// instance's queues.
	/// </summary>
	public void Reset() {
		_api = null;
		
		//clean queue
		if (_queueText.Count > 0) {
			_queueText.Clear();
		}
		
		if (_queueTexture.Count > 0) {
			_queueTexture.Clear();
		}
		
		if (_queueBundle.Count > 0) {
			_queueBundle.Clear();
		}
	}
	#endregion
	
	public WWW WwwText, WwwTexture, WwwBundle;
	public GString Status;
	
	private Queue<ResourceTextData> _queueText;
	private Queue<ResourceTextureData> _queueTexture;
	private Queue<ResourceBundleData> _queueBundle;
	/// <summary>
	/// A flag is true when its queue has no coroutine running; Update clears it before starting
	/// one, and the coroutine sets it back as its last step.
	/// </summary>
	private bool _isTextReady, _isTextureReady, _isBundleReady;
	
	void Update() {
		if (_isTextReady && _queueText.Count > 0) {
			_isTextReady = false;
			// Peek, not Dequeue: the coroutine removes or rotates the head itself once the outcome
			// is known.
			StartCoroutine(WwwTextFile(_queueText.Peek()));
		}
		
		if (_isTextureReady && _queueTexture.Count > 0) {
			_isTextureReady = false;
			StartCoroutine(WwwTextureFile(_queueTexture.Peek()));
		}
		
		if (_isBundleReady && _queueBundle.Count > 0) {
			_isBundleReady = false;
			StartCoroutine(WwwBundleFile(_queueBundle.Peek()));
		}
	}
	
	public void LoadTextFile(string url, Action<string> onComplete) {
		var data = new ResourceTextData(url, onComplete);
		_queueText.Enqueue(data);
	}
		
	public void LoadBundleFile(string url, int version, Action<AssetBundle> onComplete) {
		var data = new ResourceBundleData(url, version, null, onComplete);
		_queueBundle.Enqueue(data);
	}
	
	public void LoadBundleFile(string url, int version, Action<float> onProcess, Action<AssetBundle> onComplete) {
		var data = new ResourceBundleData(url, version, onProcess, onComplete);
		_queueBundle.Enqueue(data);
	}
	
	/// <summary>
	/// Enqueues one entry per pair, with the key as url and the value as version, all sharing the
	/// same callbacks; {"a":1,"b":2} yields two downloads, and onComplete runs once for each
	/// bundle.
	/// </summary>
	public void LoadBundleFile(Dictionary<string, int> urls, Action<float> onProcess, Action<AssetBundle> onComplete) {
		foreach (var url in urls) {
			var data = new ResourceBundleData(url.Key, url.Value, onProcess, onComplete);
			_queueBundle.Enqueue(data);
		}
	}
	
	public void LoadBundleFile(string url, int version, Action<float> onProcess, Action<AssetBundle> onComplete, bool autoUnloadBundleAfterUse) {
		var data = new ResourceBundleData(url, version, onProcess, autoUnloadBundleAfterUse, onComplete);
		_queueBundle.Enqueue(data);
	}
	
	public void LoadTextureFile(string url, Action<Texture> onComplete) {
		var data = new ResourceTextureData(url, onComplete);
		_queueTexture.Enqueue(data);
	}
	
	public void LoadTextureFile(string url, Action<Texture, string> onCompleteWithUrl) {
		var data = new ResourceTextureData(url, onCompleteWithUrl);
		_queueTexture.Enqueue(data);
	}
	
	IEnumerator WwwBundleFile(ResourceBundleData data) {
 	    // Waits until Unity's bundle cache can be used before asking it for a bundle.
 	    while (!Caching.ready)
 	        yield return null;
	  
		// With the same url and version, a bundle already in the cache is loaded from it; a new
		// version downloads again.
		WwwBundle = WWW.LoadFromCacheOrDownload(data.ResourceUrl, data.BundleVersion);
		
		while (!WwwBundle.isDone) {
			if (data.OnProgress != null) {
				data.OnProgress(WwwBundle.progress);
			}
			yield return null;
		}
		
		yield return WwwBundle;
		if (WwwBundle.error != null) {
			Debug.LogError("Download " + WwwBundle.url + " error::" + WwwBundle.error);
			// Releases whatever bundle was produced before the entry is rotated, passing false so
			// objects already loaded from it stay in memory.
			AssetBundle failedBundle = WwwBundle.assetBundle;
			if (failedBundle != null) {
				failedBundle.Unload(false);
			}
			// The head is the data this coroutine was started with, so the failed request goes to
			// the back of the queue and will be retried.
			ResourceBundleData head = _queueBundle.Dequeue();
			_queueBundle.Enqueue(head);
			WwwBundle.Dispose();
		} else {
			if (data.Oncomplete != null) {
				AssetBundle ab = WwwBundle.assetBundle;
				// Exceptions from the callback and from the unload are swallowed, so the coroutine
				// still reaches Dequeue and resets the flag instead of stopping and leaving the
				// queue stalled.
				try {
					data.Oncomplete(ab);
				} catch (Exception) {
				}
				
				if (data.autoUnloadBundleAfterUse) {
					try {
						GameController.SafeUnloadBundle(ab);
					} catch (Exception) {
					}
				}
			}
			WwwBundle.Dispose();
			_queueBundle.Dequeue();
		}
		
		_isBundleReady = true;
	}
	
	IEnumerator WwwTextFile(ResourceTextData data) {
		WwwText = new WWW(data.ResourceUrl);
		yield return WwwText;
		
		// A failed text request is rotated to the back; on success the text goes to the callback
		// before the entry is removed.
		if (WwwText.error != null) {
			ResourceTextData head = _queueText.Dequeue();
			_queueText.Enqueue(head);
		} else {
			if (data.Oncomplete != null) {
				data.Oncomplete(WwwText.text);
			}
			_queueText.Dequeue();
		}
		WwwText.Dispose();
		
		_isTextReady = true;
	}
	
	IEnumerator WwwTextureFile(ResourceTextureData data) {
		string fileName = Utils.EncryptMd5(data.ResourceUrl);
		// The cache file name is built from the url through Utils.EncryptMd5 plus a .jpg suffix,
		// so later loads of that url read the file instead.
		string path = Application.persistentDataPath + "/" + fileName + ".jpg";
		
		string url = string.Empty;
		
		bool isAvaiable = File.Exists(path);
		if (isAvaiable) {			
			// The file URL of the path as the platform writes it (file:///C:/... or file:///data/...).
			url = new Uri(path).AbsoluteUri;
		} else {
			url = data.ResourceUrl;
		}

		WwwTexture = new WWW(url);
		yield return WwwTexture;
		
		if (WwwTexture.error != null) {
			//skip resource does not avaiable!
			if (WwwTexture.error.Contains("404") || WwwTexture.error.ToLower().Contains("filenotfound")) {
				_queueTexture.Dequeue();	
			} else {
				ResourceTextureData head = _queueTexture.Dequeue();
				_queueTexture.Enqueue(head);					
			}
		} else {
			// Each read of WWW.texture makes a new texture, so it is read once.
			Texture2D texture = WwwTexture.texture;
			// Only a texture fetched from the network is written to the cache; one read from the
			// cache file is not rewritten.
			if (!isAvaiable) {
				byte[] bytes = texture.EncodeToJPG();
				File.WriteAllBytes(path, bytes);
			}

			if (data.Oncomplete != null) {
				data.Oncomplete(texture);				
			}
			
			if (data.OnCompleteWithUrl != null) {
				data.OnCompleteWithUrl(texture, data.ResourceUrl);
			}
			_queueTexture.Dequeue();
		}
		
		_isTextureReady = true;
	}
}

public class ResourceBundleData {
	public string ResourceUrl;
	public int BundleVersion;
	public Action<float> OnProgress;
	public Action<AssetBundle> Oncomplete;
	public bool autoUnloadBundleAfterUse = false;
	
	/// <summary>
	/// Adding a delegate to a null field just assigns it; the null checks leave a field null when
	/// no callback is given, and the coroutine tests for that before calling.
	/// </summary>
	public ResourceBundleData(string url, int version, Action<float> onProgress, Action<AssetBundle> onComplete = null) {
		ResourceUrl = url;
		BundleVersion = version;
		if (onProgress != null) {
			OnProgress += onProgress;
		}
		
		if (onComplete != null) {
			Oncomplete += onComplete;
		}
	}

	public ResourceBundleData(string url, int version, Action<float> onProgress, bool autoUnloadBundleAfterUse, Action<AssetBundle> onComplete = null) {
		ResourceUrl = url;
		BundleVersion = version;
		this.autoUnloadBundleAfterUse = autoUnloadBundleAfterUse;
		if (onProgress != null) {
			OnProgress += onProgress;
		}
		
		if (onComplete != null) {
			Oncomplete += onComplete;
		}
	}
}

public class ResourceTextData {
	public string ResourceUrl;
	public Action<string> Oncomplete;
	
	public ResourceTextData(string url, Action<string> onComplete) {
		ResourceUrl = url;
		Oncomplete += onComplete;
	}
}

public class ResourceTextureData {
	public string ResourceUrl;
	public Action<Texture> Oncomplete;
	public Action<Texture, string> OnCompleteWithUrl;
	/// <summary>
	/// At most one of the two callback fields is set, depending on which constructor is used.
	/// </summary>
	public ResourceTextureData(string url, Action<Texture> onComplete) {
		ResourceUrl = url;
		Oncomplete += onComplete;
	}
	
	public ResourceTextureData(string url, Action<Texture, string> onComplete) {
		ResourceUrl = url;
		OnCompleteWithUrl += onComplete;
	}
}
