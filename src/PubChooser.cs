/// <summary>
/// Holds only the nested DeviceType enum: Phone (0) and Tablet (1).
/// </summary>
public class PubChooser
{
	public enum DeviceType
	{
		Phone = 0,
		Tablet
	}
}
