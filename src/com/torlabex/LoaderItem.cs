using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.torlabex
{
    public enum LoaderType
    {
        Text,
        Texture2D,
        AudioClip,
        Binary,
        AssetBundle
    }

    /// <summary>
    /// One request of the Loader queue: construct starts the WWW, and the Dispatch methods pass
    /// progress, the loaded data or the error to the listeners.
    /// </summary>
    public class LoaderItem
    {
        public WWW www;
        public LoaderType type;
        public int index;
        public string _wwwURL;
        /// <summary>
        /// A WWWForm to post, the version and crc of an asset bundle, or null.
        /// </summary>
        public object _wwwData;
        public int _bytesLoaded;
        public int _bytesTotal;
        /// <summary>
        /// The loaded data as its type gives it (string, Texture2D, byte[], AssetBundle).
        /// </summary>
        public object rawData;

        public Action<float, LoaderItem> _onProgress;
        public Action<object, LoaderItem> _onCompleteInternal;
        public Action<object, LoaderItem> _onError;

        public void construct()
        {
            if (this.type == LoaderType.AssetBundle)
            {
                this.www = WWW.LoadFromCacheOrDownload(this._wwwURL, (int)((Dictionary<string, object>)this._wwwData)["version"]);
            }
            else if (this._wwwData is WWWForm)
            {
                this.www = new WWW(this._wwwURL, (WWWForm)this._wwwData);
            }
            else
            {
                this.www = new WWW(this._wwwURL);
            }
        }

        /// <summary>
        /// The total is estimated from the bytes so far and the progress (0 before any progress).
        /// </summary>
        public void DispatchProgress()
        {
            this._bytesLoaded = this.www.bytesDownloaded;
            this._bytesTotal = this.www.progress > 0 ? Mathf.RoundToInt(this._bytesLoaded / this.www.progress) : 0;
            if (this._onProgress != null)
            {
                this._onProgress(this.www.progress, this);
            }
        }

        public void DispatchComplete()
        {
            switch (this.type)
            {
                case LoaderType.Text:
                    this.rawData = this.www.text;
                    break;
                case LoaderType.Texture2D:
                    this.rawData = this.www.texture;
                    break;
                case LoaderType.Binary:
                    this.rawData = this.www.bytes;
                    break;
                case LoaderType.AssetBundle:
                    this.rawData = this.www.assetBundle;
                    break;
            }
            if (this._onCompleteInternal != null)
            {
                this._onCompleteInternal(this.rawData, this);
            }
        }

        public void DispatchError(object error)
        {
            if (this._onError != null)
            {
                this._onError(error, this);
            }
        }
    }

    public class LoaderItem<T> : LoaderItem
    {
    }
}
