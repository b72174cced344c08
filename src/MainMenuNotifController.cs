/*
 * Plays queued coroutines in order after loading ends: every queued wait first, then each
 * notification one after another. CheckAndShowNotif gathers new-map and new-unit notifications
 * from saved data and starts the runner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenuNotifController : MonoBehaviour
{
	private NewMapNotifController newMap;
	private NewUnitNotifController newUnit;
	private NewModeNotifController newMode;
	
	/// <summary>
	/// Routines are stored unstarted, so each notification begins only when the runner reaches it.
	/// </summary>
	private List<IEnumerator> routines;
	private List<Coroutine> waits;
	
	private bool isRunning;
	
	void Awake ()
	{
		waits = new List<Coroutine>();
		routines = new List<IEnumerator>();
		newMap = FindObjectOfType<NewMapNotifController>();
		newUnit = FindObjectOfType<NewUnitNotifController>();
		newMode = FindObjectOfType<NewModeNotifController>();
	}
	
	void Start ()
	{
	}
	
	public void AddWait (Coroutine routine)
	{
		waits.Add(routine);
	}
	
	public Coroutine CheckAndShowNotif ()
	{
		CheckNewMap();
		CheckNewUnit();
		CheckNewMode();
		
		return StartRoutines();
	}
	
	private void CheckNewMap ()
	{
		string unlocked = Data.LoadLastUnlockedMap();
		
		if (unlocked == string.Empty)
			return;
		
		// The saved string lists stage numbers separated by '|'; for example, "2|5" queues notices
		// for stages 2 and 5. The record is then cleared so they appear once.
		string[] list = unlocked.Split('|');
		
		for (int i = 0; i < list.Length; i++)
			routines.Add(newMap.StartTrigger((ZenvonixConstants.STAGES)int.Parse(list[i])));
		
		Data.ClearUnlockedMap();
	}
	
	private void CheckNewUnit ()
	{
		foreach (KeyValuePair<int, string> pair in ZenvonixConstants.DATA_UNLOCKED_UNIT) {
				
			int id = pair.Key;
			
			if (Data.IsUnitUnlockedShouldBeShown(id)) {
				routines.Add(newUnit.StartTrigger(id));
			}
		}

	}
	
	private void CheckNewMode ()
	{
	}
	
	Coroutine StartRoutines ()
	{
		// While a run is in progress this returns null and starts nothing new; routines added
		// meanwhile are still played by the running loop.
		if (routines != null && !isRunning)
			return StartCoroutine(RunRoutines());
		
		return null;
	}
	
	IEnumerator RunRoutines ()
	{
		isRunning = true;
		
		while (LoadingController.IsLoading)
			yield return null;
		
		while (waits.Count > 0) {
			// Entries are removed only after they finish, and the count is reread each pass, so
			// items added during a run are also handled.
			yield return waits[0];
			waits.RemoveAt(0);
		}
		
		while (routines.Count > 0) {
			yield return StartCoroutine(routines[0]);
			routines.RemoveAt(0);
		}
		
		isRunning = false;
	}
}
