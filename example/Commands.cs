/*
 * The host's commands, one a line: tap NAME, hold X Y SECONDS, drag X1 Y1 X2 Y2 SECONDS,
 * key escape, background, wait SECONDS, show, prefs, quit. Each returns what it has to say, or null.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Commands
{
	public const string Help = "commands: tap NAME | hold X Y SECONDS | drag X1 Y1 X2 Y2 SECONDS | key escape | background | wait SECONDS | show | prefs | quit";

	public static string Run(string line)
	{
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0].ToLowerInvariant())
		{
		case "":
		case "#":
			return null;
		case "tap":
			return Tap(arg);
		case "hold":
			string[] n = arg.Split(' ');
			if (n.Length != 3)
				return "hold X Y SECONDS";
			return Hold(Number(n[0]), Number(n[1]), Number(n[2]));
		case "drag":
			string[] d = arg.Split(' ');
			if (d.Length != 5)
				return "drag X1 Y1 X2 Y2 SECONDS";
			return Drag(new Vector2(Number(d[0]), Number(d[1])), new Vector2(Number(d[2]), Number(d[3])), Number(d[4]));
		case "key":
			if (arg.ToLowerInvariant() != "escape")
				return "the only key is escape";
			Host.Key(KeyCode.Escape);
			Host.Frame();
			return null;
		case "background":
			Host.ApplicationPause(true);
			Host.Frame();
			Host.ApplicationPause(false);
			Host.Frame();
			return null;
		case "wait":
			Host.Run(Number(arg));
			return null;
		case "show":
			return Show();
		case "prefs":
			return string.Join("\n", Host.Prefs.OrderBy(p => p.Key).Select(p => p.Key + " = " + p.Value));
		case "quit":
			Application.Quit();
			return null;
		default:
			return Help;
		}
	}

	static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

	static bool OnScreen(Vector3 p) => p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;

	// Presses the middle of the named object's collider for one frame, then releases it
	public static string Tap(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
			return "nothing named " + name + " to tap";
		Collider c = go.GetComponent<Collider>();
		Vector3 at = c != null ? c.bounds.center : go.transform.position;
		if (!OnScreen(at))
			return name + " is off screen";
		Host.Pointer(true, at);
		Host.Frame();
		Host.Pointer(false, at);
		Host.Frame();
		return null;
	}

	public static string Hold(float x, float y, float seconds)
	{
		Host.Pointer(true, new Vector2(x, y));
		Host.Run(seconds);
		Host.Pointer(false, new Vector2(x, y));
		Host.Frame();
		return null;
	}

	// Touches the first point, moves the touch in a straight line to the second, one step each frame, then releases it
	public static string Drag(Vector2 from, Vector2 to, float seconds)
	{
		int steps = System.Math.Max(1, Mathf.RoundToInt(seconds / Time.fixedDeltaTime));
		Host.Pointer(true, from);
		Host.Frame();
		for (int i = 1; i <= steps && !Host.QuitRequested; i++)
		{
			Host.Pointer(true, from + (to - from) * ((float)i / steps));
			Host.Frame();
		}
		Host.Pointer(false, to);
		Host.Frame();
		return null;
	}

	// The scene and the texts on screen, from the top
	public static string Show()
	{
		StringBuilder text = new StringBuilder("scene " + Host.Scene);
		foreach (tk2dTextMesh t in Object.FindObjectsOfType(typeof(tk2dTextMesh)).Cast<tk2dTextMesh>()
			.Where(Visible).OrderByDescending(t => Mathf.RoundToInt(t.transform.position.y)).ThenBy(t => t.transform.position.x))
			text.Append("\n  " + t.name + ": " + t.text.Replace("\n", " ").Trim());
		return text.ToString();
	}

	static bool Visible(tk2dTextMesh t)
	{
		if (t.text.Trim() == "" || t.color.a <= 0 || !OnScreen(t.transform.position))
			return false;
		for (Transform p = t.transform; p != null; p = p.parent)
		{
			Renderer r = p.GetComponent<Renderer>();
			if (r != null && !r.enabled)
				return false;
		}
		return true;
	}
}
