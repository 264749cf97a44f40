/*
 * Holds the inspector settings for an ad service and talks to that service over HTTP. Config
 * checks its settings in Awake and stores the device identifier. Utils builds each query URL from
 * Config and from ads.ad, then sends GET requests with UnityWebRequest. Ad requests are tracked in
 * a dictionary, and Update checks them each frame, passing a parsed AdJson, or null on error, to
 * the caller's callback. Display and click calls are fire-and-forget. Both config and ads must be
 * assigned before Start, because building any URL reads them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace SytaVex.GameUtils {
    public class Config : MonoBehaviour
    {

        /// <summary>
        /// Awake only logs an error when this is empty or equals the literal checked there; startup
        /// continues either way.
        /// </summary>
        public string gameKey = "";
        public bool showCloseButton = true;
        public bool hideOnClickOutside;
        /// <summary>
        /// When true, GetUrl uses the localhost base URL instead of the remote one, and Awake logs
        /// the mode.
        /// </summary>
        public bool isDevMode;

        public string deviceKey { get; set; }

        void Awake()
        {
            if (gameKey == "" || gameKey == "8f3f33") {
                 Debug.LogError("[GAMEUTILS] key not set");
            }
            if (isDevMode) {
               Debug.LogError("[GAMEUTILS] is mode DEV");
            }
            // This is set in Awake, so for objects present at scene load it is ready before any
            // Start runs, including Utils.Start, which logs a URL containing it.
            deviceKey = SystemInfo.deviceUniqueIdentifier;
        }
    }

    //Wrapper für json daten z.b. arrays
    // {"data":"array"}
    public class ObjectJson<T> {
        /// <summary>
        /// JsonUtility matches JSON keys to field names, so the payload must sit under a key
        /// spelled exactly "data", as in {"data":{...}}.
        /// </summary>
        public T data;
    }
    
    /// <summary>
    /// JsonUtility fills nested objects only when their type is serializable. Field names match the
    /// snake_case keys of the response.
    /// </summary>
    [Serializable]
    public class AdJson {
        public string game_key;
        public int game_id;
        public int video_id;
        public int device_id;
        public string link;
        public string video;
        public string name;
    }

    public class Utils : MonoBehaviour {
        public Config config;
        public Ads ads;
        /// <summary>
        /// The callback gets null when the request ended in a network or HTTP error.
        /// </summary>
        public delegate void OnComplete(AdJson ad);


        /// <summary>
        /// Pending ad requests mapped to their callbacks. RequestAd adds entries; Update removes
        /// and disposes each one once it is done.
        /// </summary>
        Dictionary<UnityEngine.Networking.UnityWebRequest, OnComplete> _requests =  new Dictionary<UnityEngine.Networking.UnityWebRequest, OnComplete>();

        /// <summary>
        /// Expects the body wrapped as {"data":{...}} and returns only the inner object.
        /// </summary>
        public T JsonToObject<T>(string str) {
            return JsonUtility.FromJson<ObjectJson<T>>(str).data;
        }

        void Start() {
             Debug.Log("[GAMEUTILS] URL: " +GetUrl(""));
        }

        public void Update() {
            // Polls every pending request once per frame; callbacks therefore run on the main
            // thread inside Update.
            foreach (var kvp in _requests) {

                var request = kvp.Key;
                var action  = kvp.Value;

                if (request.isDone) {

                    if (!request.isNetworkError && !request.isHttpError) {
                      
                        action(JsonToObject<AdJson>(request.downloadHandler.text));
                    }else {
                        action(null);
                        Debug.Log("DOWN LOAD ERROR" + request.error);
                    }

                    _requests.Remove(request);
                    request.Dispose();
                    // Removing from the dictionary invalidates the foreach enumerator, so the loop
                    // stops here. At most one finished request is handled per frame; others wait
                    // for later frames.
                    break;
                }
            }
        }

        /// <summary>
        /// For example, with action "click" the result is the base URL plus
        /// "click?&amp;platform=N&amp;current_game_key=K&amp;device_key=D", where N is the int
        /// value of e_Platforms.Android. Four more ad fields are appended when ads.ad is non-null.
        /// </summary>
        string GetUrl(string action) {

            var url = "https://games-api.example/v1/ads/" + action;
            if (config.isDevMode) {
                 url = "http://localhost:3000/v1/ads/" + action;
            }

            var platform = e_Platforms.Android;

            url+="?";

            url +="&platform=" +(int)platform;

            url+="&current_game_key="+ config.gameKey;
            url+="&device_key="+ config.deviceKey;

            // Sends game_key, game_id, device_id and video_id from ads.ad, letting the server
            // relate this call to that ad.
            if (ads.ad != null) {

                url+="&game_key="+ads.ad.game_key;
                url+="&game_id="+ads.ad.game_id;
                url+="&device_id="+ads.ad.device_id;
                url+="&video_id="+ads.ad.video_id;
            }

            return url;
        }

        /// <summary>
        /// Returns right after sending; the callback fires later from Update once the request is
        /// done.
        /// </summary>
        public void RequestAd(OnComplete action) {
            Debug.Log("RequestAd : " +GetUrl("request"));

            var request =  UnityEngine.Networking.UnityWebRequest.Get(GetUrl("request"));
            request.SendWebRequest();
            _requests.Add(request, action);
        }

        /// <summary>
        /// Fire-and-forget: the response and any error are ignored, and the request is disposed
        /// once done.
        /// </summary>
        public void DisplayAd() {
            Debug.Log("DisplayAd");
            var request =  UnityEngine.Networking.UnityWebRequest.Get(GetUrl("display"));
            // The completed handler is the only place this request is disposed, since nothing else
            // keeps a reference to it.
            request.SendWebRequest().completed += (operation) => request.Dispose();
        }

        public void ClickAd() {
            Debug.Log("ClickAd");

            var request =  UnityEngine.Networking.UnityWebRequest.Get(GetUrl("click"));
            request.SendWebRequest().completed += (operation) => request.Dispose();
        }

    }
}
