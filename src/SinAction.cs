/*
 * Builds 100 LinearAction waypoints along a sine wave from the start point to endPos. Each point
 * is computed in a frame whose y runs along the travel distance and whose x is the sideways swing,
 * then rotated into the travel direction and added to the start.
 */
using UnityEngine;

public class SinAction: MulLinearAction
{
	public  float sinAmpl;
	public 	float sinOsci;
	public 	Vector2 endPos;
	
	private static int NB_PTS_MAX = 100;
	
	private Vector2 begPos;
	
	public override void init(Vector2 p)
	{
		begPos = p;
		calculCourbeSinus();
		base.init(p);
	}
	
	public override IAction clone()
	{
		return  new SinAction(){sinAmpl = sinAmpl,
			sinOsci = sinOsci,
			endPos = endPos};
	}
	
	
	private Vector2 rot(Vector2 p, Vector2 c, float angle, float t)
	{
		float cos = Mathf.Cos(angle);
		float sin = Mathf.Sin(angle);
		
		return new Vector2(c.x + t * ((p.x - c.x) * cos - (p.y - c.y) * sin),
		                   c.y + t * ((p.x - c.x) * sin + (p.y - c.y) * cos));
	}
	
	private Vector2 sinus(float t, float magnitude, float angle)
	{
		float angleSin;
		
		if (magnitude != 0)
		{
			// This reduces to t·π·sinOsci, so sinOsci counts half-waves; for example, 2 gives one
			// full wave ending back on the straight line, and a zero distance keeps every point at
			// the start.
			angleSin = t * magnitude / (magnitude / Mathf.PI) * sinOsci;
		}
		else
		{
			angleSin = 0.0f;
		}
		
		return begPos + rot(new Vector2(sinAmpl * Mathf.Sin(angleSin), t * magnitude), Vector2.zero, angle, 1.0f);
	}
	
	private void calculCourbeSinus()
	{
		if (listMvt.Count > 0)
			return;
		
		// Rotating (0, mag) by a positive angle swings it toward negative x, hence the sign of
		// begPos.x - endPos.x.
		float angle = Vector2.Angle(Vector2.up, endPos - begPos) * Mathf.Deg2Rad * Mathf.Sign(begPos.x - endPos.x);
		float mag = (endPos - begPos).magnitude;
		Vector2 pt = begPos;
		LinearAction mvt;
		float step = 1.0f / NB_PTS_MAX;
		float t = 0.0f;
		
		for (int i = 0; i < NB_PTS_MAX; ++i)
		{
			pt = sinus(t, mag, angle);
			
			mvt = new LinearAction();
			mvt.endPos = pt;
			
			listMvt.Add(mvt);
			t += step;
			
			if (i == NB_PTS_MAX - 2)
				t = 1.0f;
		}
		return;
	}
}
