/*
 * A Tracker that never transmits anything: each override only writes its arguments to the Unity
 * console when the inspector flag LOG_ANALYTICS is set, and Send does nothing.
 */
using UnityEngine;
using SOLDARIA;

namespace SOLDARIA {
    public class DebugTracker : Tracker {
        #region Variables
        [Header("Debugging:")]
        public bool LOG_ANALYTICS;
        public bool LOG_ANALYTICS_VERBOSE;
        #endregion

        #region Functions
        /// <summary>
        /// Reparents this component's GameObject under parent, so it follows that hierarchy and is
        /// destroyed with it, then runs the parameterless Initialize to log.
        /// </summary>
        public override void Initialize( Transform parent ) {
            gameObject.transform.parent = parent;
            Initialize();
        }

        public override void Initialize() {
            if ( LOG_ANALYTICS )
                Debug.Log( "Garnedor // Debug Tracker // Initialize" );
        }

        public override void Send() {
        }

        public override void TrackEvent( string eventID, float value ) {
            if ( LOG_ANALYTICS )
                Debug.Log( "Garnedor // Debug Tracker // Event // " + eventID + ", " + value );
        }

        public override void TrackEvent( string eventID ) {
            if ( LOG_ANALYTICS )
                Debug.Log( "Garnedor // Debug Tracker // Event // " + eventID );
        }

        public override void TrackProgressEvent( GarnedorProgressionStatus status, string eventID ) {
            if ( LOG_ANALYTICS )
                Debug.Log( "Garnedor // Debug Tracker // Progress Event // " + status + " / " + eventID );
        }

        /// <summary>
        /// Values are joined by string concatenation, so status prints as its enum member name,
        /// e.g. 'Progress Event // &lt;status&gt; / Level1 / 555'.
        /// </summary>
        public override void TrackProgressEvent( GarnedorProgressionStatus status, string eventID, int value ) {
            if ( LOG_ANALYTICS )
                Debug.Log( "Garnedor // Debug Tracker // Progress Event // " + status + " / " + eventID + " / " + value );
        }
        #endregion
    }
}
