/*
 * Keeps one persistent instance that schedules a single local reminder for when the mystery timer
 * in Inventory runs out, using epoch seconds from the unbiased clock. The
 * scheduleNotificationOnExit flag decides whether pausing or quitting schedules the reminder.
 * ScheduleNotifications clears that flag after scheduling, so later pauses do nothing until the
 * flag is set again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GKSNTP : MonoBehaviour {
    public static GKSNTP Instance;
    public static bool checkForTimeOnResume = true;

    public static Action onTimerValidated;
    public static Action onPauseResumed;
    public bool scheduleNotificationOnExit;
    private DateTime timeAtAppFocus;

    public bool isTimeAvailable {
        get { return true; }
    }

    public void ScheduleNotifications() {
        if (!Inventory.Notifications)
            return;
        // Uses Unity's bool conversion, which is false once the instance is missing or destroyed.
        if (GKSNTP.Instance) {
            // Seconds left on the timer; a negative value means the timer has already run out, and
            // nothing is scheduled.
            int timeRemainingOnTimer = (int)(Inventory.MysteryTimer - GKSNTP.Instance.CurrentTime);
            UnityEngine.Debug.Log("timeRemainingOnTimer " + timeRemainingOnTimer);
            if (timeRemainingOnTimer < 0)
                return;
            // Existing reminders are cancelled first, so only one stays pending.
            this.CancelAllNotifications();
            // The reminder fires a minute after the timer ends: 300 seconds left gives a delay of
            // 360.
            double time = 60 + timeRemainingOnTimer;
            string message = DB.COPY.notify_message.copy;
            SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification(DB.COPY.Bundle_3.copy, message, (int)time);
            this.scheduleNotificationOnExit = false;
            UnityEngine.Debug.Log("SetNotificationIOS " + message + " For Time " + UnbiasedTime.Instance.Now().ToLocalTime().ToLongTimeString() + " + " + time.ToString());
        }
    }

    public void CancelAllNotifications() {
        UnityEngine.Debug.LogWarning("ALL NOTIFICATIONS CLEARED");
        // Returns quietly when the Android notification manager singleton does not exist.
        if (!SA_Singleton<AndroidNotificationManager>.instance)
            return;
        SA_Singleton<AndroidNotificationManager>.instance.CancelAllLocalNotifications();
    }

    public List<ISN_LocalNotification> GetPendingNotifications() {
        List<ISN_LocalNotification> notificationList = ISN_Singleton<IOSNotificationController>.Instance.LoadPendingNotifications(false);
        using (List<ISN_LocalNotification>.Enumerator enumerator = notificationList.GetEnumerator()) {
            while (enumerator.MoveNext()) {
                ISN_LocalNotification current = enumerator.Current;
                UnityEngine.Debug.Log(current.Date.ToString() + ": " + current.Message);
            }
        }
        return notificationList;
    }

    private void OnNotificationScheduleResult(ISN_Result res) {
        // Unsubscribes itself, so one subscription handles exactly one result.
        IOSNotificationController.OnNotificationScheduleResult -= this.OnNotificationScheduleResult;
        if (!res.IsSucceeded)
            return;
        this.scheduleNotificationOnExit = false;
    }

    public long CurrentTime {
        get {
            // Whole seconds since the Unix epoch; the cast truncates fractions of a second.
            return (long)(UnbiasedTime.Instance.Now() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
    }

    private void Awake() {
        GKSNTP.Instance = this;
        // Survives scene loads, so the pause and quit handlers keep running.
        UnityEngine.Object.DontDestroyOnLoad(this);
    }

    private void OnApplicationPause(bool paused) {
        // Acts only when the app goes into the background, not when it resumes.
        if (!paused)
            return;
        UnityEngine.Debug.Log("GKSNTP onPause Called " + paused.ToString() + " scheduleNotificationOnExit: " + this.scheduleNotificationOnExit);
        if (!this.scheduleNotificationOnExit)
            return;
        this.ScheduleNotifications();
    }

    private void OnApplicationQuit() {
        UnityEngine.Debug.Log("GKSNTP onQuit Called " + this.scheduleNotificationOnExit);
        if (!this.scheduleNotificationOnExit)
            return;
        // The flag is cleared before scheduling, so it is off even when ScheduleNotifications
        // returns early.
        this.scheduleNotificationOnExit = false;
        this.ScheduleNotifications();
    }

    private string ConvertToTimer(long amount) {
        // Formats seconds as hours, minutes and seconds with no wrap on hours: 3725 gives 01:02:05
        // and 90000 gives 25:00:00.
        return string.Format("{0:00}:{1:00}:{2:00}", amount / 3600L, amount / 60L % 60L, amount % 60L);
    }
}
