/*
 * A view whose prefill step does nothing beyond the base view's own.
 */
using UnityEngine;

public class AchievementsView : BaseView
{
	protected override void PrefillView () {
		base.PrefillView ();
	}

}
