using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the rank bonus effects of the rank window: one effect per bonus, cycling through the
/// stat effects (HP, DMG, EVA, ACC). Once played, Data.SaveLevelup records it, so the rank window
/// stops catching up with the bonuses of earlier ranks.
/// </summary>
public class LevelUpBonusController : MonoBehaviour
{
	/// <summary>
	/// One effect per stat; the bonuses play on them in turn.
	/// </summary>
	public ParticleSystem[] effects;

	private const float interval = 0.25f;

	public Coroutine Play (int count)
	{
		return StartCoroutine(StartPlaying(count));
	}

	IEnumerator StartPlaying (int count)
	{
		for (int i = 0; i < count; i++) {
			if (effects != null && effects.Length > 0)
				effects[i % effects.Length].Play();

			AzureSoundManager2D.PlaySFX("SFX_Assign");
			yield return new WaitForSeconds(interval);
		}

		Data.SaveLevelup();
	}
}
