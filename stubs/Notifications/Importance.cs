// Stand-in for Unity's notification Importance (the value used).
namespace Unity.Notifications.Android;

public enum Importance { Default = 3 }
