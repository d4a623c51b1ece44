// Stand-in for Unity's AndroidNotification.
using System;

namespace Unity.Notifications.Android;

/// <summary>
/// This stub keeps only title, text and fire time, while the real struct has many more settings.
/// </summary>
public struct AndroidNotification
{
    public string Title { get; set; }
    public string Text { get; set; }
    public DateTime FireTime { get; set; }

    public AndroidNotification(string title, string text, DateTime fireTime)
    {
        (Title, Text, FireTime) = (title, text, fireTime);
    }
}
