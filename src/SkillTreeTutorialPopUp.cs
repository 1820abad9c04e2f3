/*
 * Shows one tutorial pop-up in two variants, skill tree and skill point. Each Show method sets
 * which of the two icons is visible, fills the title and message from the Tutorial language table,
 * and then opens the pop-up.
 */
using UnityEngine;

using Random = UnityEngine.Random;

public class SkillTreeTutorialPopUp : PopUp
{
	public GameObject skillTreeIcon;
	public GameObject skillPointIcon;
	public tk2dTextMesh messageText;
	public tk2dTextMesh titleText;

	public void ShowSkillTreeTutorialPopUp()
	{
		skillTreeIcon.SetActive(true);
		skillPointIcon.SetActive(false);

		titleText.SetText(Evmevan.Language.Get("tutorial_genetree_title", "Tutorial"));
        messageText.SetText(Evmevan.Language.Get("tutorial_genetree", "Tutorial"));

		ShowPopUp(false);
	}

	public void ShowSkillPointTutorialPopUp()
	{
		skillTreeIcon.SetActive(false);
		skillPointIcon.SetActive(true);

		titleText.SetText(Evmevan.Language.Get("tutorial_genepoints_title", "Tutorial"));
        messageText.SetText(Evmevan.Language.Get("tutorial_genepoints", "Tutorial"));

		ShowPopUp(false);
	}
}
