using UnityEngine;

/// <summary>
/// Moves the main camera: the lobby view, the 3 s lane preview, standing behind the ball while it
/// is aimed, following it while it rolls, and holding still where it is told to stop.
/// </summary>
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// The offset behind and above the ball while following (also where the preview ends), and
    /// the position high above the lane for the lobby, the waiting view and the preview's start.
    /// </summary>
    private static readonly Vector3 FOLLOW_OFFSET = new Vector3(0f, 0.6f, -1.5f);
    private static readonly Vector3 HIGH_POSITION = new Vector3(0f, 3f, -4f);
    private const float PREVIEW_TIME = 3f;

    private Transform m_Target = null;
    private bool m_IsFollow = false;
    private bool m_IsLook = false;
    private float m_PreviewElapsed = PREVIEW_TIME;

    private Transform CameraTransform
    {
        get { return Camera.main != null ? Camera.main.transform : transform; }
    }

    /// <summary>
    /// Stands behind the target, which is aimed from there; null leaves the camera where it is.
    /// </summary>
    public void Init(Transform target)
    {
        m_Target = target;
        m_IsFollow = false;
        m_IsLook = false;
        if (target != null)
        {
            CameraTransform.position = target.position + FOLLOW_OFFSET;
            CameraTransform.LookAt(target.position + Vector3.forward * 2f);
        }
    }

    //-----------------------------------------------------------------------
    public void Lobby()
    {
        Init(null);
        m_PreviewElapsed = PREVIEW_TIME;
        CameraTransform.position = HIGH_POSITION;
        CameraTransform.rotation = Quaternion.Euler(20f, 0f, 0f);
    }

    /// <summary>
    /// Swoops from high above the lane down behind the foul line over 3 seconds.
    /// </summary>
    public void Preview()
    {
        Init(null);
        m_PreviewElapsed = 0f;
    }

    /// <summary>
    /// Follows the ball once it is shot.
    /// </summary>
    public void Shot(Transform ball)
    {
        Init(ball);
        m_IsFollow = true;
    }

    //-----------------------------------------------------------------------
    public void OpponetMove(Transform opponentBall)
    {
        Shot(opponentBall);
    }

    //-----------------------------------------------------------------------
    public void OpponetWaiting()
    {
        Lobby();
    }

    /// <summary>
    /// The camera holds before the pins and keeps watching the ball.
    /// </summary>
    public void HitPin()
    {
        m_IsFollow = false;
        m_IsLook = m_Target != null;
    }

    //-----------------------------------------------------------------------
    public void HitGutter()
    {
        HitPin();
    }

    /// <summary>
    /// The single-play gutter view holds the same way.
    /// </summary>
    public void HitGutter02()
    {
        HitPin();
    }

    //-----------------------------------------------------------------------
    public void Stop()
    {
        m_IsFollow = false;
        m_IsLook = false;
    }

    //-----------------------------------------------------------------------
    private void LateUpdate()
    {
        if (m_PreviewElapsed < PREVIEW_TIME)
        {
            m_PreviewElapsed += Time.deltaTime;
            float t = Mathf.Clamp01(m_PreviewElapsed / PREVIEW_TIME);
            CameraTransform.position = Vector3.Lerp(HIGH_POSITION, FOLLOW_OFFSET, t);
            CameraTransform.LookAt(Vector3.forward * 2f);
        }
        else if (m_Target != null && m_IsFollow)
        {
            CameraTransform.position = m_Target.position + FOLLOW_OFFSET;
            CameraTransform.LookAt(m_Target.position + Vector3.forward * 2f);
        }
        else if (m_Target != null && m_IsLook)
        {
            CameraTransform.LookAt(m_Target.position);
        }
    }
}
