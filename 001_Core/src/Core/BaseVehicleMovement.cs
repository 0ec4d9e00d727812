/*
 * Moves a character-controlled item from stored requests and server targets. Input calls (move,
 * rotate, look, jump) store values and raise revision counters that a subclass can compare against
 * what it last sent. Server updates store a position, a facing and a speed. Each Update turns the
 * cannon toward the look direction and then builds a motion vector in CalcMotion for
 * CharacterController.Move. Subclasses replace CalcMissVec, UpdateMove and Update to change how
 * items owned here and items owned elsewhere are driven.
 */
using System;
using UnityEngine;

using MMO.Common;


namespace Core
{
	public class BaseVehicleMovement : IMovementController
	{
		/// <summary>
		/// This is the starting upward speed set by RequestJump and also how fast CalcMotion
		/// reduces it per second. So m_jumpSpeed goes 17 to 0 in about one second of frames.
		/// </summary>
		protected const float JUMP_POWER = 17.0f;



		public LevelObjects.ItemView ItemView
		{
			get { return m_itemView; }
		}

		public float CurrRotation { set; get; }

		public Vector3 CurrSpeed {get; protected set;}

		public float OldRequestMove
		{
			get { return m_requestMove; }
		}

		public bool InParachuteMode
		{
			get ;
			private set ;
		}

		public bool IsStayOnStair
		{
			get { return m_stayOnStair; }
		}

		protected bool IsCanMove { set; get; }

		public bool NetworkProblems { get; protected set; }

		/// <summary>
		/// With no controller the item counts as grounded, and touching a stair collider also
		/// counts as grounded.
		/// </summary>
		public bool IsGrounded
		{
			get
			{
				if (m_characterController == null)
					return true;

				return m_characterController.isGrounded || m_stayOnStair;
			}
		}

		public bool FlyMode { get; set; }

		protected LevelObjects.ItemView m_itemView;
		/// <summary>
		/// This is a normalized speed. RequestMove writes it for local input, SetServerMoveTarget
		/// writes the server speed into it, and the teleport branch in CalcMotion zeroes it.
		/// </summary>
		protected float			m_requestMove;
		protected float			m_requestRotate;    // current rotation value
		protected bool m_requestJump;
		protected CharacterController m_characterController;
		protected Vector3 m_requestLook = new Vector3(0, 0, 1);
		/// <summary>
		/// Move and rotate share this counter. It goes up only when a value changes by more than
		/// 0.01, so a sender can spot unsent changes by comparing it with the last id it sent.
		/// </summary>
		protected int	m_requestRevisionId = 0;
		protected int	m_requestLoockRevisionId = 0;
		protected Vector3 m_serverPos = Vector3.zero;
		protected Vector3 m_serverMoveDir = Vector3.forward;
		/// <summary>
		/// Each server update resets this to the server position, and CalcMotion advances it along
		/// m_serverMoveDir every frame. The gap between it and the actual position becomes the
		/// correction vector.
		/// </summary>
		protected Vector3 m_interpolateTargetPos = Vector3.zero;
		protected float			m_serverPosTime;
		/// <summary>
		/// OnControllerColliderHit sets this during Move, and UpdateMove clears it just before the
		/// next Move. So CalcMotion always sees the contacts from the previous Move.
		/// </summary>
		protected bool			m_stayOnStair;

		Vector3 m_addStairMove = Vector3.zero;
		float m_jumpSpeed = 0.0f;
		float m_inGroundTime = 0.0f;


		/// <summary>
		/// Update reads ItemView and Item without a null check, so Init has to run before the first
		/// Update.
		/// </summary>
		public void Init(LevelObjects.ItemView itemView, CharacterController controller)
		{
			m_itemView = itemView;
			m_characterController = controller;
			this.IsCanMove = true;
			this.NetworkProblems = false;
		}

		public void SetParachuteMode(bool enable)
		{
			InParachuteMode = enable;
		}

		public virtual void FixedUpdate()
		{

		}

		public virtual void OnSpawn()
		{
		}

		/// <summary>
		/// The point is normalized first. A new look direction is stored and counted only if it
		/// lies more than 0.01 away from the current one, which filters out tiny jitter.
		/// </summary>
		public void RequestLoock(Vector3 vPoint)
		{
			vPoint.Normalize();

			if (Vector3.Distance(m_requestLook, vPoint) > 0.01f)
			{
				m_requestLook = vPoint;
				m_requestLoockRevisionId++;
			}
		}

		/// <summary>
		/// A jump is refused with no controller, or while airborne unless a parachute is open. On
		/// success it sets both the flag for sending to the server and the local upward speed.
		/// </summary>
		public bool RequestJump()
		{
			if (m_characterController == null)
				return false;

			if (!m_characterController.isGrounded && !InParachuteMode)
				return false;

			m_requestJump = true;
			m_jumpSpeed = JUMP_POWER;
			return true;
		}

		// normspeed: 0 - 1.0       -1.0 inverse move
		public void RequestMove(float normSpeed)
		{
			if (Math.Abs(m_requestMove - normSpeed) > 0.01f)
			{
				m_requestMove = normSpeed;
				m_requestRevisionId++;
			}
		}

		// normspeed: 0 - 1.0       -1.0 inverse move
		public void RequestRotate(float normSpeed)
		{
			if (Math.Abs(m_requestRotate - normSpeed) > 0.01f)
			{
				m_requestRotate = normSpeed;
				m_requestRevisionId++;
			}
		}

		public void SetServerMoveTarget(Vector3 serverPos, float serverSpeed)
		{
			m_serverPos = serverPos;
			m_serverPosTime = Time.time;
			m_interpolateTargetPos = m_serverPos;
			m_requestMove = serverSpeed;
		}

		public void SetServerRotateTarget(float rotate)
		{
			// The angle is in radians with sin on X and cos on Z. So 0 faces +Z and π/2 faces +X,
			// and the view turns at once.
			m_serverMoveDir = new Vector3((float)Math.Sin(rotate), 0, (float)Math.Cos(rotate));
			ItemView.transform.rotation = Quaternion.LookRotation(m_serverMoveDir);
		}

		public virtual void Update()
		{
			// dead - return, not move, not rotate
			if (ItemView.Item.State == EItemStates.Death)
				return;

			// Dead items skip all three steps, and CurrSpeed keeps its last value.
			UpdateLook();
			UpdateRotate();
			UpdateMove();

			if (m_characterController != null)
				CurrSpeed = m_characterController.velocity;
		}

		public virtual void LateUpdate()
		{
			if (ItemView == null)
				return;

			foreach (var bone in ItemView.View.m_aimBones)
			{
				// The y component of the look vector is scaled by Rad2Deg and applied as a local
				// yaw after animation. For example, y = 0.5 gives about -28.6 degrees.
				bone.transform.rotation = bone.transform.rotation * Quaternion.Euler(0, -m_requestLook.y * Mathf.Rad2Deg, 0);
			}
		}

		protected virtual Vector3 CalcMissVec()
		{
			return m_interpolateTargetPos - m_itemView.transform.position;
		}

		

		/// <summary>
		/// This runs only for items not owned here and turns only the cannon's yaw. The blend
		/// factor is deltaTime*20, so at 60 fps it covers about a third of the remaining angle each
		/// frame.
		/// </summary>
		protected void UpdateLook()
		{
			if (ItemView.Item.IsMine)
				return;

			Vector3 lokPoint = m_requestLook;
			lokPoint.y = 0;
			lokPoint.Normalize();
			Quaternion rot = Quaternion.LookRotation(lokPoint);
			m_itemView.View.m_cannon.transform.rotation = Quaternion.Lerp(m_itemView.View.m_cannon.transform.rotation, rot, Time.deltaTime * 20.0f);
		}

		void UpdateRotate()
		{

		}

		public void OnControllerColliderHit(ControllerColliderHit hit)
		{
			Collider col = hit.collider;
			if (col == null || col.gameObject.layer != 8)
				return;

			m_stayOnStair = true;
		}

		protected virtual Vector3 CalcMotion()
		{
			Vector3 addMot = Vector3.zero;
			if (!m_stayOnStair)
			{
				// Off stairs gravity applies, cut to 0.45 of full strength under a parachute. On a
				// stair the item climbs upward at move speed plus a small 0.15 forward push.
				addMot = (InParachuteMode) ? Physics.gravity * 0.45f : Physics.gravity;
				addMot *= Time.deltaTime;
			}
			else
			{
				addMot = new Vector3(0, 1, 0) * Time.deltaTime * m_requestMove * m_itemView.MoveSpeed;
				addMot += 0.15f * m_serverMoveDir * Time.deltaTime * m_requestMove * m_itemView.MoveSpeed;
			}


			// для паралета доп ганимация
			RaycastHit hit;
			// A downward ray up to 14 units long adds lift. Within 10 units the lift is a full 15
			// per second; from 10 to 14 it fades linearly, so at 12 units coof = 1 - 2/4 = 0.5 and
			// the lift is 7.5.
			if(FlyMode && Physics.Raycast(this.ItemView.transform.position, -Vector3.up, out hit, 14, 1))
			{
				if (hit.distance < 10)
					addMot += Vector3.up * 15 * Time.deltaTime;
				else
				{
					float coof = 1 - (hit.distance - 10) / 4;
					addMot += Vector3.up * 15 * coof * Time.deltaTime;
				}
			}


			// When movement is disabled, only the gravity, stair and fly terms apply: no
			// horizontal motion and no jump.
			if (!IsCanMove)
				return addMot;

			float speedMul = 1;
			if (InParachuteMode)
				speedMul = 2;

			m_interpolateTargetPos = m_interpolateTargetPos + m_serverMoveDir * Time.deltaTime * m_requestMove * m_itemView.MoveSpeed;
			Vector3 missVec = CalcMissVec();

			// This is forward speed (doubled under a parachute) plus missVec*deltaTime, which
			// closes part of the gap to the interpolation target each frame.
			Vector3 motion = m_serverMoveDir * Time.deltaTime * m_requestMove * m_itemView.MoveSpeed * speedMul + missVec * Time.deltaTime;

			// The jump branch comes before the grounded check, so the upward push keeps going
			// while airborne until m_jumpSpeed runs out.
			if (m_jumpSpeed > 0 && !InParachuteMode)
			{
				// jump

				addMot += Vector3.up * m_jumpSpeed * Time.deltaTime;
				m_jumpSpeed -= JUMP_POWER * Time.deltaTime;
				return motion + addMot;
			}

			// parachute
			if (m_characterController.isGrounded)
				m_inGroundTime += Time.deltaTime;
			else
				m_inGroundTime = 0;

			// The parachute closes only after more than 0.5 s of unbroken ground contact and only
			// below height 30.
			if(InParachuteMode && m_inGroundTime > 0.5f)
			{
				if (m_itemView.transform.position.y < 30)
					m_itemView.SetParachuteMode(false);
			}

			// Without ground, stair or parachute, only the vertical terms apply.
			if (!m_characterController.isGrounded &&  !m_stayOnStair && !InParachuteMode)
				return addMot;

			if (Mathf.Abs(m_requestMove) < 0.01f)
				return addMot;

			// teleport
			if(Time.deltaTime - m_serverPosTime > 1)
			{
				m_requestMove = 0;
				this.m_itemView.transform.position = m_serverPos;
				return addMot;
			}

			return motion + addMot;
		}

		protected virtual void UpdateMove()
		{
			// Items owned here or visible go through the controller. Hidden remote items are
			// placed straight at the server position.
			if (ItemView.Item.IsMine || ItemView.View.IsVisible)
			{
				Vector3 vMove = CalcMotion();
				m_stayOnStair = false;
				m_characterController.Move(vMove);
			}else
			{
				this.ItemView.transform.position = m_serverPos;
			}
			
		}

	}
}
