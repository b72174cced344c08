/*
 * Slides a skill name banner in and out with one position tweener. Both calls first stop any
 * running slide and return the coroutine so callers can wait on it. The panel is deactivated only
 * after a slide out completes.
 */
using UnityEngine;
using System.Collections;

public class SkillNameController : MonoBehaviour {

	public UIPanel panel;
	public UILabel skillNameLabel;
	public AzurePositionTweener skillNameTweener;

	void Start () 
	{

	}

	public Coroutine Show(string skillName)
	{
		StopAllCoroutines();
		panel.gameObject.SetActive(true);
		return StartCoroutine(ShowSkillNamePanel(skillName));
	}

	public Coroutine HideSkillName()
	{
		StopAllCoroutines();
		return StartCoroutine(HideSkillNamePanel());
	}

	private IEnumerator ShowSkillNamePanel(string skillName)
	{
		skillNameLabel.text = skillName;
		skillNameTweener.Tween();
		while (skillNameTweener.IsTweening)
			yield return null;
	}

	private IEnumerator HideSkillNamePanel()
	{
		skillNameTweener.TweenBack();
		while (skillNameTweener.IsTweening)
			yield return null;
		panel.gameObject.SetActive(false);
	}
}
