/*
 * init records the start point, clears listMvt and fills it with 100 LinearAction waypoints. They
 * rotate the start about center by up to angle degrees while its distance from center scales from
 * 1 times to trans times. clone copies only the three settings.
 */
using UnityEngine;

public class RotAction: MulLinearAction
{
	public  float angle;
	public 	Vector2 center;
	public 	float trans;
	
	private static int NB_PTS_MAX = 100;
	
	private Vector2 begPos;
	
	public override void init(Vector2 p)
	{
		begPos = p;
		listMvt.Clear();
		calculCourbeRotation();
		base.init(p);
	}
	
	public override IAction clone()
	{
		return  new RotAction(){angle = angle,
			center = center,
			trans = trans};
	}
	
	private Vector2 rot(Vector2 p, Vector2 c, float angle, float t)
	{
		float cos = Mathf.Cos(angle);
		float sin = Mathf.Sin(angle);
		
		return new Vector2(c.x + t * ((p.x - c.x) * cos - (p.y - c.y) * sin),
			c.y + t * ((p.x - c.x) * sin + (p.y - c.y) * cos));
	}
	
	private void calculCourbeRotation()
	{
		if (listMvt.Count > 0)
			return;
		
		Vector2 pt = begPos;
		LinearAction mvt;
		float angleStep = angle / NB_PTS_MAX;
		float transStep = (1.0f - trans) / NB_PTS_MAX;
		float cAngle = 0.0f;
		float cTrans = 1.0f;
		
		for (int i = 0; i < NB_PTS_MAX; ++i)
		{
			pt = rot(begPos, center, cAngle * Mathf.Deg2Rad, cTrans);
			
			mvt = new LinearAction();
			mvt.endPos = pt;
			
			listMvt.Add(mvt);
			
			cAngle += angleStep;
			cTrans -= transStep;
			
			// After i = 98 the last waypoint is forced to exactly angle and trans; for example,
			// start (10, 0), center (0, 0), angle 90 and trans 0.5 end at (0, 5).
			if (i == NB_PTS_MAX - 2)
			{
				cAngle = angle;
				cTrans = trans;
			}
			
			if (cTrans < 0.0f)
				cTrans = 0.0f;
		}
	}
}
