/*
 * Turns a quadratic Bézier curve into 100 LinearAction waypoints and adds them to the inherited
 * listMvt before base.init runs. The curve runs from the start point, bends toward ptControl and
 * ends at endPos. clone copies only the two settings.
 */
using UnityEngine;

public class BezierAction : MulLinearAction
{
	public Vector2 endPos;
	public Vector2 ptControl;
	
	private static int NB_PTS = 100;
	
	public override void init(Vector2 p)
	{
		calculCourbeBezier(p, ptControl, endPos);
		base.init(p);
	}
	
	public override IAction clone()
	{
		return  new BezierAction(){endPos = endPos, ptControl = ptControl};
	}
	
	private Vector2 bezier(Vector2 begin, Vector2 pt, Vector2 end, float t)
	{
		return new Vector2((1.0f - t) * (1.0f - t) * begin.x + 2.0f * t * (1.0f - t) * pt.x + t * t * end.x,
			(1.0f - t) * (1.0f - t) * begin.y + 2.0f * t * (1.0f - t) * pt.y + t * t * end.y);
	}
	
	private void calculCourbeBezier(Vector2 begin, Vector2 pt, Vector2 end)
	{
		// If listMvt already holds points, the first curve is kept, so a second init does not move
		// the path to a new start.
		if (listMvt.Count > 0)
			return;
		
		Vector2 pt0;
		LinearAction mvt;
		float step = 1.0f / NB_PTS;
		float t = 0.0f;
		
		for (int i = 0; i < NB_PTS; ++i)
		{
			pt0 = bezier(begin, pt, end, t);
			
			mvt = new LinearAction();
			mvt.endPos = pt0;
			
			listMvt.Add(mvt);
			t += step;
			
			// After the step at i = 98, t is forced to 1.0, so the 100th point is exactly end and
			// t = 0.99 is skipped.
			if (i == NB_PTS - 2)
				t = 1.0f;
		}
	}
}
