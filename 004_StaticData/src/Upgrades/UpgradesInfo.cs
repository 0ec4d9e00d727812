/*
 * Vehicle upgrade math on vehicle rows: the ApplyUpgrade methods raise stats in place by a share
 * that grows linearly with level, and the Calc methods derive a level's price and duration from
 * the vehicle's base price. Calling an Apply method twice compounds, because the second call grows
 * the already raised value.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace StaticData.Upgrades
{
	public static class UpgradesInfo 
	{
		public static void ApplyUpgradeTower (vehicle record, int iLevel)
		{
			record.damage.Value += AddPersentLerp (record.damage.Value, 20, 5 , iLevel); 
		}
		public static void ApplyUpgradeGun (vehicle record, int iLevel)
		{
			record.attackspeed.Value += AddPersentLerp (record.attackspeed.Value, 10, 5 , iLevel); 
		}
		public static void ApplyUpgradeArmor (vehicle record, int iLevel)
		{
			record.hardness.Value += AddPersentLerp (record.hardness.Value, 20, 5 , iLevel); 
		}
		public static void ApplyUpgradeTrack (vehicle record, int iLevel)
		{
            record.hardness.Value += AddPersentLerp (record.hardness.Value, 10, 5 , iLevel); 
            record.speed.Value += AddPersentLerp(record.speed.Value, 5, 5, iLevel);        
        }
        public static void ApplyUpgradeEngine (vehicle record, int iLevel)
		{
			record.speed.Value += AddPersentLerp (record.speed.Value, 10, 5 , iLevel); 
		}
		/// <summary>
		/// Returns the increase, not the new value: iVal times iPersentMax percent times
		/// iLevel/iLevelsMax, truncated. Damage 200, 20% max, level 3 of 5 gives 40 × 0.6 = 24;
		/// levels above iLevelsMax go past the maximum percentage.
		/// </summary>
		public static int AddPersentLerp(int iVal, int iPersentMax, int iLevelsMax, int iLevel)
		{
			var n = iVal * (iPersentMax / 100.0f);
			return (int)(n*((float)iLevel / iLevelsMax));
		}

        public static int CalcStartPrice(int iLevel, int iVehicleId)
        {
            int price = StaticDb.Instance.vehicle[iVehicleId].price.Value;
            var step = (price / 100f) * 10f; // 10% per level
            // Grows with the square of the level: price 1000, level 2 and multiplier 1.5 give 100
            // × 4 × 1.5 = 600.
            return (int)((step * iLevel * iLevel) * StaticDb.Instance.vehicle[iVehicleId].upgrade_price_mult.Value);
        }

        public static int CalcTimeSeconds(int iLevel, int iVehicleId)
        {
            int price = StaticDb.Instance.vehicle[iVehicleId].price.Value;
            var step = (price / 100f) * 20f; // 20% per level
            return (int)((step * iLevel * iLevel) * StaticDb.Instance.vehicle[iVehicleId].upgrade_time_mult.Value);
        }

        public static int CalcEndPrice(int iLevel, int iVehicleId)
        {
            int sec = CalcTimeSeconds(iLevel, iVehicleId);
            // The price is the square root of the duration, truncated: 800 seconds cost 28, and
            // anything under one second costs 1.
            var time = (int)Math.Sqrt(sec);
            if (time < 1)
                return 1;
            return time;
        }

    }
}
