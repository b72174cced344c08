/*
 * Places a panel of action buttons under the selected fortress on screen and chooses which buttons
 * appear. WorldController events feed it the turn, selection, upgrade animation, world state and
 * attackable fortresses. ShowButtons waits for the camera to stop, maps the fortress position
 * through mainCam to the screen and through guiCam back to the GUI, then sets button visibility
 * and centres the grid. INVADE and ATTACK states hide the panel. isShowing keeps a second
 * ShowButtons from starting while one runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldActionButtonController : MonoBehaviour {
	public UIPanel panel;
	public AzureTweener panelTweener;
	public UIGrid grid;
	public GameObject attackButton;
	public UILabel attackCostLabel;
	public GameObject attackButtonDisabler;
	public GameObject infoButton;
	public GameObject organizeButton;
	public GameObject upgradeButton;
	public Camera mainCam;
	public Camera guiCam;

	private bool isPlayerTurn;
	private bool shouldShow;
	private bool isShowing;
	private WorldController world;
	private Fortress selectedFort;
	private WorldController.STATE currState;
	/// <summary>
	/// The panel sits 110 units below the fortress's projected point, but never lower than
	/// maxOffsetY.
	/// </summary>
	private Vector3 offset = new Vector3(0, -110, 0);
	private float maxOffsetY = -160;
	private List<Fortress> attackables;

	void OnDestroy() {
		WorldController.Instance.TurnChanged -= HandleTurnChanged;
		WorldController.Instance.FortressChanged -= HandleFortressChanged;
		WorldController.Instance.FortressUpgradeAnimated -= HandleFortressUpgraded;
		WorldController.Instance.StateChanged -= HandleStateChanged;
		WorldController.Instance.AttackablesChanged -= HandleAttackablesChanged;
		AssignUnitButton.ButtonPressed -= HandleButtonPressed;
	}

	void Start() {
		world = FindObjectOfType<WorldController>();
		WorldController.Instance.TurnChanged += HandleTurnChanged;
		WorldController.Instance.FortressChanged += HandleFortressChanged;
		WorldController.Instance.FortressUpgradeAnimated += HandleFortressUpgraded;
		WorldController.Instance.StateChanged += HandleStateChanged;
		WorldController.Instance.AttackablesChanged += HandleAttackablesChanged;
		AssignUnitButton.ButtonPressed += HandleButtonPressed;
	}

	private void HandleAttackablesChanged(List<Fortress> forts) {
		attackables = forts;
	}

	private void HandleButtonPressed (
		AssignUnitButton.ACTION action) {
		if (action == AssignUnitButton.ACTION.CLOSE) {
			AdjustButton();
		}
	}

	private void HandleStateChanged (WorldController.STATE state) {
		currState = state;
		switch (state) {
		case WorldController.STATE.INVADE:
		case WorldController.STATE.ATTACK:
			if (panel.gameObject.activeSelf) {
				StartCoroutine(Hide());
			}
			break;
		case WorldController.STATE.NORMAL:
			// Returning to NORMAL only tweens the panel back in at its last position. Buttons and
			// placement are not recomputed.
			if (selectedFort != null) {
				panel.gameObject.SetActive(true);
				StartCoroutine(Show());
			}
			break;
		}
		
	}

	private void HandleFortressUpgraded(bool animating) {
		// The panel hides while an upgrade animation plays and is rebuilt afterwards if a fortress
		// is still selected.
		if (animating) {
			if (shouldShow) {
				StartCoroutine(Hide());
			}
		} else {
			if (shouldShow) {
				StartCoroutine(ShowButtons());
			}
		}
	}
	
	private void HandleTurnChanged(bool player) {
		isPlayerTurn = player;
	}
	
	private void HandleFortressChanged(Fortress fort) {
		if (!isPlayerTurn) {
			return;
		}
		if (selectedFort == fort) {
			return;
		}
		// The selection is stored even outside NORMAL, so a later return to NORMAL can show the
		// panel again.
		selectedFort = fort;
		if (currState != WorldController.STATE.NORMAL) {
			return;
		}
		// A null fortress sets shouldShow false, which makes ShowButtons deactivate the panel.
		shouldShow = fort != null;
		if (!isShowing) {
			StartCoroutine(ShowButtons());
		}
	}

	private void RepositionGrid() {
		// The position is reset first so Reposition lays the children out from the origin.
		grid.transform.localPosition = Vector3.zero;
		grid.Reposition();
		// c counts active children minus one. With 3 active cells and cellWidth 100, c is 2 and
		// the grid moves to x = -100, centring cells at 0, 100 and 200.
		int c = -1;
		for (int i = 0; i < grid.transform.childCount; i++) {
			if (grid.transform.GetChild(i).gameObject.activeSelf) {
				c++;
			}
		}
		grid.transform.localPosition = new Vector3(-grid.cellWidth*0.5f*c, 0, 0);
	}

	private void AdjustButton() {
		// A player fortress shows organize, shows upgrade unless it is maxed, and shows attack
		// only if an enemy neighbour appears in the last attackables list. Not enough AP only
		// turns the cost red. Other fortresses hide every button.
		if (selectedFort.IsOwnedByPlayer) {
			infoButton.gameObject.SetActive(false);
			organizeButton.gameObject.SetActive(true);
			upgradeButton.gameObject.SetActive(selectedFort.IsLevelMaxed() ? false : true);
			
			List<Fortress> neighbors = selectedFort.GetEnemyNeighbors();
			bool noAttackableNeighbor = true;
			for (int i = 0; i < neighbors.Count; i++) {
				if(attackables.Contains(neighbors[i])) {
					noAttackableNeighbor = false;
					break;
				}
			}
			attackButton.gameObject.SetActive(!noAttackableNeighbor);
			
			bool apEnough = world.GetCurrentRuler().IsApEnoughToInvade;
			attackCostLabel.color = apEnough ? Color.white : Color.red;
		} else {
			infoButton.gameObject.SetActive(false);
			organizeButton.gameObject.SetActive(false);
			upgradeButton.gameObject.SetActive(false);
			attackButton.gameObject.SetActive(false);
		}
	}

	private IEnumerator Hide() {
		// Activating first lets the tween back play even if the panel was inactive.
		panel.gameObject.SetActive(true);
		panelTweener.TweenBack();
		while (panelTweener.IsTweening) {
			yield return null;
		}
		panel.gameObject.SetActive(false);
	}

	private IEnumerator Show() {
		panelTweener.Reset();
		panelTweener.Tween();
		while (panelTweener.IsTweening) {
			yield return null;
		}			
	}

	private IEnumerator ShowButtons() {
		isShowing = true;
		// The first frame is skipped before camera and selection state are read.
		yield return null;
		while (shouldShow) {
			// If the selection is cleared while the camera moves, the loop exits and the panel is
			// deactivated below.
			if (world.IsCameraMoving) {
				yield return null;
			} else {
				if (selectedFort == null) {
					break;
				}
				panel.gameObject.SetActive(true);
				Vector3 sp = mainCam.WorldToScreenPoint(selectedFort.transform.position);
				panel.transform.position = guiCam.ScreenToWorldPoint(sp);
				sp = panel.transform.localPosition + offset;
				if (sp.y < maxOffsetY) {
					sp.y = maxOffsetY;
				}
				
				panel.transform.localPosition = sp;
				AdjustButton();
				RepositionGrid();
				// The panel is positioned once per call, and the coroutine waits for the tween in
				// before clearing isShowing.
				yield return StartCoroutine(Show());
				break;
			}
		}			
		if (!shouldShow) {
			panel.gameObject.SetActive(false);
		}
		isShowing = false;
	}
}
