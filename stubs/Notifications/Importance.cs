// Stand-in for Unity's notification Importance.
namespace Unity.Notifications.Android;

public enum Importance { None, Low, Default, High }
