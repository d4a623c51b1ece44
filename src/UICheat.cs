using UnityEngine;

/// <summary>
/// The debug panel's object in the main scene. The game only hides it (AppManager.EnableCheat);
/// it has no commands of its own.
/// </summary>
public class UICheat : MonoBehaviour
{
}
