/*
 * Chooses one of four target highlights by TARGET, shows it, and remembers it so that Hide stops
 * whichever was shown last.
 */
using UnityEngine;

public class SkillTargetAnimationController : MonoBehaviour
{
	public enum TARGET
	{
		ENEMIES,
		ALLIES,
		ROW,
		COLUMN,
	}
	
	public SkillTargetAnimation allEnemies;
	public SkillTargetAnimation allAllies;
	public SkillTargetAnimation row;
	public SkillTargetAnimation column;
	
	private SkillTargetAnimation lastAnimation;
	


	void Start()
	{
	}

	public void Show(TARGET target)
	{
		// A value not listed here shows nothing and leaves lastAnimation unchanged.
		switch(target)
		{
		case TARGET.ALLIES:
			allAllies.Show();
			lastAnimation = allAllies;
			break;
		case TARGET.ENEMIES:
			allEnemies.Show();
			lastAnimation = allEnemies;
			break;

		case TARGET.ROW:
			row.Show();
			lastAnimation = row;
			break;

		case TARGET.COLUMN:
			column.Show();
			lastAnimation = column;
			break;
		}
	}

	public void Hide()
	{
		// Does nothing before the first Show.
		if (lastAnimation != null) lastAnimation.Hide();
	}

	
}
