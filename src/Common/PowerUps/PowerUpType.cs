using Common;
using IrrlichtNETCP;

namespace Common.PowerUps
{
	/// <summary>
	/// PowerUpType is an Enumeration of all diffrent PowerUps for the pickup-logic
	/// </summary>
	public enum PowerUpType : byte
	{
		/// <summary>
		/// Stored as byte; the order gives each type its numeric value, so inserting a member
		/// shifts the ones after it.
		/// </summary>
		HP,
		Shield, 
		Booster, 
		LaserGunSpeed, 
		LaserGunDamage,
		LaserGunCoolDown,
		Missiles
	}
}
