/*
 * Plain holder pairing a weapon row with a bullet count and an auto-use flag.
 */
namespace StaticData.Bonuses
{
    public class Bonus 
	{
		public weapon m_recordWeapon;
		public int m_bulletStorage = 0;

		public bool m_bAutoUse = false;
	}
}
