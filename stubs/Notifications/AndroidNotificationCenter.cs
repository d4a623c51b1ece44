// Stand-in for Unity's AndroidNotificationCenter: records what is scheduled.
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Notifications.Android;

public static class AndroidNotificationCenter
{
    // Cleared on Engine.Reset.
    public static readonly List<AndroidNotification> Scheduled = new List<AndroidNotification>();

    private static readonly HashSet<string> s_Channels = new HashSet<string>();
    private static int s_LastId;

    static AndroidNotificationCenter() => Engine.Resetting += () => { Scheduled.Clear(); s_Channels.Clear(); };

    public static void RegisterNotificationChannel(AndroidNotificationChannel channel) => s_Channels.Add(channel.Id);

    // Android drops one sent to an unregistered channel.
    public static int SendNotification(AndroidNotification notification, string channelId)
    {
        if (s_Channels.Contains(channelId)) Scheduled.Add(notification);
        return ++s_LastId;
    }

    public static void CancelAllNotifications() => Scheduled.Clear();
}
