/*
 * Analytics hub that fans out events, progression events and send requests to tracker objects
 * created from prefabs. The Instance getter finds or builds the one Garnedor. It reuses the first
 * Garnedor in the scene and destroys the extras, or else it loads the prefab named by the SLPrefab
 * attribute from Resources and adds the component if the prefab lacks it. _Initialize runs once
 * per singleton, guarded by the static initialized flag, and instantiates each tracker prefab. The
 * static wrappers join their string parts into a colon-separated ID and hand it to every live
 * tracker.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace SOLDARIA
{
	[SLPrefab("Garnedor", true)]
	public class Garnedor : MonoBehaviour
	{

		/// <summary>
		/// Caches whether _instance holds a singleton; the private Instance setter keeps it in
		/// step, and OnDestroy clears it.
		/// </summary>
		private static bool _instantiated = false;

		/// <summary>
		/// Reset when the singleton is destroyed, so a replacement singleton creates its own
		/// trackers.
		/// </summary>
		public static bool initialized = false;

		/// <summary>
		/// LOG_ANALYTICS logs waking and initialization; LOG_ANALYTICS_VERBOSE also logs each
		/// tracker that is created.
		/// </summary>
		[Header("Debugging:")]
		public bool LOG_ANALYTICS;
		public bool LOG_ANALYTICS_VERBOSE;

		/// <summary>
		/// Tracker prefabs to be instantiated
		/// </summary>
		public System.Collections.Generic.List<Tracker> trackerPrefabs = new System.Collections.Generic.List<Tracker>();
		/// <summary>
		/// Tracker clones created by _Initialize; every dispatch method walks the singleton's list.
		/// </summary>
		private System.Collections.Generic.List<Tracker> trackers = new System.Collections.Generic.List<Tracker>();

		//Singleton Pattern
		private static Garnedor _instance = null;
		public static Garnedor Instance
		{
			get
			{
				// Fast path once a singleton is known; otherwise the lookup below runs again on
				// every read.
				if (_instantiated)
				{
					return _instance;
				}

				Type type = typeof(Garnedor);

				// A Garnedor already in the scene takes priority over loading the prefab, and the
				// first one found is kept.
				Garnedor[] existing = FindObjectsOfType<Garnedor>();
				if (existing.Length > 0)
				{
					Instance = existing[0];
					if (existing.Length > 1)
					{
						Debug.LogWarning("There is more than one instance of Singleton of type \"" + type + "\". Keeping the first. Destroying the others.");
						for (int i = 1; i < existing.Length; i++)
						{
							DestroyImmediate(existing[i].gameObject);
						}
					}
					// Set again after the loop because destroying the extras runs their OnDestroy,
					// which clears this flag.
					_instantiated = true;
					return _instance;
				}

				// With no scene instance, the prefab name and the persistence setting come from
				// the SLPrefab attribute on the class; a missing attribute or an empty name logs
				// an error and returns null.
				SLPrefabAttribute attribute = Attribute.GetCustomAttribute(type, typeof(SLPrefabAttribute)) as SLPrefabAttribute;
				if (attribute == null)
				{
					Debug.LogError("There is no Prefab Atrribute for Singleton of type \"" + type + "\".");
					return null;
				}

				string prefabName = attribute.Name;
				if (string.IsNullOrEmpty(prefabName))
				{
					Debug.LogError("Prefab name is empty for Singleton of type \"" + type + "\".");
					return null;
				}

				// A missing prefab leaves instanceObject null, so a failed load and a failed
				// instantiate end in the same error.
				GameObject prefab = Resources.Load<GameObject>(prefabName);
				GameObject instanceObject = prefab != null ? Instantiate<GameObject>(prefab) : null;
				if (instanceObject == null)
				{
					Debug.LogError("Could not find Prefab \"" + prefabName + "\" on Resources for Singleton of type \"" + type + "\".");
					return null;
				}

				instanceObject.name = prefabName;
				// Assigning through the setter updates _instantiated, so a prefab without the
				// component leaves it false and a component is added below.
				Instance = instanceObject.GetComponent<Garnedor>();
				if (!_instantiated)
				{
					Debug.LogWarning("There wasn't a component of type \"" + type + "\" inside prefab \"" + prefabName + "\". Creating one.");
					Instance = instanceObject.AddComponent<Garnedor>();
				}

				// With Persistent set, as it is on this class, the object is kept across scene
				// loads.
				if (attribute.Persistent)
				{
					DontDestroyOnLoad(_instance.gameObject);
				}

				return _instance;
			}
			private set
			{
				_instance = value;
				_instantiated = _instance != null;
			}
		}

		/// <summary>
		/// Any destroyed Garnedor makes the next Instance read search again. Only the current
		/// singleton resets initialized, so destroying a duplicate does not lead to a second
		/// tracker setup.
		/// </summary>
		void OnDestroy()
		{
			_instantiated = false;
			if (_instance == this)
			{
				initialized = false;
			}
		}

		void Awake()
		{
			if (LOG_ANALYTICS)
			{
				Debug.Log("awake GARNEDOR " + Garnedor.Instance);
			}
			// The singleton returned by Instance is initialized, not necessarily this object, so a
			// duplicate that wakes first still sets up the kept one.
			if (!Garnedor.initialized)
			{
				Garnedor.Instance._Initialize();
			}
		}

		//Private
		void _Initialize()
		{

			// The flag is set before any tracker is created, so a call that reaches here during
			// tracker setup returns at once.
			if (!Garnedor.initialized)
			{

				if (LOG_ANALYTICS)
				{
					Debug.Log("Garnedor // Initialize ");
				}


				Garnedor.initialized = true;

				// Instantiate all 
				int trackerCount = 0;
				// Null slots in trackerPrefabs are skipped and not counted; each clone is handed
				// the singleton's transform.
				foreach (Tracker trackerPrefab in this.trackerPrefabs)
				{
					if (trackerPrefab != null)
					{
						trackerCount++;
						Tracker tracker = GameObject.Instantiate(trackerPrefab);
						this.trackers.Add(tracker);
						tracker.Initialize(Garnedor.Instance.gameObject.transform);
						if (LOG_ANALYTICS_VERBOSE)
						{
							Debug.Log("Garnedor // Initialized Tracker " + tracker);
						}
					}
				}
				// An empty or all-null list only logs a warning, and later events then reach no
				// tracker.
				if (trackerCount == 0)
				{
					Debug.LogWarning("Garnedor // No trackers initialized. Ensure tracker prefabs are referenced.");
				}
			}

		}

		// Starts the Garnedor tracking
		public static void Initialize()
		{
			// Reading Instance may load the prefab; _Initialize does nothing if it has already
			// run.
			Garnedor.Instance._Initialize();
		}

		/// <summary>
		/// send all queued events to the tracking system
		/// </summary>
		public static void Send()
		{
			// Forwards to Send on each non-null tracker.
			Garnedor.Instance._Send();
		}

		/// <summary>
		/// End
		/// </summary>
		static public void End() { }

		// Event
		static public void Event(string category, string action, string label, float value) { Garnedor.Instance._TrackEvent(Garnedor.Instance.ConcatEventID(category, action, label, null), value); }
		static public void Event(string category, string action, float value) { Garnedor.Event(category, action, null, value); }
		static public void Event(string category, float value) { Garnedor.Event(category, null, null, value); }
		static public void Event(string category, string action, string label) { Garnedor.Instance._TrackEvent(Garnedor.Instance.ConcatEventID(category, action, label, null)); }
		static public void Event(string category, string action) { Garnedor.Event(category, action, null); }
		static public void Event(string category) { Garnedor.Event(category, null, null); }

		//StartProgress
		static public void StartProgress(string progEvent1, string progEvent2, string progEvent3, int value) { Garnedor.Instance._TrackProgressEvent(GarnedorProgressionStatus.Start, progEvent1, progEvent2, progEvent3, value); }
		static public void StartProgress(string progEvent1, string progEvent2, int value) { Garnedor.Instance._TrackProgressEvent(GarnedorProgressionStatus.Start, progEvent1, progEvent2, null, value); }
		static public void StartProgress(string progEvent1, int value) { Garnedor.Instance._TrackProgressEvent(GarnedorProgressionStatus.Start, progEvent1, null, null, value); }
		static public void StartProgress(string progEvent1, string progEvent2, string progEvent3) { Garnedor.Instance._TrackProgressEvent(GarnedorProgressionStatus.Start, progEvent1, progEvent2, progEvent3); }
		static public void StartProgress(string progEvent1, string progEvent2) { Garnedor.Instance._TrackProgressEvent(GarnedorProgressionStatus.Start, progEvent1, progEvent2, null); }
		static public void StartProgress(string progEvent1) { Garnedor.Instance._TrackProgressEvent(GarnedorProgressionStatus.Start, progEvent1, null, null); }

		//CompleteProgress
		static public void CompleteProgress(string progEvent1, string progEvent2, string progEvent3, int value) { Garnedor.Instance._TrackProgressEvent(GarnedorProgressionStatus.Complete, progEvent1, progEvent2, progEvent3, value); }
		static public void CompleteProgress(string progEvent1, string progEvent2, int value) { Garnedor.Instance._TrackProgressEvent(GarnedorProgressionStatus.Complete, progEvent1, progEvent2, null, value); }
		static public void CompleteProgress(string progEvent1, int value) { Garnedor.Instance._TrackProgressEvent(GarnedorProgressionStatus.Complete, progEvent1, null, null, value); }
		static public void CompleteProgress(string progEvent1) { Garnedor.Instance._TrackProgressEvent(GarnedorProgressionStatus.Complete, progEvent1, null, null); }
		static public void CompleteProgress(string progEvent1, string progEvent2) { Garnedor.Instance._TrackProgressEvent(GarnedorProgressionStatus.Complete, progEvent1, progEvent2, null); }
		static public void CompleteProgress(string progEvent1, string progEvent2, string progEvent3) { Garnedor.Instance._TrackProgressEvent(GarnedorProgressionStatus.Complete, progEvent1, progEvent2, progEvent3); }

		//FailProgress
		static public void FailProgress(string progEvent1, int value)	{ Garnedor.Instance._TrackProgressEvent(GarnedorProgressionStatus.Fail, progEvent1, null, null, value); }
		static public void FailProgress(string progEvent1, string progEvent2, int value) { Garnedor.Instance._TrackProgressEvent(GarnedorProgressionStatus.Fail, progEvent1, progEvent2, null, value); }
		static public void FailProgress(string progEvent1, string progEvent2, string progEvent3, int value) { Garnedor.Instance._TrackProgressEvent(GarnedorProgressionStatus.Fail, progEvent1, progEvent2, progEvent3, value); }
		static public void FailProgress(string progEvent1) { Garnedor.Instance._TrackProgressEvent(GarnedorProgressionStatus.Fail, progEvent1, null, null); }
		static public void FailProgress(string progEvent1, string progEvent2) { Garnedor.Instance._TrackProgressEvent(GarnedorProgressionStatus.Fail, progEvent1, progEvent2, null); }
		static public void FailProgress(string progEvent1, string progEvent2, string progEvent3) { Garnedor.Instance._TrackProgressEvent(GarnedorProgressionStatus.Fail, progEvent1, progEvent2, progEvent3); }


		/// <summary>
		/// Tracker is a Unity object, so trackers destroyed since setup compare equal to null and
		/// are skipped.
		/// </summary>
		void _TrackEvent(string eventID, float value)
		{
			foreach (Tracker t in Garnedor.Instance.trackers)
			{
				if (t != null)
				{
					t.TrackEvent(eventID, value);
				}
			}
		}

		void _TrackEvent(string eventID)
		{
			foreach (Tracker t in Garnedor.Instance.trackers)
			{
				if (t != null)
				{
					t.TrackEvent(eventID);
				}
			}
		}

		/// <summary>
		/// The ID is rebuilt for each tracker from the three parts, with the fourth part always
		/// null.
		/// </summary>
		void _TrackProgressEvent(GarnedorProgressionStatus status, string progEvent1, string progEvent2, string progEvent3)
		{
			foreach (Tracker t in Garnedor.Instance.trackers)
			{
				if (t != null)
				{
					t.TrackProgressEvent(status, ConcatEventID(progEvent1, progEvent2, progEvent3, null));
				}
			}
		}

		void _TrackProgressEvent(GarnedorProgressionStatus status, string progEvent1, string progEvent2, string progEvent3, int value)
		{
			foreach (Tracker t in Garnedor.Instance.trackers)
			{
				if (t != null)
				{
					t.TrackProgressEvent(status, ConcatEventID(progEvent1, progEvent2, progEvent3, null), value);
				}
			}
		}

		void _Send()
		{
			foreach (Tracker t in Garnedor.Instance.trackers)
			{
				if (t != null)
				{
					t.Send();
				}
			}
		}

		/// <summary>
		/// Joins the non-null parts with colons. A null first part gives an empty ID whatever
		/// follows. For example, ("world", null, "boss", null) gives "world:boss".
		/// </summary>
		private string ConcatEventID(string p1, string p2, string p3, string p4)
		{
			string eventID = p1;
			if (eventID == null)
			{
				return string.Empty;
			}
			if (p2 != null) { eventID += ":" + p2; }
			if (p3 != null) { eventID += ":" + p3; }
			if (p4 != null) { eventID += ":" + p4; }

			return eventID;
		}

	}
}
