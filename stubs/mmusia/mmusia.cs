/*
 * Stand-in for the mmusia cross-promotion SDK (an ad service, not rebuilt here): the members the
 * game calls. Opening the more-games or news list sends MMUSIAListOpen to every object, closing
 * it (broadcastCloseList, or Back while it is open) sends MMUSIAListClose. Each call prints a line.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class mmusia : MonoBehaviour
{
	private static mmusia instance;
	private bool listOpen;

	public static mmusia Instance
	{
		get
		{
			if (instance == null) instance = new GameObject("mmusia").AddComponent<mmusia>();
			return instance;
		}
	}

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void checkUIRoot() { }
	public void showMoreGames() { Host.Report("[mmusia] more games"); openList(); }
	public void showNews() { Host.Report("[mmusia] news"); openList(); }
	public void onClickAppofDay() { Host.Report("[mmusia] app of the day clicked"); }
	public void DialogDownload() { Host.Report("[mmusia] download dialog"); }
	public void AppOfDayIfAvailable() { Host.Report("[mmusia] app of the day if available: none"); }
	public void clean(bool all) { }
	public void closeMMUSIAItem() { listOpen = false; }

	public void broadcastCloseList()
	{
		listOpen = false;
		broadcast("MMUSIAListClose");
	}

	void openList()
	{
		listOpen = true;
		broadcast("MMUSIAListOpen");
	}

	static void broadcast(string message)
	{
		foreach (GameObject go in Engine.Live().Where(g => g.transform.parent == null).ToList())
			go.BroadcastMessage(message, SendMessageOptions.DontRequireReceiver);
	}

	void Update()
	{
		if (listOpen && Input.GetKeyDown(KeyCode.Escape)) StartCoroutine(closeNextFrame());
	}

	IEnumerator closeNextFrame()
	{
		yield return null;
		broadcastCloseList();
	}
}

public class MMUSIAAppOfDayBase : MonoBehaviour { }
