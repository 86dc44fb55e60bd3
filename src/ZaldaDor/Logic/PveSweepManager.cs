/*
 * Keeps the current PVE sweep settings, namely the sweep type, energy and stage id, as plain
 * get/set values for other code. The type defaults to Sweep_One, and energy and stage id start at
 * 0. RequestSweep sends a message with a stage id and a count. ShowSweepDetail passes result lines
 * to the uiPveSweep component of the sweep window when that window exists.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    public class PveSweepManager
    {
        int mSweepEnergy;
        int mStageId;
        uiPveSweep mUIPveSweep;
        private enumSweep mSweepType = enumSweep.Sweep_One;

        private PveSweepManager()
        {
            mSweepType = enumSweep.Sweep_One;
        }

        private static PveSweepManager s_Instance;

        public static PveSweepManager GetInstance()
        {
            if (s_Instance != null)
            {
                return s_Instance;
            }

            s_Instance = new PveSweepManager();
            return s_Instance;
        }

        public void SetSweepType(enumSweep type)
        {
            mSweepType = type;
        }

        public enumSweep GetSweepType()
        {
            return mSweepType;
        }

        public void SetSweepEnergy(int energy)
        {
            mSweepEnergy = energy;
        }

        public int GetSweepEnergy()
        {
            return mSweepEnergy;
        }

        public void SetStageId(int stageId)
        {
            mStageId = stageId;
        }

        public int GetStageId()
        {
            return mStageId;
        }

        /// <summary>
        /// The message carries 1524, the stage id and the count in that order; a log line is
        /// written before Flush.
        /// </summary>
        public void RequestSweep(int stageId, int count)
        {
            CDataArray msgBody = new CDataArray();
            msgBody.Push(1524);
            msgBody.Push(stageId);
            msgBody.Push(count);
            IHelp.GetLogManager().Log("send request sweep:" + stageId + " " + count);
            msgBody.Flush();
        }

        public void ShowSweepDetail(List<string> data)
        {
            // Results are dropped when the sweep window is not open. If the window lookup yields
            // no object, the uiPveSweep cached by an earlier call receives the data.
            if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_PveSweep))
            {
                GameObject uiObject = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_PveSweep);
                if (uiObject != null)
                {
                    mUIPveSweep = uiObject.GetComponent<uiPveSweep>();
                }
                if (mUIPveSweep != null)
                {
                    mUIPveSweep.ShowSweepDetail(data);
                }
            }
        }
    }
}
