/*
 * Keeps the client's copy of four box slots and the countdown for the box being opened. Server
 * state arrives through SetRcState, which stores the box ids, the opening slot and a time offset,
 * stamps the local receive time and raises onUpdateData. Sec2Open then works out the remaining
 * seconds from that stamp and the box's static open_time. TryStartOpenBox, TryBuyOpenBox and
 * LoadAsynch only send requests through Rc.Instance and change no local state themselves. A slot
 * value above 1000 marks a ready box whose real id is the value minus 1000.
 */
using UnityEngine;
using MMO.Common.Operations;
using MMO.Common;

namespace MMO.Client.Unity.Reseption
{
    public class BoxSlots
    {
        /// <summary>
        /// Indexes 0 to 3 are the slots, and the constructor fills each one with -1 for an empty
        /// slot.
        /// </summary>
        int[] m_boxes = new int[4];

        /// <summary>
        /// Y = X + TimeDiff - TIME_RESCEPTION
        /// Y - Перенесенный результат, X - расчетный результат, TimeDiff - время которое потратилось не на приемку, TIME_RECEPTION всегда разное.
        /// </summary>
        public int TimeDiff
        {
            get;
            set;
        }
        public float ResponceTime
        {
            get;
            set;
        }
        public int OpeningSlotIndex
        {
            get;
            set;
        }
        public int Sec2Open
        {
            get
            {
                if (OpeningSlotIndex < 0 || OpeningSlotIndex > 3) return -1;
                int open_time = StaticDb.Instance.box[GetBoxBySlot(OpeningSlotIndex)].open_time.Value;
                // Whole seconds since SetRcState stamped ResponceTime; for open_time 600, 30 s
                // elapsed and TimeDiff 100, the result is 600 - 30 - 100 = 470.
                int lost_time = (int)(Time.time - ResponceTime);

                return open_time - lost_time - TimeDiff;
            }
        }

        public System.Action onUpdateData;

        public BoxSlots()
        {
            for (int i = 0; i < m_boxes.Length; i++) m_boxes[i] = -1;
        }

        public void SetRcState(RcBoxesState state)
        {
            SetBox2Slot(0, state.m_boxId1);
            SetBox2Slot(1, state.m_boxId2);
            SetBox2Slot(2, state.m_boxId3);
            SetBox2Slot(3, state.m_boxId4);

            OpeningSlotIndex = state.m_openingIndex;
            TimeDiff = state.m_timeToEndOpening;
            // Stamped after the other fields are set, so the countdown in Sec2Open starts from the
            // moment this state was received.
            ResponceTime = Time.time;

            if(onUpdateData != null) onUpdateData();
        }

        public void TryStartOpenBox(int slotId)
        {
            MMO.Client.Unity.Operations.Cl2Rc_TryStartOpenBox.SendRequest(Rc.Instance, slotId);
        }
        public void TryBuyOpenBox(int slotId, bool useMoney = true)
        {
            MMO.Client.Unity.Operations.Cl2Rc_TryEndOpenBox.SendRequest(Rc.Instance, slotId, useMoney);
        }

        /// <summary>
        /// Загружает состояние текушего ящика
        /// </summary>
        public void LoadAsynch(System.Action finish = null)
        {
            // The callback ignores handle and code and runs finish before onUpdateData.
            MMO.Client.Unity.Operations.Cl2Rc_GetBoxesState.SendRequest(Rc.Instance, (handle, code) => { 
                if(finish != null ) finish();
                if (onUpdateData != null) onUpdateData();
            });
        }

        public void SetBox2Slot(int slotId, int boxId)
        {
            // A slot outside 0 to 3 is ignored without error.
            if (slotId < 0 || slotId > 3) { return; }
            m_boxes[slotId] = boxId;
        }
        public bool IsBoxReady(int slotId)
        {
            if (slotId < 0 || slotId > 3)
            {
                return false;
            }
            if (m_boxes[slotId] > 1000) return true;
            else return false;
        }

        public int GetBoxBySlot(int slotId)
        {
            if (slotId < 0 || slotId > 3)
            { return -1; }

            // For example, 1007 gives box 7 with IsBoxReady true, while 7 gives box 7 not ready;
            // an empty slot returns -1.
            if (m_boxes[slotId] > 1000) return m_boxes[slotId] - 1000;
            else return m_boxes[slotId];
        }
    }
}
