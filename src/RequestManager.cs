/*
 * Runs HTTP GET requests without blocking and delivers each response body to a callback on the
 * main thread. Request starts the send and records the callback against its UnityWebRequest.
 * Update polls the pending requests every frame and dispatches at most one finished request per
 * frame.
 */
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

namespace SytaVex {
    public class RequestManager: MonoBehaviour {

        /// <summary>
        /// Pending requests and their callbacks. Each entry is removed and disposed once its
        /// callback has run.
        /// </summary>
        private Dictionary<UnityWebRequest, OnComplete> _requests = new Dictionary<UnityWebRequest, OnComplete>();

        public void Update() {
            foreach(KeyValuePair<UnityWebRequest, OnComplete> request in _requests) {
                UnityWebRequest r = request.Key;
                OnComplete oc = request.Value;
                if (r.isDone) {
                    // Network and HTTP errors are reported to the callback as null, so callers
                    // must treat null as failure rather than as an empty body.
                    if (!r.isNetworkError && !r.isHttpError) {
                        oc(r.downloadHandler.text);
                    } else {
                        oc(null);
                    }
                    _requests.Remove(r);
                    r.Dispose();
                    // The loop stops after removing an entry because the dictionary has just
                    // changed under the foreach. Other finished requests wait for later frames.
                    break;
                }
            }
        }

        /**
         * Make a webrequest
         */
        public void Request(string url, OnComplete action) {
            UnityWebRequest request = UnityWebRequest.Get(url);
            request.SendWebRequest();
            this._requests.Add(request, action);
        }

        /// <summary>
        /// Receives the response text, or null on failure.
        /// </summary>
        public delegate void OnComplete(string text);

    }
}
