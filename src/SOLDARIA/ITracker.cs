using UnityEngine;

namespace SOLDARIA {
    /// <summary>
    /// What Garnedor needs from every tracker it creates.
    /// </summary>
    public interface ITracker {
        void Initialize(Transform parent);
        void Initialize();
        void Send();
        void TrackEvent(string eventID, float value);
        void TrackEvent(string eventID);
        void TrackProgressEvent(GarnedorProgressionStatus status, string eventID);
        void TrackProgressEvent(GarnedorProgressionStatus status, string eventID, int value);
    }
}
