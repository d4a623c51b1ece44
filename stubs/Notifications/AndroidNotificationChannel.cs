// Stand-in for Unity's AndroidNotificationChannel.
namespace Unity.Notifications.Android;

public struct AndroidNotificationChannel
{
    public string Id { get; set; }

    /// <summary>
    /// Name, description and importance are dropped, and only Id is kept.
    /// </summary>
    public AndroidNotificationChannel(string id, string name, string description, Importance importance) => Id = id;
}
