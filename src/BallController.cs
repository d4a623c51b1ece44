using Photon.Pun;
using UnityEngine;

/// <summary>
/// The bowling ball: holds still until shot, takes spin while rolling, and reports what it
/// touches to the running match controller (pins, gutter, camera stop and lane end).
/// </summary>
public class BallController : MonoBehaviour
{
    /// <summary>
    /// Roll speed in m/s along the shot direction, and the sideways speed a unit of spin input
    /// adds per point of the spin stat.
    /// </summary>
    private const float SPEED = 8f;
    private const float SPIN_SCALE = 0.5f;

    [SerializeField]
    private GameObject m_SpeedUpEffect = null;

    private Rigidbody m_Rigidbody = null;
    private Vector3 m_StartPosition;
    private bool m_IsRolling = false;
    private bool m_IsHitPin = false;
    private bool m_IsGutter = false;

    //-----------------------------------------------------------------------
    private void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_StartPosition = transform.position;
        Init();
    }

    /// <summary>
    /// Back on its start spot, still, ready for the next roll.
    /// </summary>
    public void Init()
    {
        Despawn();
        transform.position = m_StartPosition;
        transform.rotation = Quaternion.identity;
        m_IsHitPin = false;
        m_IsGutter = false;
    }

    /// <summary>
    /// Stops the ball where it is and drops the speed-up effect.
    /// </summary>
    public void Despawn()
    {
        m_IsRolling = false;
        m_SpeedUpEffect.SetActive(false);
        m_Rigidbody.velocity = Vector3.zero;
        m_Rigidbody.angularVelocity = Vector3.zero;
        m_Rigidbody.isKinematic = true;
    }

    /// <summary>
    /// The spin stat takes effect through Spin while the ball rolls.
    /// </summary>
    public void Shot(Vector3 direction, int spin = 0)
    {
        m_IsRolling = true;
        m_Rigidbody.isKinematic = false;
        m_Rigidbody.velocity = direction.normalized * SPEED;
    }

    //-----------------------------------------------------------------------
    public void InitSpin()
    {
        m_Rigidbody.angularVelocity = Vector3.zero;
    }

    /// <summary>
    /// Spin input bends the roll sideways until the ball reaches the pins; a higher spin stat
    /// bends it more.
    /// </summary>
    public void Spin(float input, int spin)
    {
        if (m_IsRolling && !m_IsHitPin)
        {
            m_Rigidbody.velocity += Vector3.right * input * spin * SPIN_SCALE;
            m_Rigidbody.angularVelocity = Vector3.forward * -input * spin;
        }
    }

    //-----------------------------------------------------------------------
    public void AttachSpeedUpEffect()
    {
        m_SpeedUpEffect.SetActive(true);
    }

    /// <summary>
    /// The opponent's ball went into the gutter on their side.
    /// </summary>
    [PunRPC]
    public void HitGutterOpponet()
    {
        SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(105));
    }

    //-----------------------------------------------------------------------
    private void OnCollisionEnter(Collision collision)
    {
        Report(collision.gameObject);
    }

    //-----------------------------------------------------------------------
    private void OnTriggerEnter(Collider other)
    {
        Report(other.gameObject);
    }

    /// <summary>
    /// Pins are found by their PinController; the gutter, the camera stop and the lane end by tag
    /// or name ("Gutter", "CameraStop", "End"). Only a rolling ball reports.
    /// </summary>
    private void Report(GameObject other)
    {
        BaseGameController game = FindObjectOfType<BaseGameController>();
        if (!m_IsRolling || game == null)
        {
            return;
        }

        PinController pin = other.GetComponentInParent<PinController>();
        if (pin != null)
        {
            if (!m_IsHitPin)
            {
                m_IsHitPin = true;
                game.HitFirstPin();
            }
            game.HitPin(pin);
        }
        else if (IsNamed(other, "Gutter"))
        {
            if (!m_IsGutter)
            {
                m_IsGutter = true;
                game.HitGutter();
            }
        }
        else if (IsNamed(other, "CameraStop"))
        {
            game.StopCamera();
        }
        else if (IsNamed(other, "End"))
        {
            game.HitEnd();
        }
    }

    //-----------------------------------------------------------------------
    private static bool IsNamed(GameObject go, string name)
    {
        return go.tag == name || go.name == name;
    }
}
