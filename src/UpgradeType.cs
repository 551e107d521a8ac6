/// <summary>
/// The ten upgrades; each value is the index into the upgrade menu's per-row arrays and price
/// lists.
/// </summary>
public enum UpgradeType
{
	NbBomb = 0,
	Power_Arc,
	Shield,
	Power_BigLaser,
	Life,
	Defense,
	Power_Missile,
	Power_Fire,
	NbLife,
	Attack
}
