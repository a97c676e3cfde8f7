/*
 * Builds, signs and batches analytics events for a REST analytics service. Its public tracker
 * overrides do nothing beyond reparenting and logging a warning, so the request path runs only
 * through the private members. The code needs SetEndpoint before any route is built, and
 * InitWithServer before events carry a usable timestamp. Events built by AddEvent and its wrappers
 * are stamped from the default annotations and passed to AddEventToQueue, and _Send then posts the
 * whole queue as one JSON array signed with HMAC-SHA256 keyed by secretKey. The session,
 * timestamp, annotation and queue fields are static, so all instances share one queue and one
 * initialization state.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using UnityEngine;

namespace SOLDARIA {
    public class GARESTTracker : Tracker {

        [Header("Debugging:"        )]
        public bool LOG_ANALYTICS   ;
        public bool LOG_ANALYTICS_VERBOSE;
        /// <summary>
        /// Inserted into every route path after /v2/.
        /// </summary>
        public string gameKey;
        /// <summary>
        /// Key for the HMAC-SHA256 signature on each request body; it is read as ASCII, so
        /// non-ASCII characters become '?' before hashing.
        /// </summary>
        public string secretKey;
        public bool useHTTPS        = false;
        /// <summary>
        /// Picks the sandbox host over the live host in SetEndpoint; with both defaults the
        /// endpoint is the sandbox host over plain http.
        /// </summary>
        public bool useSandBox      = true;
        /// <summary>
        /// Stays empty until SetEndpoint runs, and GetRoute builds on it, so a route built before
        /// then carries only the path.
        /// </summary>
        private string endpointURL  = "";

        // state variables
        private static bool isInitialized;
        /// <summary>
        /// Set from the init response; while it is false, _Send posts nothing and keeps the queue.
        /// </summary>
        private static bool isEnabled;

        // user data
        private static string sessionID = "";
        private static string userID = "";
        /// <summary>
        /// Stays 1 until GetSessionCount supplies the persisted count; its value is copied into
        /// annotations when CreateDefaultAnnotations runs.
        /// </summary>
        private static int sessionCount = 1;
        /// <summary>
        /// Makes AddUserEventToQueue queue its user event only once per process, shared by all
        /// instances.
        /// </summary>
        private static bool sessionStarted = false;

        // progress variables
        private static string progressionID = "";
        private static int progressionAttempts = 1;

        // timestamp parameters
        private static DateTime epochStart;
        /// <summary>
        /// Seconds added to local time so that client_ts follows the server clock; set in
        /// InitializeSuccess.
        /// </summary>
        private static int tsOffset;

        // annotation parameters
        private static Hashtable annotations;

        // queued events
        private static ArrayList eventsList;

        // public methods
        public override void Initialize(Transform parent) {
            // Moves this tracker's GameObject under the given parent before running the
            // parameterless Initialize.
            this.gameObject.transform.parent = parent;
            Initialize();
        }

        public override void Initialize() {
            // Only a warning is emitted; no endpoint, session or server call is set up from here.
            Debug.LogWarning("GAREST Tracker is WebGL only. No actions being sent.");
        }

        public override void Send() {
        }

        public override void TrackEvent(string eventID, float value) {
        }

        public override void TrackEvent(string eventID) {
        }

        public override void TrackProgressEvent(GarnedorProgressionStatus status, string eventID) {
        }
        
        public override void TrackProgressEvent(GarnedorProgressionStatus status, string eventID, int score) {
        }

        /// <summary>
        /// Hashes the exact bytes that will be posted, keyed by the ASCII bytes of the secret, and
        /// returns the Base64 digest used as the Authorization header value.
        /// </summary>
        private string GenerateAuthorizationHeader(string key, byte[] messageBytes) {
            Encoding enc = Encoding.ASCII;
            HMACSHA256 hmac = new HMACSHA256(enc.GetBytes(key));

            byte[] result = hmac.ComputeHash(messageBytes);
            return Convert.ToBase64String(result);
        }

        // helper methods
        private byte[] BuildPostData(string str) {
            // ASCII encoding turns each non-ASCII character into '?', so the posted body and its
            // signature are both computed over the replaced text.
            return System.Text.Encoding.ASCII.GetBytes(str);
        }

        /// <summary>
        /// A non-empty argument is returned as is. Otherwise the ID stored in PlayerPrefs is
        /// reused, and when none is stored (GetString returns an empty string) a new GUID is
        /// created and persisted. The parameter hides the static userID field.
        /// </summary>
        private string GetUserID(string userID) {
            if (userID != null && userID != "") return userID;

            // check if user exists
            bool noExistingUser = true;
            string tempUserID = PlayerPrefs.GetString("GAREST_UserID");

            if (tempUserID != "") noExistingUser = false;

            if (noExistingUser) {
                string tempGuid = Guid.NewGuid().ToString();

                Log("Created new USER ID " + tempGuid, true);
                PlayerPrefs.SetString("GAREST_UserID", tempGuid);
                tempUserID = tempGuid;
            } else {
                Log("Existing USER ID found " + tempUserID, true);
            }

            return tempUserID;

        }

        /// <summary>
        /// Reads the persisted count, adds one and writes it back, so each call starts a new
        /// numbered session; a missing key reads as 0, so the first call returns 1. The local
        /// variable hides the static field.
        /// </summary>
        private int GetSessionCount() {
            int sessionCount = PlayerPrefs.GetInt("GAREST_SessionNum");
            sessionCount += 1;

            Log("Starting new session (" + sessionCount + ")", true);
            PlayerPrefs.SetInt("GAREST_SessionNum", sessionCount);

            return sessionCount;
        }

        /// <summary>
        /// After this, the next GetUserID creates a fresh GUID and the next GetSessionCount returns
        /// 1.
        /// </summary>
        private void ResetSavedData() {
            PlayerPrefs.SetString("GAREST_UserID", "");
            PlayerPrefs.SetInt("GAREST_SessionNum", 0);
        }

        /// <summary>
        /// Replaces the shared table with a snapshot of the current session and user values; later
        /// changes to sessionID, userID or sessionCount reach events only after this runs again.
        /// </summary>
        private void CreateDefaultAnnotations() {
            annotations = new Hashtable();
            annotations.Add("device", "webgl");
            annotations.Add("v", 2);
            annotations.Add("manufacturer", "WebGL");
            annotations.Add("session_id", sessionID);
            annotations.Add("user_id", userID);
            annotations.Add("session_num", sessionCount);
        }

        /// <summary>
        /// Base fields that every request and event starts from. Its keys differ from the
        /// annotation keys, which matters because Hashtable.Add throws on a duplicate key.
        /// </summary>
        private static Hashtable BuildRequest() {
            Hashtable request = new Hashtable();
            request.Add("sdk_version", "rest api v2");
            request.Add("os_version", "webplayer 5");
            request.Add("platform", "webplayer");

            return request;
        }

        /// <summary>
        /// Adds the annotation entries and client_ts to the given table in place and returns that
        /// same table. When CreateDefaultAnnotations has not run, nothing is added, not even
        /// client_ts. Example: GetTimestamp 1005 with tsOffset 10 gives client_ts 1015.
        /// </summary>
        private static Hashtable AddDefaultAnnotations(Hashtable parameters) {
            if (annotations != null) {
                int tempTS = GetTimestamp();

                foreach (DictionaryEntry annotation in annotations) {
                    parameters.Add(annotation.Key, annotation.Value);
                }

                parameters.Add("client_ts", (tempTS + tsOffset) );
            }

            return parameters;
        }

        /// <summary>
        /// Needs epochStart from InitWithServer; before that it holds DateTime's default, and the
        /// elapsed seconds are far beyond int range.
        /// </summary>
        private static int GetTimestamp() {
            return (int)(DateTime.UtcNow - epochStart).TotalSeconds;
        }

        private void SetEndpoint() {
            if (useSandBox) {
                endpointURL = (useHTTPS ? "https" : "http") + "://sandbox-api.gameanalytics.com";
            } else {
                endpointURL = (useHTTPS ? "https" : "http") + "://api.gameanalytics.com";
            }
        }

        /// <summary>
        /// Appends /v2/, the game key and /init or /events to endpointURL, so SetEndpoint must run
        /// first.
        /// </summary>
        private string GetRoute(bool isInit = false) {
            if (isInit) {
                return endpointURL + "/v2/" + gameKey + "/init";
            } else {
                return endpointURL + "/v2/" + gameKey + "/events";
            }
            
        }

        private bool isWebGL() {
            if (Application.platform == RuntimePlatform.WebGLPlayer ) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Queues one user-category event ahead of the first event. Because sessionStarted is
        /// static, this happens once per process, not once per instance.
        /// </summary>
        private void AddUserEventToQueue() {
            if (eventsList == null) eventsList = new ArrayList();

            if (sessionStarted == false) {

                Log(" Add Session Start");

                Hashtable UserEvent = BuildRequest();
                AddDefaultAnnotations(UserEvent);
                UserEvent.Add("category", "user");
                AddEventToQueue(UserEvent);
                sessionStarted = true;
            }
        }

        /// <summary>
        /// Returns the event without queueing it; callers pass it to AddEventToQueue. A null name
        /// leaves out event_id.
        /// </summary>
        private Hashtable CreateDesignEvent(string eventName) {
            Hashtable parameters = BuildRequest();
            AddDefaultAnnotations(parameters);

            parameters.Add("category", "design");
            if (eventName != null) parameters.Add("event_id", eventName);

            return parameters;
        }

        /// <summary>
        /// Modifies and returns the same table; a second call on one table throws, because
        /// Hashtable.Add rejects an existing value key.
        /// </summary>
        private Hashtable AddDesignEventValue(Hashtable parameters, float eventValue) {
            parameters.Add("value", eventValue);
            return parameters;
        }

        /// <summary>
        /// Same shape as a design event, but with category progression.
        /// </summary>
        private Hashtable CreateProgressEvent(string eventName) {
            Hashtable parameters = BuildRequest();
            AddDefaultAnnotations(parameters);

            parameters.Add("category", "progression");
            if (eventName != null) parameters.Add("event_id", eventName);

            return parameters;
        }

        private Hashtable AddProgressScore(Hashtable parameters, int eventScore) {
            parameters.Add("score", eventScore);
            return parameters;
        }

        private Hashtable AddProgressAttempt(Hashtable parameters, int eventAttempt) {
            parameters.Add("attempt_num", eventAttempt);
            return parameters;
        }

  

        /// <summary>
        /// Checks the name length, makes sure the session's user event is queued, then dispatches
        /// on eventType. Only "design" and "progress" build an event; any other type returns null
        /// after the user event is queued. A 65-character name returns null before anything is
        /// queued.
        /// </summary>
        private Hashtable AddEvent(string eventType, string eventName) {
            Log("Add Event of type " + eventType + " / " + eventName);

            // validate
            if (eventName.Length > 64) {
                Debug.LogError("Event name must be 64 characters or less");
                return null;
            }

            AddUserEventToQueue();

            if (eventType == "design") return CreateDesignEvent(eventName);
            if (eventType == "progress") return CreateProgressEvent(eventName);
            


            return null;

        }

        private Hashtable AddDesignEvent(string eventId) {
            return AddEvent("design", eventId);
        }

        private Hashtable AddDesignEvent(string eventId, float eventValue) {
            Hashtable parameters = AddEvent("design", eventId);
            // A null from AddEvent is passed through without a value being added.
            if (parameters != null) return AddDesignEventValue(parameters, eventValue);
            return parameters;
        }

        private Hashtable AddProgressEvent(string eventId) {
            return AddEvent("progress", eventId);
        }

        private Hashtable AddProgressEvent(string eventId, int score) {
            Hashtable parameters = AddEvent("progress", eventId);
            if (parameters != null) return AddProgressScore(parameters, score);
            return parameters;
        }

        /// <summary>
        /// Creates the queue on first use and drops null events with a warning, so the wrappers'
        /// null results can be passed straight in.
        /// </summary>
        private void AddEventToQueue(Hashtable parameters) {
            if (eventsList == null) eventsList = new ArrayList();

            Log("Add Event to queue (" + eventsList.Count + ").");

            if (parameters == null) {
                Debug.LogWarning("Attempting to add a null event to event queue. Ignoring.");
                return;
            }

            if (LOG_ANALYTICS_VERBOSE) {
                foreach (DictionaryEntry rr in parameters) {
                    Log(" parameters > " + rr.Key + " : " + rr.Value, true);
                }
            }

            eventsList.Add(parameters);
        }
       
        /// <summary>
        /// Starts by replacing the queue, so events queued before this call are discarded. When not
        /// yet initialized, it posts the base request to the init route, signed the same way as
        /// every event batch, and waits for the reply.
        /// </summary>
        IEnumerator InitWithServer() {
            eventsList = new ArrayList();

            Log("Sending to " + GetRoute(true));            

            // A repeat call after success skips the request, but the queue was still cleared
            // above.
            if (!isInitialized) {
                Hashtable req = BuildRequest();
                Dictionary<string, string> header = new Dictionary<string, string>();

                byte[] bytePost = BuildPostData(JSON.JsonEncode(req));
                string auth = GenerateAuthorizationHeader(secretKey, bytePost);

                header.Add("Authorization", auth);
                header.Add("Content-Type", "application/json");

                WWW www = new WWW(GetRoute(true), bytePost, header);
                yield return www;

                // check for errors
                if (!string.IsNullOrEmpty(www.error)) {
                    Log("Error downloading: " + www.error);
                    yield break;
                } else {
                    Log("Downloaded OK. " + www.text);
                    bool parseSuccess = false;
                    Hashtable response = (Hashtable)JSON.JsonDecode(www.text, ref parseSuccess);

                    // Only an enabled response with a positive server_ts sets up the clock;
                    // otherwise isInitialized stays false.
                    if (parseSuccess) {
                        isEnabled = (bool)response["enabled"];
                        int serverTS = (int)response["server_ts"];

                        Log("Server analytics enabled " + response["enabled"] + ".");
                        
                        if (isEnabled && serverTS > 0) {
                            // epochStart is set here, so GetTimestamp and client_ts become
                            // meaningful only after this point.
                            epochStart = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
                            int timestamp = (int)(DateTime.UtcNow - epochStart).TotalSeconds;

                            // Example: serverTS 1000 with local 990 gives offset 10, which is
                            // added to every later client_ts.
                            int offset = serverTS - timestamp;

                            InitializeSuccess(offset);
                        } else {
                            Log("ERROR MISSING TIME STAMP");
                        }

                    } else {
                        Log("Can't parse response.");
                    }
                }
            }
        }
        
        /// <summary>
        /// Marks the tracker initialized and stores the offset; events queued while the init
        /// request was pending are sent at once.
        /// </summary>
        private void InitializeSuccess(int timestampOffset) {
            isInitialized = true;
            tsOffset = timestampOffset;

            Log("Successfully initialized GameAnalyticsREST with timestamp offset of " + timestampOffset);

            if (eventsList != null
                && eventsList.Count > 0) {
                    Log("Queue present. Attempting to send now.", true);
                StartCoroutine(_Send());
            }
        }
        
        /// <summary>
        /// Posts the whole queue as one signed JSON array to the events route. An empty queue is
        /// skipped, and while isEnabled is false the coroutine ends with the queue kept.
        /// </summary>
        IEnumerator _Send() {
            if (eventsList == null || eventsList.Count == 0) {
                Log("Tried to Send an empty event queue. Ignoring.");
                yield break;
            }

            Log("Attempt event send to " + GetRoute());
            Log("Total events sending: " + eventsList.Count);


            string parameters = JSON.JsonEncode(eventsList);


            if (isEnabled) {
                if (parameters != null) {
                    Dictionary<string, string> header = new Dictionary<string, string>();
                    byte[] bytePost = BuildPostData(parameters);
                    string auth = GenerateAuthorizationHeader(secretKey, bytePost);

                    header.Add("Authorization", auth);
                    header.Add("Content-Type", "application/json");

                    // do send stuff
                    WWW www = new WWW(GetRoute(false), bytePost, header);
                    yield return www;

                    // Either outcome replaces the queue, so a failed batch is not kept for another
                    // attempt.
                    if (!string.IsNullOrEmpty(www.error)) {
                        Log("Error downloading: " + www.error);
                        eventsList = new ArrayList();
                    } else {
                        Log("Sent. 200 OK");
                        eventsList = new ArrayList();
                    }


                }
            }
        }

        /// <summary>
        /// Nothing prints unless LOG_ANALYTICS is set; verbose messages also need
        /// LOG_ANALYTICS_VERBOSE.
        /// </summary>
        private void Log(string message, bool isVerbose = false) {
            if (LOG_ANALYTICS) {
                if (!isVerbose || (isVerbose && LOG_ANALYTICS_VERBOSE)) {

                    Debug.Log("[Garnedor GARESTTracker] " + message);
                }
            }
        }

    }
}
