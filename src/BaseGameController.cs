/*
 * Shared base for bowling game controllers. It turns pointer drags into ball placement, backswing
 * and a shot, reads spin from swipes or the gyroscope, lays out pin positions and swaps the lane
 * material. The virtual hooks are empty here, and m_Fsm and m_BallController are never assigned in
 * this class, so derived controllers must supply them before the helpers run. InitInput resets the
 * drag anchors and backswing used by UpdateInput, and InitSpin resets the spin anchor used by
 * UpdateSpin. SaveDefaultLane records the lane material so ChangeDefaultLane can restore it after
 * ChangeLane.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;
using Photon.Pun;
using MonsterLove.StateMachine;
using UnityEngine.EventSystems;
using ExitGames.Client.Photon;


public class BaseGameController : MonoBehaviourPunCallbacks
{
	/// <summary>
	/// Declared for derived controllers' state machines; this class never changes state itself.
	/// </summary>
	public enum State {
		Entry,
		Loading,
		Matching,
		GameStart,
		OpponetTurnWaiting,
		SpawnPin,
		UserInput,
		Rolling,
		CalcScore,
		TurnStart,
		FrameStart,
		RollFinish,
		TurnFinish,
		GameFinish,
		GameFinishByMe,
		UserInputMoveX,
	}


	/// <summary>
	/// Head-pin position; both pin layouts are built outward from it.
	/// </summary>
	[SerializeField]
	protected Transform m_PinStart = null;
	[SerializeField]
	protected CameraController m_CameraController = null;

	protected BallController m_BallController = null;
	protected List<PinController> m_Pins = new List<PinController>();

	protected StateMachine<State> m_Fsm = null;
	protected BowlingScore m_MeScore = new BowlingScore();

	/// <summary>
	/// Backswing progress from 0 (ball at its base height) to 1 (fully raised and pulled back).
	/// UpdateInput turns it into eased Y and Z positions.
	/// </summary>
	private float m_BallLerp = 0.0f;
	/// <summary>
	/// Normalised pointer position where the drag began. Its Y is compared each frame to detect up
	/// or down motion, while the pixel version below aims the shot.
	/// </summary>
	private Vector2 m_DragStart = Vector3.zero;
	private Vector2 m_SpinDragStart = Vector3.zero;
	private Vector3 m_DragStartReal = Vector3.zero;
	private bool m_IsDown = false;

	/// <summary>
	/// Base Y that the backswing offset is added to; set by InitInput.
	/// </summary>
	private float m_BallHeight = 0.1f;

	private Material m_LaneDefaultMat = null;

	public virtual void InitGame() {}
	public virtual void StartGame(int id) {}
	public virtual void HitGutter() {}
	public virtual void HitFirstPin() {}
	public virtual void HitPin(PinController pinController) {}

	public virtual void StopCamera() {}

	public virtual void HitEnd() {}


	public virtual void DestroyGame() {}



	/// <summary>
	/// Maps screen pixels to -0.5..0.5 centred on the screen. On a 1080×1920 screen, (540, 1440)
	/// gives (0, 0.25).
	/// </summary>
	private Vector2 GetNormalizedMousePosition(Vector3 mousePosition)
	{
		float posX = mousePosition.x / Screen.width;
		float posY = mousePosition.y / Screen.height;
		return new Vector2(posX-0.5f, posY-0.5f);
	}

	//-----------------------------------------------------------------------
	protected void InitInput(float ballHeight) 
	{
		// Both anchors are taken from the current pointer so a throw starts with no drag delta.
		// m_IsDown stays false until a fresh press.
		m_BallLerp = 0f;
		m_BallHeight = ballHeight;

		m_IsDown = false;
		m_DragStart = GetNormalizedMousePosition(Input.mousePosition);
		m_DragStartReal = Input.mousePosition;
	}

	//-----------------------------------------------------------------------
	protected void UpdateInputX() 
	{
		// Placement only: while the pointer is held, the ball follows the floor hit point in X and
		// the anchor's X moves with it, so only vertical motion remains as drag. Presses over UI
		// are ignored.
		if ( EventSystem.current.IsPointerOverGameObject() == false )
		{
			if ( Input.GetMouseButtonDown(0) ) 
	        {
	            m_DragStart = GetNormalizedMousePosition(Input.mousePosition);
	            m_DragStartReal = Input.mousePosition;
	            m_IsDown = true;
	        }
	        else if ( Input.GetMouseButtonUp(0) )
	        {
                m_IsDown = false;
            }

            if ( m_IsDown == true )
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                // Only the StageFloor layer is hit, up to 1000 units away. The first array entry
                // is used, and RaycastAll does not sort its results by distance.
                LayerMask StageFloor = (1 << LayerMask.NameToLayer("StageFloor"));
                RaycastHit[] hits = Physics.RaycastAll(ray, 1000, StageFloor);
                if ( hits.Length > 0 )
                {
                    Vector3 posViewPortXY = Camera.main.WorldToViewportPoint(hits[0].point);
                    // The ball moves only while the hit point lies in the central 90% of the view
                    // width.
                    if ( posViewPortXY.x > 0.05f && posViewPortXY.x < 0.95f )
                    {
                        m_BallController.transform.position = new Vector3(hits[0].point.x, m_BallController.transform.position.y, m_BallController.transform.position.z);
                        Vector2 mousePosition = GetNormalizedMousePosition(Input.mousePosition);
                        m_DragStart.x = mousePosition.x;
                        m_DragStartReal.x = Input.mousePosition.x;
                    }
                }
            }
		}
	}

	//-----------------------------------------------------------------------
	protected bool UpdateInput() 
	{

		// Returns true on the frame a shot is fired. The first block repeats UpdateInputX's
		// sideways placement; the second turns vertical drag into backswing or a throw.
		if ( EventSystem.current.IsPointerOverGameObject() == false )
		{

			if ( Input.GetMouseButtonDown(0) ) 
	        {
	            m_DragStart = GetNormalizedMousePosition(Input.mousePosition);
	            m_DragStartReal = Input.mousePosition;
	            m_IsDown = true;
	        }
	        else if ( Input.GetMouseButtonUp(0) )
	        {
                m_IsDown = false;
            }

            if ( m_IsDown == true )
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                LayerMask StageFloor = (1 << LayerMask.NameToLayer("StageFloor"));
                RaycastHit[] hits = Physics.RaycastAll(ray, 1000, StageFloor);
                if ( hits.Length > 0 )
                {
                    Vector3 posViewPortXY = Camera.main.WorldToViewportPoint(hits[0].point);
                    if ( posViewPortXY.x > 0.05f && posViewPortXY.x < 0.95f )
                    {
                        m_BallController.transform.position = new Vector3(hits[0].point.x, m_BallController.transform.position.y, m_BallController.transform.position.z);
                        Vector2 mousePosition = GetNormalizedMousePosition(Input.mousePosition);
                        m_DragStart.x = mousePosition.x;
                        m_DragStartReal.x = Input.mousePosition.x;
                    }
                }
            }
		}

		if ( m_IsDown == true )
		{
			Vector2 mousePosition = GetNormalizedMousePosition(Input.mousePosition);
			// dY is positive when the pointer is below where the drag started, because normalised
			// Y grows upward. That case raises the backswing.
			float dY = m_DragStart.y - mousePosition.y;
			if ( dY > 0f )	// Up
			{
				// Backswing grows by |dY|·1000·deltaTime. At 60 fps a 0.01 drag adds about 0.167
				// per frame, so it reaches 1 in about six frames.
				float lerpalpha = Mathf.Abs(dY) * 1000f * Time.deltaTime;
				m_BallLerp = Mathf.Clamp(m_BallLerp + lerpalpha, 0f, 1f);
				
				// Y rises to 0.15 above the base height with InQuart easing while Z moves linearly
				// to -0.15. Z is set absolutely rather than from the ball's current Z.
				float ballPosY = DOVirtual.EasedValue(0f, 0.15f, m_BallLerp, Ease.InQuart);
				float ballPosZ = DOVirtual.EasedValue(0f, -0.15f, m_BallLerp, Ease.Linear);
	            m_BallController.transform.position = new Vector3(m_BallController.transform.position.x, ballPosY + m_BallHeight, ballPosZ);
			}
			else if ( m_BallLerp > 0.3f )
			{
				// Pointer level with or above the start while backswing exceeds 0.3: the ball
				// swings forward 2.5 times faster with InCubic easing. A throw cannot fire until
				// backswing drops to 0.3 or below.
				float lerpalpha = Mathf.Abs(dY) * 2500f * Time.deltaTime;
				m_BallLerp = Mathf.Clamp(m_BallLerp - lerpalpha, 0f, 1f);
				
				float ballPosY = DOVirtual.EasedValue(0f, 0.15f, m_BallLerp, Ease.InCubic);
				float ballPosZ = DOVirtual.EasedValue(0f, -0.15f, m_BallLerp, Ease.Linear);
	            m_BallController.transform.position = new Vector3(m_BallController.transform.position.x, ballPosY + m_BallHeight, ballPosZ);

			}
			else if ( dY <= -0.015f )	// Down Over
			{
				// Fires once the pointer is at least 0.015 of screen height above the start. Pixel
				// start and end are projected to the world and flattened. X is divided by 90
				// before normalising, so a difference of (90, 0, 1) becomes (1, 0, 1), about
				// (0.71, 0, 0.71).
				Vector3 start = Camera.main.ScreenToWorldPoint(new Vector3(m_DragStartReal.x, m_DragStartReal.y, -Camera.main.transform.position.z));
				Vector3 end = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));

	            start.y = 0;
	            end.y = 0;
	            Vector3 result = end - start;

	            result.x /= 90f;
	            result.Normalize();

	            Vector3 ballVelocity = result;
	            User user = AppManager.Instance.User;
	            // Spin strength for the shot comes from the player's inventory.
	            m_BallController.Shot(ballVelocity, user.inventory.GetSpin());
				return true;
			}
		}
		return false;
	}



	//-----------------------------------------------------------------------
	protected void InitSpin() 
	{
		// Resets the ball's spin and the swipe anchor. In gyro mode the gyroscope ends up enabled,
		// having been switched off first if it was already on.
		m_BallController.InitSpin();

		m_SpinDragStart = GetNormalizedMousePosition(Input.mousePosition);

		Option.SpinType type = AppManager.Instance.User.option.spinType;
		if ( type == Option.SpinType.Gyro )
		{
			if ( Input.gyro.enabled == true )
			{
				Input.gyro.enabled = false;
			}
			Input.gyro.enabled = true;
		}
	}

	//-----------------------------------------------------------------------
	protected float UpdateSpin() 
	{
		// Returns this frame's spin and applies it to the ball. Swipe mode resets the anchor after
		// each read, so a 0.1 swipe over several frames yields small values summing to 0.1. Gyro
		// mode scales the Y rotation rate by 0.06, and other types return 0.
		User user = AppManager.Instance.User;
		float spin = 0f;
		Option.SpinType type = AppManager.Instance.User.option.spinType;
		if ( type == Option.SpinType.Swipe )
		{
			if ( Input.GetMouseButtonDown(0) )
	        {
	            m_SpinDragStart = GetNormalizedMousePosition(Input.mousePosition);
	        }

	        if ( Input.GetMouseButton(0) )
	        {
				spin = GetNormalizedMousePosition(Input.mousePosition).x - m_SpinDragStart.x;
	            m_BallController.Spin(spin, user.inventory.GetSpin());
	            m_SpinDragStart = GetNormalizedMousePosition(Input.mousePosition);
	        }
		}
		else if ( type == Option.SpinType.Gyro )
		{
			spin = Input.gyro.rotationRateUnbiased.y * 0.06f;
            m_BallController.Spin(spin, user.inventory.GetSpin());
		}
        return spin;
	}


	//-----------------------------------------------------------------------
	protected List<Vector3> Get10PinPositions()
	{
		const float INTERVAL = 0.3048f;	// 12 inch -> meter

		// Builds the 1-2-3-4 triangle, head pin first. Row r starts r spacings along forward
		// rotated -30° about Y, which is (-0.5, 0, 0.866), so each row shifts half a spacing left.
		// Its pins then step right by one spacing, centring every row on the head pin.
		List<Vector3> result = new List<Vector3>();
		result.Add(m_PinStart.position);
		Vector3 posZ = Quaternion.Euler(0f, -30f, 0f) * Vector3.forward * INTERVAL;
		for ( int i = 0; i < 2; i++ )
		{
			result.Add(m_PinStart.position + posZ + Vector3.right* INTERVAL * i);
		}

		posZ = Quaternion.Euler(0f, -30f, 0f) * Vector3.forward * INTERVAL * 2f;
		for ( int i = 0; i < 3; i++ )
		{
			result.Add(m_PinStart.position + posZ + Vector3.right* INTERVAL * i);
		}

		posZ = Quaternion.Euler(0f, -30f, 0f) * Vector3.forward * INTERVAL * 3f;
		for ( int i = 0; i < 4; i++ )
		{
			result.Add(m_PinStart.position + posZ + Vector3.right* INTERVAL * i);
		}

		return result;
	}
	


	//-----------------------------------------------------------------------
	protected List<Vector3> GetPin100Positions()
	{
		const float INTERVAL = 0.3048f;	// 12 inch -> meter


		List<Vector3> result = new List<Vector3>();
		result.Add(m_PinStart.position);
		Vector3 posZ = Vector3.zero;


		// After the head pin, 12 rows grow from 2 to 13 pins, built like the 10-pin rows: 1 +
		// (2+…+13) = 91 positions.
		int rowCount = 2;
		for ( int i = 0; i < 12; i++ )
		{
			posZ = Quaternion.Euler(0f, -30f, 0f) * Vector3.forward * INTERVAL * (i + 1);
			for ( int j = 0; j < rowCount; j++ )
			{
				result.Add(m_PinStart.position + posZ + Vector3.right* INTERVAL * j);
			}
			rowCount++;
		}


		
		// A last row of 9 pins sits one step past row 12. Row 12 starts 6 spacings left, the step
		// adds 0.5 more, and +2.5 brings it to -4, so the pins span -4..+4 and the total is 100.
		posZ += Quaternion.Euler(0f, -30f, 0f) * Vector3.forward * INTERVAL;
		posZ += Vector3.right * INTERVAL * 3f - Vector3.right * INTERVAL/2;


		for ( int j = 0; j < 9; j++ )
		{
			result.Add(m_PinStart.position + posZ + Vector3.right* INTERVAL * j);
		}
		

		return result;
	}



	//-----------------------------------------------------------------------
	protected void ChangeLane(string matName)
	{
		// Unlike AppManager's version, this always reassigns without checking the current
		// material's name. A null material leaves the lane unchanged.
		Material mat = SingletonMonoBehaviour<ResourceManager>.Instance.GetLaneMaterial(matName);
		if ( mat != null )
		{
			GameObject gameObject = GameObject.FindWithTag("Lane");
			if ( gameObject != null )
			{
				Renderer renderer = gameObject.GetComponent<Renderer>();
				if ( renderer != null )
				{
					renderer.sharedMaterial = mat;
				}
			}
			else
			{
				Debug.LogError("not find lane");
			}
		}
	}

	//-----------------------------------------------------------------------
	protected void SaveDefaultLane()
	{
		// Stores the lane's shared material for ChangeDefaultLane. If no lane or renderer is
		// found, the field keeps its previous value.
		GameObject gameObject = GameObject.FindWithTag("Lane");
		if ( gameObject != null )
		{
			Renderer renderer = gameObject.GetComponent<Renderer>();
			if ( renderer != null )
			{
				m_LaneDefaultMat = renderer.sharedMaterial;
			}
		}
	}


	//-----------------------------------------------------------------------
	protected void ChangeDefaultLane()
	{
		// Does nothing until SaveDefaultLane has stored a material.
		if ( m_LaneDefaultMat != null )
		{
			GameObject gameObject = GameObject.FindWithTag("Lane");
			if ( gameObject != null )
			{
				Renderer renderer = gameObject.GetComponent<Renderer>();
				if ( renderer != null )
				{
					renderer.sharedMaterial = m_LaneDefaultMat;
				}
			}
		}
	}
}
