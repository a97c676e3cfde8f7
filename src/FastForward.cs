/*
 * Speeds up game time while this UI button is held, returning to normal speed when play is
 * inactive or a trap has fired, and reports each hold's real-time length to analytics.
 */
using UnityEngine;
using UnityEngine.UI;

public class FastForward : Button {
    public float speed = 2.0f;

    private bool isFastForward;
    private float timeStartFastForward;

    public void Update() {
        // Returning here leaves timeScale at the 0 that pausing set.
        if(GameManager.gamePaused) {
            return;
        }

        if(!GameManager.isGameActive || TrapTile.hasTrapActivated) {
            Time.timeScale = 1.0f;
            DoneFastForward();
        } else {
            DoFastForward();
        }
    }

    void DoFastForward() {
        float scale = 1.0f;
        if(IsPressed()) {
            scale = speed;
            if(!isFastForward) {
                isFastForward = true;
                timeStartFastForward = Time.realtimeSinceStartup;
            }
        } else {
            DoneFastForward();
        }
        Time.timeScale = (IsPressed()) ? scale : 1.0f;
    }

    void DoneFastForward() {
        if(!isFastForward) {
            return;
        }
        
        isFastForward = false;
        // realtimeSinceStartup ignores timeScale, so this is real seconds held.
        float totalFastForwardTime = Time.realtimeSinceStartup - timeStartFastForward;
        AnalyticsManager.DidFastForward(totalFastForwardTime);
    }
}
