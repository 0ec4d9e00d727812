/*
 * Plays back server position updates for items owned elsewhere. OnItemMoved queues one step for
 * each update, lasting the update's m_dt. FixedUpdate eases toward the target of the oldest step
 * and drops steps whose time has run out while newer ones wait. Playback speeds up as the queue
 * grows and snaps to the server position past 100 steps. The empty UpdateMove keeps the base
 * controller from moving these items, and FixedUpdate sets CurrSpeed itself.
 */
using System.Collections.Generic;
using UnityEngine;

using MMO.Common;
using MMO.Common.NetData;


namespace Core
{
	public class ForeignMovement : BaseVehicleMovement
	{
		/// <summary>
		/// One queued server update: the target position, the time spent on it so far, and its
		/// duration.
		/// </summary>
		class HistoryStep
		{
			public Vector3 m_targetPos;
			public float m_timeInStep;
			public float m_stateLength;
		}


		float m_moveReqTime = 0;
		List<HistoryStep> m_arSteps = new List<HistoryStep>();
		Vector3 m_currStepBeginPos = Vector3.zero;


		public void OnItemJump()
		{
			this.RequestJump();
		}

		public override void FixedUpdate()
		{
			m_stayOnStair = false;
			if (ItemView == null)
				return;


			if (ItemView.Item.State != EItemStates.Idle)
			{
				m_arSteps.Clear();
				return;
			}
			

			// Each pass either drops a finished step or eases toward the current one and stops, so
			// at most 10 steps are dropped per fixed tick.
			for (int i = 0; i < 10; ++i)
			{
				if (m_arSteps.Count == 0)
					break;

				// Time in a step runs faster as the backlog grows: over 3 steps ×1.1, over 10
				// ×1.2, over 20 ×1.5. For example, with 15 queued steps each tick counts 1.2 ×
				// fixedDeltaTime.
				float stepIncreaseMul = 1;
				if (m_arSteps.Count > 3)
					stepIncreaseMul = 1.1f;
				if (m_arSteps.Count > 10)
					stepIncreaseMul = 1.2f;
				if (m_arSteps.Count > 20)
					stepIncreaseMul = 1.5f;
				if (m_arSteps.Count > 100)
				{
					this.m_itemView.transform.position = m_serverPos;
					m_arSteps.Clear();
					return;
				}


				var step = m_arSteps[0];
				float prevTimeInStep = step.m_timeInStep;
				step.m_timeInStep += Time.fixedDeltaTime * stepIncreaseMul;

				// A duration of zero or less gives progress 2, so such a step is dropped at once
				// whenever another follows it.
				float procLen = 2;
				if (step.m_stateLength > 0)
					procLen = step.m_timeInStep / step.m_stateLength;

				// The last step is never dropped here; the item keeps easing toward its target.
				if (procLen > 1 && m_arSteps.Count > 1)
				{
					m_arSteps.RemoveAt(0);
				}
				else
				{
					// With a 0.02 s fixed step the factor is 0.16, so each tick covers 16% of the
					// remaining gap.
					this.m_itemView.transform.position = Vector3.Lerp(this.m_itemView.transform.position, step.m_targetPos, Time.fixedDeltaTime * 8);

					if (step.m_stateLength > 0)
						CurrSpeed = (step.m_targetPos - m_itemView.transform.position) / step.m_stateLength;
					else
						CurrSpeed = Vector3.zero;

					// Speeds whose squared length is below 1 count as standing still, so small
					// leftover easing does not turn the body.
					if (CurrSpeed.sqrMagnitude < 1)
						CurrSpeed = Vector3.zero;

					if (CurrSpeed.sqrMagnitude > 0.1f)
					{
						Vector3 look = CurrSpeed;
						look.y = 0;

						// The cannon is detached while the body turns, so its world rotation is
						// not dragged along by the turn.
						var oldCann = m_itemView.View.m_cannon.transform.parent;
						this.m_itemView.View.m_cannon.transform.parent = null;
						this.m_itemView.transform.rotation = Quaternion.Lerp(m_itemView.transform.rotation, Quaternion.LookRotation(look), Time.fixedDeltaTime * 10);
						this.m_itemView.View.m_cannon.transform.parent = oldCann;
					}

					m_requestMove = 0.5f;
					break;
				}
			}
		}

		protected override void UpdateMove()
		{
		}

		public override void OnSpawn()
		{
			m_arSteps.Clear();
		}

		public void OnItemMoved(ItemMoved moved)
		{
			m_moveReqTime = Time.time;

			m_serverPos = new Vector3(moved.m_position.x, moved.m_position.y, moved.m_position.z);
			// With no local player, or when the item is not idle, it snaps to the server position
			// and the queue is cleared.
			if (Game.Instance.Rules.LocalPlayer == null)
			{
				this.m_itemView.transform.position = m_serverPos;
				m_arSteps.Clear();
				return;
			}

			if (ItemView.Item.State != EItemStates.Idle)
			{
				this.m_itemView.transform.position = m_serverPos;
				m_arSteps.Clear();
				return;
			}


			HistoryStep step = new HistoryStep();
			step.m_stateLength = moved.m_dt;
			step.m_targetPos = m_serverPos;
			step.m_timeInStep = 0;
			m_arSteps.Add(step);
			
		}
	}
}
