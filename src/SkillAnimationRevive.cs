/*
 * Revives every character held by the configured battle positions. A ray effect plays, then each
 * character gets its own heal coroutine at 0.1-second intervals, and the main coroutine polls
 * playCount until all of them have finished. It finds the BattleAnimationController itself on
 * first use and returns its coroutine so callers can wait on it. A call made while already playing
 * returns null.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationRevive: MonoBehaviour {
    public ParticleSystem ray;
	public ParticleSystem[] heals;
	public BattlePosition[] positions;
    public Transform camPos;
	
	/// <summary>
	/// Counts the ShowHeal coroutines still running. Each one increments it before its first yield,
	/// so the wait loop cannot see zero before all of them have started.
	/// </summary>
	private int playCount;

    private BattleAnimationController battleAnim;
	private bool isPlaying;

    public Coroutine Play() {
		if(!isPlaying){
			return StartCoroutine(StartPlaying());
		}
		return null;
	}
	IEnumerator StartPlaying(){
		isPlaying = true;

        if (battleAnim == null) {
            battleAnim = FindObjectOfType<BattleAnimationController>();
        }

        // Only x follows the camera anchor; y and z keep their placed values.
        Vector3 pos = transform.position;
        pos.x = camPos.position.x;
        transform.position = pos;

        // The array has a fixed size of six, but only entries up to positions.Length are filled.
        // The loop below heals the filled ones, so heals needs as many entries as positions.
        InGameCharacter[] targets = new InGameCharacter[6];
        for (int i = 0; i < positions.Length; i++) {
            targets[i] = positions[i].Character;
        }
	
		battleAnim.HighlightUnits(targets);
		battleAnim.ShowTargetsHealthbar(targets);
		battleAnim.SetBlackout(true, 0.25f);
		
		ray.Play();
		AzureSoundManager2D.PlaySFX("Cardinal Blessing");
		
		yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < targets.Length; i++) {
            // Slots beyond positions.Length, and positions holding no character, are skipped.
            if (targets[i] == null)
                continue;
            StartCoroutine(ShowHeal(targets[i], heals[i], i));
            yield return new WaitForSeconds(0.1f);
        }

		while(playCount > 0)
			yield return new WaitForSeconds(0.1f);
		
		yield return battleAnim.SetBlackout(false, 0.25f);
		battleAnim.UnHighlightUnits();
		
		isPlaying = false;
	}

	IEnumerator ShowHeal(InGameCharacter target, ParticleSystem heal, int index){
		playCount++;

        Vector3 pos = target.transform.position;
		pos.z = -50;
		heal.transform.position = pos;
		heal.Play();

		AzureSoundManager2D.PlaySFX("Heal");

		// After 0.7 seconds the character is reactivated, revived, refreshed and cured while its
		// text shows.
		yield return new WaitForSeconds(0.7f);

		battleAnim.ShowTextWithIndex("Revived", target, index);
        target.gameObject.SetActive(true);
        target.Revive();
        target.UpdateHealth();
        target.CureAll();

		while(battleAnim.IsShowingText)
			yield return null;
		while(heal.isPlaying)
			yield return null;

		playCount--;
	}

}
