using System;
using Unity.Notifications.Android;

/// <summary>
/// Local notifications (Android), on one channel.
/// </summary>
public static class UtilPush
{
    private const string ChannelId = "bowling_notice";

    //-----------------------------------------------------------------------
    public static void SendLocalPush(string title, string message, TimeSpan delay)
    {
        // Registering a channel that exists changes nothing, so it is simply done before each send.
        AndroidNotificationCenter.RegisterNotificationChannel(new AndroidNotificationChannel(ChannelId, "Notice", "Game reminders", Importance.Default));
        AndroidNotificationCenter.SendNotification(new AndroidNotification(title, message, DateTime.Now + delay), ChannelId);
    }

    //-----------------------------------------------------------------------
    public static void CancelAllLocalPush()
    {
        AndroidNotificationCenter.CancelAllNotifications();
    }
}
