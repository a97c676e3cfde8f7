/*
 * Gives public methods that each forward one fixed test call to SOLDARIA.Garnedor: two design
 * events, an explicit Send, and start, fail and complete calls for the same Level1/SubLevel1
 * progression with distinct values. Load switches to GarnedorNewScene, whose own Load switches
 * back. Two private helpers turn a string into ASCII bytes and sign bytes with HMAC-SHA256.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class AnalyticsTester : MonoBehaviour {
    private byte[] BuildPostData( string str ) {
        return System.Text.Encoding.ASCII.GetBytes( str );
    }

    /// <summary>
    /// The key is ASCII-encoded, so any non-ASCII character in it becomes '?' before hashing; the
    /// 32-byte digest is returned as a 44-character Base64 string.
    /// </summary>
    private string GenerateAuthorizationHeader( string key, byte[] messageBytes ) {
        var encoding = System.Text.Encoding.ASCII;
        using( var hmacsha256 = new System.Security.Cryptography.HMACSHA256( encoding.GetBytes( key ))) {
            byte[] hash = hmacsha256.ComputeHash( messageBytes );
            return Convert.ToBase64String( hash );
        }
    }

    private void Start() {
    }

    public void Load() {
        SceneManager.LoadScene( "GarnedorNewScene" );
    }

    public void TrackDesignAA() {
        // S1) event ID
        // S2) object ID
        // S3) event specific ID
        // F1) value
        SOLDARIA.Garnedor.Event( "A", "A", "A", 123 );
    }

    public void TrackDesignAB() {
        // S1) event ID
        // S2) object ID
        // F1) value
        SOLDARIA.Garnedor.Event( "A", "B", 456 );
    }

    public void TrackSend() {
        SOLDARIA.Garnedor.Send();
    }

    public void TrackProgressionStart() {
        // S1) progression status (subcategory)
        // S2) event specific ID
        // F1) value
        SOLDARIA.Garnedor.StartProgress( "Level1", "SubLevel1", 0 );
    }

    public void TrackProgressionFail() {
        SOLDARIA.Garnedor.FailProgress( "Level1", "SubLevel1", 555 );
    }

    public void TrackProgressionComplete() {
        SOLDARIA.Garnedor.CompleteProgress( "Level1", "SubLevel1", 888 );
    }

    private void TrackErrorEvent() {
    }

    private void SetCustomDimension() {
    }
}
