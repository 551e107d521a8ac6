/*
 * Contract for a movement step: start at a point, advance by a speed, report completion, and copy
 * itself.
 */
using UnityEngine;

public interface IAction
{
	void init (Vector2 p);

	Vector2 move(float speed);

	bool isFinished();
	
	IAction clone();
}
