/// <summary>
/// The two menu screens, main and upgrade, with MainMenu as 0.
/// </summary>
public enum MenuType
{
	MainMenu = 0,
	UpgradeMenu
}
