/*
 * When the scroll settles on a page, expands and lights the card for that page and shrinks and
 * dims any other expanded card, so only the current page's card stays open.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyListScroll : InertiaScroll 
{
	protected override void OnSetPage ()
	{
		TeamCard teamCard;
		Animator teamCardAnimator;
		for (int j = 0; j < CachedScrollRect.content.childCount; j++) {
			// Cards are read from the end, with page 0 mapping to child 19, so the content must
			// hold exactly twenty children.
			teamCard = CachedScrollRect.content.GetChild (19 - j).GetComponent<TeamCard>();
			teamCardAnimator = teamCard.GetComponent<Animator> ();
			if (teamCard.isExpanded) {
				if (j != pageIndex) {
					teamCardAnimator.SetTrigger ("shrink");
					teamCard.SetBothGlare (false);
					teamCard.isExpanded = false;
				}
			} else {
				if (j == pageIndex) {
					teamCardAnimator.SetTrigger ("expand");
					teamCard.SetBothGlare (true);
					teamCard.isExpanded = true;
					Singleton<SoundMgr>.GetInstance.PlaySFX (Singleton<SoundMgr>.GetInstance.objMgr.goodJump);
				}
			}
		}
	}
}
