using UnityEngine;

public class TransManager
{
	private static TransManager instance = null;
	public static TransManager Instance
	{
		get
		{
			if (instance == null)
				instance = new TransManager();
			return instance;
		}
	}

	// Loads the named scene, in the background when async is true
	public void LoadScene(string name, bool async)
	{
		if (async)
			Application.LoadLevelAsync(name);
		else
			Application.LoadLevel(name);
	}
}
