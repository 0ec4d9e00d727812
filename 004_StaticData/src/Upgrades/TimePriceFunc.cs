
/*
 * Defines the curve, seconds remaining against price, that WeaponUpgradesInfo.CalcEndPrice
 * interpolates to price the time an upgrade still has left.
 */
namespace StaticData.Upgrades
{
    public class TimePriceFunc 
    {
		public struct Point
        {
            public int time;
            public int price;
        }

        /// <summary>
        /// Times must rise from point to point, because CalcEndPrice stops at the first point above
        /// the remaining time.
        /// </summary>
        static public readonly Point[] POINTS = { 
            new Point { time=0, price=1 },
            new Point { time=1, price=1 },

            new Point { time=1*60, price=1 },
            new Point { time=1*60*60, price=20 },
            new Point { time=24*60*60, price=260 },
            new Point { time=24*60*60*7, price=1000 },
			new Point { time=24*60*60*28, price=2200 },//4weeks
            new Point { time=24*60*60*28*4, price=4840 },//4month
			new Point { time=24*60*60*28*4*3, price=7986 },
        };
    }
}
