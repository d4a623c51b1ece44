using UnityEngine;

/// <summary>
/// Marks the point the gold particles fly to (UIMessageBox.goldMoveTarget). The effect and its
/// completion call are set up in the scene, so the marker has no code.
/// </summary>
public class ParticleMoveTarget : MonoBehaviour
{
}
