/*
 * Sends HTTP requests to a game backend as Unity coroutines and hands each outcome to a caller's
 * callback as a BackendResult. Init must run first, because it stores the MonoBehaviour that runs
 * the coroutines and the ids and tokens that createWWW2 turns into headers and URL text. Each
 * MakeBackendRequest overload starts SendBackendRequest, which builds the request, raises
 * RequestStarted, polls each frame until the request is done or times out, sorts the outcome and
 * may trigger a relogin. The SimulateFailure flag is shared state that each request reads when its
 * coroutine starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using NorneRel;
using UnityEngine;

namespace NorneRel {
    public class BackendHandler : IBackendHandler {
        public BackendHandler () {
        }

        public event RequestNotification RequestStarted;

        public event RequestNotification RequestStopped;

        private MonoBehaviour engine;
        private string userId;
        private string userItemId;
        private string accessToken;
        private string gameId;
        private string gameToken;
        private string gameVersion;
        /// <summary>
        /// Seconds a request may run before it is reported as timed out, counted by adding up frame
        /// delta times.
        /// </summary>
        private float timeout;

        private bool simulateFailure;
        public bool SimulateFailure {
            get {
                return simulateFailure;
            }
            set {
                // Read when a request's coroutine starts, so changing it does not alter the URL of
                // a request already in flight.
                simulateFailure = value;
            }
        }

        public void Init (MonoBehaviour engine,
            string gameId,
            string gameToken,
            string gameVersion,
            string userId = null,
            string userItemId = null,
            string accessToken = null,
            float timeout = 20.0f)
        {
            this.userId = userId;
            this.userItemId = userItemId;
            this.accessToken = accessToken;
            this.engine = engine;
            this.timeout = timeout;
            // gameId must not be null because it is lowercased here, and the lowercased value is
            // what later goes into the X-Game-Id header.
            this.gameId = gameId.ToLower();
            this.gameToken = gameToken;
            this.gameVersion = gameVersion;
        }

        public void MakeBackendRequest (string url, BackendCallback callback)
        {
            // A null body means no payload and no JSON content type are attached.
            engine.StartCoroutine (SendBackendRequest (url, callback, null , IWWW2_HttpMethod.AUTO));
        }

        public void MakeBackendRequest (string url , BackendCallback callback, string body, IWWW2_HttpMethod httpMethod = IWWW2_HttpMethod.AUTO)
        {
            engine.StartCoroutine (SendBackendRequest (url, callback, body, httpMethod));
        }

        public void MakeBackendRequest (string url , BackendCallback callback, IJsonSerializable body, IWWW2_HttpMethod httpMethod = IWWW2_HttpMethod.AUTO)
        {
            // A null serializable body is sent the same way as a null string body.
            engine.StartCoroutine (SendBackendRequest (url, callback, body != null ? body.ToJson() : null, httpMethod));
        }

        public bool HasInternetConnectivity()
        {
            // Opens a connection synchronously and returns true as soon as a response stream
            // opens; any exception gives false. The call blocks the calling thread until it
            // finishes.
            try {
                using (var client = new WebClient())
                {
                    using (var stream = client.OpenRead("http://www.google.com"))
                    {
                        return true;
                    }
                }
            }
            catch {
                return false;
            }
        }

        IEnumerator SendBackendRequest (string url, BackendCallback callback, string body, IWWW2_HttpMethod httpMethod)
        {
            // Mock failure by tampering with url.
            if (simulateFailure)
            {
                // Every ".com" in the URL is rewritten, so the request goes to another host and
                // takes the normal failure path.
                url = url.Replace(".com", "pooblimau.com");
            }

            float timeElapsed = 0.0f;
            IWWW2 www = null;
            BackendResult result = new BackendResult();

            try {
                // An empty body is treated like null, so no payload and no JSON content type are
                // sent.
                byte[] payload = !String.IsNullOrEmpty(body) ? Encoding.UTF8.GetBytes(body) : null;
                www = createWWW2 (url, payload, httpMethod);
            } 
            catch (FormatException e) {
                result.Success = false;
                result.Body = e.Message;
                if (callback == null) {
                    yield break;
                }
                callback.Invoke (result);
                yield break;
            }

            if (Debug.isDebugBuild) {
                string debugString = string.Empty;
                debugString = debugString + "url " + www.Url + " ";
                foreach (KeyValuePair<string, string> header in www.Headers) {
                    // Token-bearing headers are masked in the debug log, and the other header
                    // values are printed as they are.
                    string headerValue = (header.Key == "Authorization" || header.Key == "X-Game-Token") ? "***" : header.Value;
                    debugString = debugString + header.Key + ":" + headerValue + " ";
                }
                debugString = debugString + "body: " + body;
                Debug.Log (debugString);
            }

            if (RequestStarted != null) {
                RequestStarted (www.Url, www.HTTPMethod);
            }

            www.Execute (null);
            // Polls once per frame. For example, with the default 20-second timeout at 60 frames
            // per second, the loop gives up after about 1200 frames.
            while (!www.IsDone && timeElapsed < timeout) {
                timeElapsed += Time.deltaTime;
                yield return null;
            }

            //check status
            if (www.IsDone) {
                result.StatusCode =  www.StatusCode;
                // consider 200 and 201 OK based on documentation
                if (string.IsNullOrEmpty (www.Error) && !string.IsNullOrEmpty (www.Text) && (result.StatusCode == HttpStatusCode.OK || result.StatusCode == HttpStatusCode.Created)) {
                    result.Success = true;
                    result.Body = www.Text;
                    // RequestStopped is raised only for successful requests; failures and timeouts
                    // do not raise it.
                    if (RequestStopped != null)
                    {
                        RequestStopped (www.Url, www.HTTPMethod);
                    }
                } else {
                    // A 401 carrying one of the relogin error codes starts PPLSDK.Relogin, and the
                    // callback at the end is then skipped for this request.
                    if (isReloginNeeded(www))
                    {
                        Debug.LogError ("Token Error Code:" + www.XErrorCode + " Relogin");
                        PPLSDK.Relogin ();
                    }

                    result.Success = false;
                    // The response text is used as Body when there is one, so a server's error
                    // body reaches the callback; otherwise the transport error string is used.
                    result.Body = String.IsNullOrEmpty (www.Text) ? www.Error : www.Text;
                    Debug.LogError ("Failed to load " + url + " ERROR:" + www.Error + " BODY:" + www.Text + " HTTPMethod: " + www.HTTPMethod);
                }
            } else { // timeout
                // On timeout, Body is left unset and the status is reported as 408 even though the
                // server never sent one.
                result.StatusCode = HttpStatusCode.RequestTimeout;
                result.Success = false;
            }
            // isReloginNeeded is checked again so that a request that triggered a relogin never
            // reaches its callback. For an unfinished request it returns false, so timed-out
            // requests still call back.
            if (callback != null && !isReloginNeeded(www)) {
                callback.Invoke (result);
            }
        }

        /// <summary>
        /// Virtual, so a subclass can supply its own IWWW2. This version substitutes the user id
        /// into the URL, adds game and platform headers, and adds an Authorization header of the
        /// form "token &lt;accessToken&gt;" when a token is set.
        /// </summary>
        public virtual IWWW2 createWWW2(string url, byte[] payload, IWWW2_HttpMethod httpMethod) {
            url = addUserIdToUrl (url);
            Hashtable header = new Hashtable();
            if (!string.IsNullOrEmpty (gameId)) {
                header.Add("X-Game-Id", gameId);
            }
            if (!string.IsNullOrEmpty (gameToken)) {
                header.Add("X-Game-Token", gameToken);
            }
            if (!string.IsNullOrEmpty (gameVersion)) {
                header.Add("X-Game-Version", gameVersion);
            }
            header.Add ("X-Game-Platform", "google_play");
            // A JSON content type is set only when there is a payload.
            string contentType = payload == null ? null : "application/json";

            if (!string.IsNullOrEmpty (accessToken)) {
                string bearer = "token " + accessToken;
                header.Add ("Authorization", bearer);
            }

            return new WWWData (url, payload, header, httpMethod, contentType);
        }

        public string GetUserID() {
            return this.userId;
        }

        public string GetUserItemID() {
            return this.userItemId;
        }

        /// <summary>
        /// Returns false while the request is unfinished, so a timed-out request is never treated
        /// as needing relogin. It returns true only for a 401 with XErrorCode 4011, 4012 or 4013.
        /// </summary>
        private bool isReloginNeeded (IWWW2 www) {
            if (!www.IsDone) {
                return false;
            }
            return www.StatusCode == HttpStatusCode.Unauthorized && (www.XErrorCode == 4011 || www.XErrorCode == 4012 || www.XErrorCode == 4013);
        }

        /// <summary>
        /// Replaces each "{0}" with the stored user id. For example, "users/{0}/items" with userId
        /// "42" becomes "users/42/items". A null user id removes the placeholder, and a URL without
        /// one is returned unchanged.
        /// </summary>
        private string addUserIdToUrl(string url) {
            if (url.Contains ("{0}")) {
                url = url.Replace ("{0}", userId);
            }
            return url;
        }
    }
}
