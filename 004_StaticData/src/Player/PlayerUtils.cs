/*
 * Static helpers that turn levels and experience into rewards by reading rows straight from
 * StaticDb.Instance's exp_info, level2killxp and levelup tables. Each lookup uses the dictionary
 * indexer, so a level with no row throws KeyNotFoundException instead of returning a default.
 */
using System.Collections.Generic;


namespace StaticData.Player
{
    public class PlayerUtils 
    {
		public static int CalcWinnerExp (int myLevel)
		{
			return StaticDb.Instance.exp_info [myLevel].exp_winner.Value;

		}
		public static int CalcLooserExp (int myLevel)
		{
			return StaticDb.Instance.exp_info [myLevel].exp_looser.Value;
		}
        public static int CalcWinnerGold(int myLevel)
        {
			return StaticDb.Instance.exp_info [myLevel].gold_winner.Value;
        }
        public static int CalcLooserGold(int myLevel)
        {
			return StaticDb.Instance.exp_info [myLevel].gold_looser.Value;
        }
		public static float CalcRewardMultGold(int myLevel, int targetLvl)
		{
			return StaticDb.Instance.exp_info [targetLvl].gold.Value;
		}
		/// <summary>
		/// Scales the target level's exp by the level2killxp cell at caster row myLevel and column
		/// targetLvl; a cell of 0.5 with exp 100 gives 50. A targetLvl outside 1 to 11 keeps the
		/// multiplier at 1 and never touches level2killxp.
		/// </summary>
		public static float CalcRewardMult (int myLevel, int targetLvl)
		{
			float level_multiplie = 1;
			switch (targetLvl) {
			case 1:
				level_multiplie = StaticDb.Instance.level2killxp [myLevel].target_level_1.Value;
				break;
			case 2:
				level_multiplie = StaticDb.Instance.level2killxp [myLevel].target_level_2.Value;
				break;
			case 3:
				level_multiplie = StaticDb.Instance.level2killxp [myLevel].target_level_3.Value;
				break;
			case 4:
				level_multiplie =  StaticDb.Instance.level2killxp [myLevel].target_level_4.Value;
				break;
			case 5:
				level_multiplie = StaticDb.Instance.level2killxp [myLevel].target_level_5.Value;
				break;
			case 6:
				level_multiplie = StaticDb.Instance.level2killxp [myLevel].target_level_6.Value;
				break;
			case 7:
				level_multiplie =  StaticDb.Instance.level2killxp [myLevel].target_level_7.Value;
				break;
			case 8:
				level_multiplie = StaticDb.Instance.level2killxp [myLevel].target_level_8.Value;
				break;
			case 9:
				level_multiplie = StaticDb.Instance.level2killxp [myLevel].target_level_9.Value;
				break;
			case 10:
				level_multiplie = StaticDb.Instance.level2killxp [myLevel].target_level_10.Value;
				break;
			case 11:
				level_multiplie = StaticDb.Instance.level2killxp [myLevel].target_level_11.Value;
				break;

			}
			return StaticDb.Instance.exp_info[targetLvl].exp.Value*level_multiplie;
		}

        /// <summary>
        /// Keeps the key of the last levelup row, in enumeration order, whose xp threshold is at
        /// most xp; with thresholds 0, 100, 250 in that order, 120 xp picks the second row. With no
        /// match it falls back to key 1.
        /// </summary>
        public static int Xp2Level(int xp)
        {
            long NOTFOUND = 1;
            long iLastId = NOTFOUND;
            foreach (KeyValuePair<long, levelup> row in StaticDb.Instance.levelup)
            {
                if (xp >= row.Value.xp.Value)
                {
                    iLastId = row.Key;
                }
            }
            return StaticDb.Instance.levelup[iLastId].id.Value;
        }
    }

}
