/*
 * Connects to Google Play game services and passes the outcome to the game through
 * TELROZOEvents.OnGooglePlayReady. Initialize must run first: it subscribes the three static
 * handlers and starts a connection only when the saved auto-login setting is on. A successful
 * connection result turns auto-login on and requests the achievement list. A cancelled one turns
 * it off, so the next Initialize will not connect by itself. The ready event can be raised several
 * times for one connection, by the state change, the connection result and the achievement load.
 */
using System;

public class AchievementManager {

    /// <summary>
    /// Each call adds another subscription to each event, so handlers run once per call made.
    /// </summary>
    public static void Initialize() {

        TELROZONative.LogCatWarning("Initialize Android Achievements");

        //subscribe to connection established delegate
        GooglePlayConnection.ActionConnectionStateChanged += OnConnectionStateChanged;

        //subscribed to connection result result event
        GooglePlayConnection.ActionConnectionResultReceived += OnConnectionResultReceived;

        GooglePlayManager.ActionAchievementsLoaded += OnAchievementsLoaded;

        // autologin if the flag is true
        if (Inventory.autoLoginGooglePlay)
            DoLogin();
    }

    public static void DoLogin() {

        GooglePlayConnection.Instance.Connect();

    }
    

    /// <summary>
    /// True only in the connected state; Inventory.AwardAchievement checks it before submitting an
    /// unlock.
    /// </summary>
    public static bool isReady {
        get { return GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED; }
    }

    public static void ShowAchievementsAndroid () {
        GooglePlayManager.Instance.ShowAchievementsUI();
    }

    /// Submit the achieved achievement, to google play
    public static void SubmitAchievementAndroid (string id) {
        // Takes the Google Play achievement id, not the game's own enum;
        // Inventory.AwardAchievement does that mapping.
        GooglePlayManager.Instance.UnlockAchievementById(id);
    }

    private static void OnConnectionStateChanged(GPConnectionState connectionState) {
        TELROZONative.LogCatWarning("After state change, state is now: " + connectionState);

        // State changed to a  final state...
        switch (connectionState)
        {
            // Only these two states raise the ready event; any other state is logged and otherwise
            // ignored.
            case GPConnectionState.STATE_DISCONNECTED:
            case GPConnectionState.STATE_CONNECTED:
                TELROZOEvents.OnGooglePlayReady(connectionState == GPConnectionState.STATE_CONNECTED);
                break;
        }
    }

    private static void OnConnectionResultReceived(GooglePlayConnectionResult result) {
        // On success auto-login is stored as on, so Initialize reconnects by itself on later
        // launches.
        if (result.IsSuccess)
        {

            //update the login setting to indicate that autologin is true
            Inventory.autoLoginGooglePlay = true;
            GooglePlayManager.Instance.LoadAchievements();

            TELROZONative.LogCatWarning("Connection successful: " + result.code.ToString() + "  current account: " + GooglePlayManager.Instance.currentAccount + " id:" + GooglePlayManager.Instance.player.playerId);
        }
        else {
            TELROZONative.LogCatWarning("Connection failed with code: " + result.code.ToString());
            // Only a cancel turns auto-login off; any other failure code leaves the saved setting
            // as it was.
            if (result.code == GP_ConnectionResultCode.CANCELED)
            {
                TELROZONative.LogCatWarning("AUTO LOGIN DISABLED");
                //switch the autologin to the value of false
                Inventory.autoLoginGooglePlay = false;
            }
        }

        TELROZONative.LogCatWarning(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>OnConnect: Current AchievementManager state: " + GooglePlayConnection.State + " result:" + result.IsSuccess + " " + result.ToString());
        TELROZONative.LogCatWarning(GooglePlayManager.Instance.GetPlayServicesStatus().ToString());

        // Raised for failure too, with false, so listeners always hear the outcome of a connection
        // attempt.
        TELROZOEvents.OnGooglePlayReady(result.IsSuccess);
    }
    
    static void OnAchievementsLoaded(GooglePlayResult result) {
        // Unsubscribes itself, so only the first load after Initialize is reported until
        // Initialize subscribes it again.
        GooglePlayManager.ActionAchievementsLoaded -= OnAchievementsLoaded;


        if (result.IsSucceeded) {
            TELROZONative.LogCatWarning("Achievements loaded:" + GooglePlayManager.Instance.Achievements.Count);
        }
        else {
            TELROZONative.LogCatWarning("Achievements Loaded error: " + result.Message);
        }

       
        // Readiness here depends on whether the achievement list loaded, not only on the
        // connection.
        TELROZOEvents.OnGooglePlayReady(result.IsSucceeded);
        
    }
}
