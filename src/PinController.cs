using UnityEngine;

/// <summary>
/// One pin of the rack: remembers its spot and counts as knocked down once it tilts or leaves
/// the spot.
/// </summary>
public class PinController : MonoBehaviour
{
    /// <summary>
    /// A pin tilted more than this many degrees, or moved more than this many metres (half the
    /// pin spacing) from its spot, is down.
    /// </summary>
    private const float DOWN_ANGLE = 30f;
    private const float DOWN_DISTANCE = 0.15f;

    private bool m_HasSpot = false;
    private Vector3 m_SpotPosition;
    private Quaternion m_SpotRotation;

    public int PinNumber { get; set; }

    /// <summary>
    /// The first call takes the pin's place as its spot; later calls stand it back up there.
    /// </summary>
    public void Init()
    {
        if (!m_HasSpot)
        {
            m_HasSpot = true;
            m_SpotPosition = transform.position;
            m_SpotRotation = transform.rotation;
        }

        transform.position = m_SpotPosition;
        transform.rotation = m_SpotRotation;
        Rigidbody body = GetComponent<Rigidbody>();
        body.velocity = Vector3.zero;
        body.angularVelocity = Vector3.zero;
    }

    //-----------------------------------------------------------------------
    public bool IsKnockDown()
    {
        return Vector3.Angle(transform.up, Vector3.up) > DOWN_ANGLE ||
               Vector3.Distance(transform.position, m_SpotPosition) > DOWN_DISTANCE;
    }
}
