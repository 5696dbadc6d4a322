/*
 * Board object that never moves, cannot be killed by a killer, and does nothing when activated;
 * its only state is the color given to ManualStart.
 */
using System.Collections;
using System.Collections.Generic;

public class StaticObstacle : CandyObject
{
	private ColorKind color;

	public void ManualStart(Cell cell, ColorKind color)
	{
		this.color= color;
		ManualStart(cell);
	}

	public override bool CanMoveInternal()
	{
		return false;
	}

	public override ItemKind GetKind()
	{
		return ItemKind.StaticObstacle;
	}

	public override ColorKind GetColor()
	{
		return color;
	}

	protected override IEnumerator ActivateCoroutine(bool scores, BurnKind burnKind, int pathLength, int index, int x2count)
	{
		// Activation ends at once, with no effect.
		yield break;
	}

	public override bool CanBeKilledWithKiller ()
	{
		return false;
	}
}
