/*
 * Settable record with no logic of its own: vehicle id, item id, upgrade type and level, plus
 * TimeDiff and ResponceTime, the same timing pair that BoxSlots uses for its countdown.
 */
namespace MMO.Client.Unity.Reseption
{
    public class ActiveUpgrade
    {
        public int VehicleId
        {
            get;
            set;
        }
        public int ItemId
        {
            get;
            set;
        }
        public StaticData.Upgrades.EUpgradeType UpgradeType
        {
            get;
            set;
        }
        public int Level
        {
            get;
            set;
        }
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
    }
}
