/*
 * Drives the item owned here. Each Update sends throttled move, look and jump requests to the
 * server, treats the current position as the server position, applies the requested rotation and
 * then runs the base update. Movement is switched off while the network reports many lost move
 * frames.
 */
using UnityEngine;

using MMO.Common;


namespace Core
{
	public class PlayerMovement : BaseVehicleMovement
	{
		float	m_oldRequestTime	= 0;
		float m_oldLookRequest = 0;

		int		m_oldSendingRevisionId = -1;
		int m_oldSendingLookRevisionId = -1;



		public override void LateUpdate()
		{
			base.LateUpdate();
		}

		public override void Update()
		{
			UpdateRequests();
			// The server position is set to the current spot, so any snap to m_serverPos in the
			// base code keeps the item where it is.
			m_serverPos = m_itemView.transform.position;
			// THIS - для нас серверная точка определяется нуль скоростью
			SetServerRotateTarget(m_requestRotate);
			base.Update();
		}

		protected override Vector3 CalcMissVec()
		{
			// Returning zero means no pull toward the interpolation target for the item owned
			// here.
			return Vector3.zero;
		}

		public override void OnSpawn()
		{
			m_oldRequestTime = Time.time;
		}

		void UpdateRequests()
		{
			float dt = Time.time - m_oldRequestTime;
			// A move request goes out at most every 0.1 s, only while idle and movable, with the
			// elapsed time and the current position.
			if (dt > 0.1f && ItemView.Item.State == EItemStates.Idle && IsCanMove)
			{
				ItemView.Item.RequestMove(dt, dt, ItemView.transform.position);

				m_oldSendingRevisionId = m_requestRevisionId;
				m_oldRequestTime = Time.time;
			}

			// More than 20 lost move frames plus 2 s since the last success stops movement and
			// sets NetworkProblems; otherwise both are cleared.
			if (Game.Instance.NetGame.LostMoveFrame > 20 && Time.time - Game.Instance.NetGame.MoveSuccessTime > 2)
			{
				this.IsCanMove = false;
				this.NetworkProblems = true;
			}
			else
			{
				this.IsCanMove = true;
				this.NetworkProblems = false;
			}


			// A look request goes out only after the look revision changes, and at most every 0.2
			// s.
			if (m_requestLoockRevisionId != m_oldSendingLookRevisionId && (Time.time - this.m_oldLookRequest) > 0.2f)
			{
				ItemView.Item.RequestLookToPoint(this.m_requestLook);
				m_oldSendingLookRevisionId = m_requestLoockRevisionId;
				m_oldLookRequest = Time.time;
			}

			if(m_requestJump)
			{
				ItemView.Item.RequestJump();
				m_requestJump = false;
			}
		}

	}
}
