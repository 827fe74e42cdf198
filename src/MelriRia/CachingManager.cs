/*
 * Downloads images over HTTP with BestHTTP inside Unity coroutines and hands each resulting
 * Texture2D to its callers, merging concurrent requests for the same URL. LoadImageFromCacheOrWeb
 * starts a coroutine that either joins an existing entry in _downloadRequests or creates one and
 * performs the download. When the download ends, every callback registered for that URL is invoked
 * and the entry is removed. LoadImagesFromCacheOrWeb requests each URL this way and reports once
 * all textures arrive. The instance is a lazily created singleton component on its own GameObject.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP;


namespace MelriRia
{
    public class CachingManager : MonoBehaviour
    {

        private static CachingManager _instance;
        /// <summary>
        /// Pending downloads keyed by URL. An entry lives from the first request until the download
        /// completes or fails, and later requests for that URL only add their callbacks to it.
        /// </summary>
        private Dictionary<string, CachingManagerDownloadRequests> _downloadRequests = new Dictionary<string, CachingManagerDownloadRequests>();

        /// <summary>
        /// Pairs a URL with its texture, which stays null until the download succeeds;
        /// LoadImagesFromCacheOrWeb treats that null as its not-yet-done marker.
        /// </summary>
        public class TextureRequest
        {
            public TextureRequest(string url)
            {
                this.url = url;
                texture = null;
            }

            public string url {get; private set;}
            public Texture2D texture {get; private set;}

            public void setTexture(Texture2D texture)
            {
                this.texture = texture;
            }
        }


        /// <summary>
        /// Creates the component on a new GameObject on first access. Awake also sets _instance, so
        /// a manager already placed in a scene is reused if it awakes first.
        /// </summary>
        public static CachingManager instance
        {

            get
            {
                if (_instance == null)
                {

                    _instance = Create();

                }

                return _instance;
            }
        }

        /// <summary>
        /// Returns the current instance without creating one, so it is null until something has
        /// created or awoken a manager.
        /// </summary>
        public static CachingManager SharedCachingManager()
        {

            return _instance;
        }

        private void Start()
        {

            _instance = this;
        }


        private void Awake()
        {

            _instance = this;
        }


        /// <summary>
        /// Each URL is requested with its array index as sender, so the callback can store the
        /// texture in the matching slot, and onComplete fires with the outer sender once no slot is
        /// null. Example: for URLs [a, a], both indexes join one download and both slots fill from
        /// the same texture. Each failing slot calls onFaliure with the outer sender, and
        /// onComplete then never fires. An empty array calls neither callback.
        /// </summary>
        public void LoadImagesFromCacheOrWeb(string[] imagesUrl, System.Object sender, Action<CachingManager.TextureRequest[], System.Object> onComplete, System.Action<System.Object> onFaliure)
        {
		    TextureRequest[] textureRequests = new TextureRequest[imagesUrl.Length];

		    int i = 0;
		    foreach(string imageUrl in imagesUrl)
            {

                textureRequests[i] = new TextureRequest(imageUrl);

                LoadImageFromCacheOrWeb(imageUrl, i, (texture, internalSender) => {
				
				    int internalIndex= (int)internalSender;

				    textureRequests[internalIndex].setTexture(texture);

				    bool allRequestsCompleted = true;

				    foreach(TextureRequest textureRequest in textureRequests)
                    {
					    if(textureRequest.texture == null)
                        {
						    allRequestsCompleted = false;
						    break;
					    }
				    }

				    if(allRequestsCompleted)
                    {
					    onComplete(textureRequests, sender);
				    }
			    }, (internalSender) =>
                {

				    onFaliure(sender);
			    });

			    i++;
		    }
	    }

	    /// <summary>
	    /// Only starts the coroutine; the callbacks run later, from inside the coroutine, once the
	    /// download ends.
	    /// </summary>
	    public void LoadImageFromCacheOrWeb(string imageURL, System.Object sender, System.Action<Texture2D, System.Object> onComplete, System.Action<System.Object> onFaliure)
        {

		    StartCoroutine( LoadImageFromCacheOrWebRoutine( imageURL, sender, onComplete, onFaliure));

	    }

    	
        IEnumerator LoadImageFromCacheOrWebRoutine(string imageURL, System.Object sender , System.Action<Texture2D, System.Object> onComplete, System.Action<System.Object> onFaliure)
        {

		    // If the URL is already downloading, the callbacks are appended to that entry and this
		    // coroutine ends, so only the first request for a URL performs the download.
		    lock(this)
            {
			    CachingManagerDownloadRequests downloadRequest = null;
			    if ( _downloadRequests.ContainsKey(imageURL))
                {

				    _downloadRequests.TryGetValue(imageURL, out downloadRequest);
				    downloadRequest.onCompletes.Add( onComplete );
				    downloadRequest.sender.Add( sender );
				    downloadRequest.onFailures.Add(onFaliure);

				    yield break;
			    }

			    downloadRequest = new CachingManagerDownloadRequests();
			    downloadRequest.onCompletes.Add( onComplete );
			    downloadRequest.sender.Add( sender );
			    downloadRequest.onFailures.Add(onFaliure);
		    
			    _downloadRequests.Add(imageURL, downloadRequest);
		    }

		    // The 8x8 size marks an unloaded texture. LoadImage resizes it on success, and
		    // isValidTexture treats a texture that is still 8x8 as a failure, which also covers a
		    // request that did not finish or returned an error status.
		    Texture2D texture = new Texture2D(8, 8, TextureFormat.ARGB32, false);

		    var request = new HTTPRequest( new System.Uri(imageURL));



		    request.Send();

		    // Waits until BestHTTP finishes the request, whatever its outcome, before State and
		    // Response are checked.
		    yield return StartCoroutine(request);

		    if ( request.State == HTTPRequestStates.Finished )
            {
			    if ( request.Response.IsSuccess)
                {
				    texture.LoadImage( request.Response.Data );
			    }
		    }

		    if(!isValidTexture(texture))
            {
			    failAllPendingRequestsForURL(imageURL);
		    }
            else
            {
			    completeAllPendingRequestsForURL(texture, imageURL);
			    texture = null;
		    }
	    }

        /// <summary>
        /// Looks for a file named by the URL's hash code directly under persistentDataPath.
        /// </summary>
        public bool hasImageInCache(string imageURL)
        {

            if (File.Exists(Application.persistentDataPath + "/" + imageURL.GetHashCode()))
            {

                return true;

            }
            return false;
        }   


        /// <summary>
        /// Reads the whole file at path into memory and decodes it into a new texture;
        /// FileMode.Open throws if the file does not exist.
        /// </summary>
        Texture2D LoadImageFromCache(string path)
        {


            using (FileStream fs = new FileStream(path, FileMode.Open))
            {
                using (BinaryReader br = new BinaryReader(fs))
                {
                    FileInfo fI = new FileInfo(path);

                    byte[] bytes = br.ReadBytes((int)fI.Length);

                    Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);

                    texture.LoadImage(bytes);

                    return texture;
                }
            }


        }


        /// <summary>
        /// Expects the URL entry to exist, since only the coroutine that registered it calls this.
        /// The entry is removed before its callbacks run, so a callback that requests the same URL
        /// again starts a fresh download. Null callbacks are skipped, and the slots are cleared
        /// after each call.
        /// </summary>
        private void failAllPendingRequestsForURL(string imageURL)
        {

            lock (this)
            {
                CachingManagerDownloadRequests requests = null;

                _downloadRequests.TryGetValue(imageURL, out requests);

                bool didRemove = _downloadRequests.Remove(imageURL);

                for (int i = 0; i < requests.onFailures.Count; i++)
                {
                    if (requests.onFailures[i] != null)
                    {

                        requests.onFailures[i].Invoke(requests.sender[i]);


                        requests.sender[i] = null;
                        requests.onCompletes[i] = null;
                        requests.onFailures[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Same removal and clearing order as failAllPendingRequestsForURL; every waiting caller
        /// receives the same Texture2D instance.
        /// </summary>
        private void completeAllPendingRequestsForURL(Texture2D texture, string imageURL)
        {

            lock (this)
            {

                CachingManagerDownloadRequests requests = null;

                _downloadRequests.TryGetValue(imageURL, out requests);

                bool didRemove = _downloadRequests.Remove(imageURL);

                for (int i = 0; i < requests.onCompletes.Count; i++)
                {
                    if (requests.onCompletes[i] != null)
                    {

                        requests.onCompletes[i].Invoke(texture, requests.sender[i]);


                        requests.sender[i] = null;
                        requests.onCompletes[i] = null;
                        requests.onFailures[i] = null;
                    }
                }
            }
        }



        /// <summary>
        /// Any size other than 8x8 counts as a loaded image.
        /// </summary>
        bool isValidTexture(Texture2D texture)
        {
            return !(texture.width == 8 && texture.height == 8);
        }

        private static CachingManager Create()
        {

            var gameObject = new GameObject("CachingManager");

            return gameObject.AddComponent<CachingManager>();

        }
    }
}
