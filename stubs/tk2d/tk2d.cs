/*
 * Stand-in for 2D Toolkit (tk2d), an outside Unity asset: buttons, text meshes, sprites,
 * animated sprites and camera anchors, with only the members the game calls. Nothing is drawn.
 */
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate(tk2dButton source);
	public event ButtonHandlerDelegate ButtonPressedEvent;

	// Fires on a press inside this button's collider while the button is enabled and active.
	void Update()
	{
		if (!Input.GetMouseButtonDown(0) || ButtonPressedEvent == null) return;
		Collider c = GetComponent<Collider>();
		if (c != null && c.bounds.Contains2D(Input.mousePosition))
			ButtonPressedEvent(this);
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public void Commit() { }
}

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
}

/// <summary>Each clip lasts clipLength seconds; a clip that ends calls animationCompleteDelegate.</summary>
public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);
	public AnimationCompleteDelegate animationCompleteDelegate;
	public string clipName = "";
	public float clipLength = 0.5f;
	public bool playAutomatically;
	bool playing, paused;
	float elapsed;

	void Start()
	{
		if (playAutomatically) Play(clipName);
	}

	public void Play(string name)
	{
		clipName = name;
		playing = true;
		paused = false;
		elapsed = 0;
	}

	public void Pause() { paused = true; }
	public void Resume() { paused = false; }
	public bool Paused { get { return paused; } }

	void Update()
	{
		if (!playing || paused) return;
		elapsed += Time.deltaTime;
		if (elapsed >= clipLength && animationCompleteDelegate != null)
		{
			playing = false;
			animationCompleteDelegate(this, 0);
		}
	}
}

public class tk2dCameraAnchor : MonoBehaviour
{
	public Camera AnchorCamera;
}

public class tk2dSpriteCollectionData : MonoBehaviour { }
