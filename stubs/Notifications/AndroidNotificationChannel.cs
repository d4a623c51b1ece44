// Stand-in for Unity's AndroidNotificationChannel.
namespace Unity.Notifications.Android;

public struct AndroidNotificationChannel
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public Importance Importance { get; set; }

    public AndroidNotificationChannel(string id, string name, string description, Importance importance)
    {
        (Id, Name, Description, Importance) = (id, name, description, importance);
    }
}
