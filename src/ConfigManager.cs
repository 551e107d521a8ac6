using UnityEngine;

public class ConfigManager
{
	private static ConfigManager instance = null;
	public static ConfigManager Instance
	{
		get
		{
			if (instance == null)
				instance = new ConfigManager();
			return instance;
		}
	}

	// Screen size against the 320x480 reference screen
	public Vector2 MulScale
	{
		get { return new Vector2(Screen.width / 320.0f, Screen.height / 480.0f); }
	}

	// Scale of the asset set (ResType) that fits the screen width
	public float Mul
	{
		get
		{
			if (Screen.width >= 640)
				return 2.0f;
			if (Screen.width >= 480)
				return 1.5f;
			return 1.0f;
		}
	}

	// Scales the objects made for the asset set to the screen
	public void fixScale(Transform t)
	{
		t.localScale = new Vector3(t.localScale.x * MulScale.x / Mul, t.localScale.y * MulScale.y / Mul, t.localScale.z);
	}

	public bool Sound
	{
		get { return PlayerPrefs.GetInt("sound", 1) == 1; }
		set
		{
			PlayerPrefs.SetInt("sound", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public bool Vibration
	{
		get { return PlayerPrefs.GetInt("vibration", 1) == 1; }
		set
		{
			PlayerPrefs.SetInt("vibration", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
}
