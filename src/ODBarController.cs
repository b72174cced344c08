/*
 * Runs a timing bar where an arrow sweeps back and forth across a track and the player stops it on
 * a set of nested zones for a graded bonus. Entering the OD state slides the bar in with Show,
 * which starts the sweep, and Generate sizes the zones from hit and crit rates. Hit or ForcedMiss
 * stops the arrow, grades it into an ODResult and runs Hide, which slides the bar out and then
 * sets IsFinished so callers can poll for the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ODBarController : MonoBehaviour
{
	public const string Perfect = "Perfect";
	public const string Great = "Great";
	public const string Good = "Good";
	public const string Poor = "Poor";

	public Transform OD_Arrow;
	public Transform OD_Left;
	public Transform OD_Right;
	public tk2dSprite OD_Orange;
	public tk2dSprite OD_Red;
	public tk2dSprite OD_Green;
	public TextMesh OD_Text;
	public Transform OD_StartPos;
	
	#region Private Variables
	private Transform OD_Center;

	private float movespeed;
	private Vector3 moveDir;
	private bool isMoving;
	private bool isHidden;

	private int lapCount;
	
	/// <summary>
	/// Starts true so IsFinished reports no bar in progress before the first Show.
	/// </summary>
	private bool isFinished = true;

	private ObjectTweener tweener;
	private float tweenDuration = 0.25f;
	#endregion

	#region Public Properties
	public bool IsFinished{get {return isFinished;}}
	/// <summary>
	/// Rises each time the arrow bounces off the left end, so it counts completed round trips;
	/// Randomize resets it to 0.
	/// </summary>
	public int LapCount { get { return lapCount;}}
	#endregion

	#region Unity Default Functions
	void Start ()
	{
		// The tweener is added here, so Show and Hide must not run before Start.
		tweener = gameObject.AddComponent<ObjectTweener>();

		moveDir = Vector3.right;
		movespeed = 600f;

		// Hit measures all three zones around this transform's x, not around the red or green
		// sprites.
		OD_Center = OD_Orange.transform;
		
		OD_Text.GetComponent<Renderer>().enabled = false;
		OD_Text.GetComponent<Animation>()["ODText"].speed = 1;
		InGameInputController.Instance.StateChanged += OnStateChanged;
	}

	void OnDestroy ()
	{
		InGameInputController.Instance.StateChanged -= OnStateChanged;
	}

	void OnStateChanged (InGameInputController.STATE state)
	{
		if(state == InGameInputController.STATE.OD)
		{
			StartCoroutine(Show());
		}
	}

	void Update()
	{
		// The arrow moves only between BeginMoving and StopMoving, and not once Hide has begun
		// sliding the bar out.
		if(isMoving && !isHidden)
		{
			OD_Arrow.localPosition += moveDir * movespeed * Time.deltaTime;
			
			if(moveDir == Vector3.right)
			{
				// Overshoot is clamped to the end before reversing, so a long frame at 600 units
				// per second cannot leave the arrow past the track.
				if(OD_Arrow.localPosition.x >= OD_Right.localPosition.x)
				{
					Vector3 t = OD_Arrow.localPosition;
					t.x = OD_Right.localPosition.x;
					OD_Arrow.localPosition = t;
					moveDir = Vector3.left;
				}
			}
			else
			{
				if(OD_Arrow.localPosition.x <= OD_Left.localPosition.x)
				{
					Vector3 t = OD_Arrow.localPosition;
					t.x = OD_Left.localPosition.x;
					OD_Arrow.localPosition = t;
					moveDir = Vector3.right;
					lapCount++;
				}
			}
		}
		
	}


	#endregion

	#region Public Function

	public IEnumerator Hide()
	{
		// Waits for the grade text animation so the result is seen before the bar slides out.
		while(OD_Text.GetComponent<Animation>().isPlaying)
		{
			yield return null;
		}
		tweener.TweenTo (OD_StartPos.position, tweenDuration );
		isHidden = true;
		while(tweener.IsTweening)
		{
			yield return null;
		}
		OD_Text.GetComponent<Renderer>().enabled = false;
		// Parks the bar far off-screen once the slide out ends.
		transform.localPosition = new Vector3(0, -1000, -1000);
		isFinished = true;
	}

	public IEnumerator Show()
	{
		// Cleared first so pollers see the bar as busy during the slide in.
		isFinished = false;

		transform.position = OD_StartPos.position;
		tweener.TweenTo (Vector3.zero , tweenDuration );
		isHidden = false;
		while(tweener.IsTweening)
		{
			yield return null;
		}
		BeginMoving();
	}

	public void Generate()
	{
		Randomize();
	}

	/// <summary>
	/// Widths scale with hitRate: hitRate 50 and critRate 20 give orange 200, green 62.5 and red
	/// 62.5 * 20 / 100 = 12.5. Red is derived from green's new width, so green must be set first.
	/// </summary>
	public void Generate(float hitRate, float critRate)
	{
		Vector3 t = OD_Orange.scale;
		t.x = hitRate * 4;
		OD_Orange.scale = t;
		
		t = OD_Green.scale;
		t.x = hitRate * 1.25f;
		OD_Green.scale = t;
		
		t = OD_Red.scale;
		t.x = (OD_Green.scale.x * critRate / 100);
		OD_Red.scale = t;

		Randomize();
	}

	public void Randomize()
	{
		lapCount = 0;

		Vector3 t = OD_Arrow.localPosition;
		t.x = OD_Left.localPosition.x;
		OD_Arrow.localPosition = t;

		t = OD_Orange.transform.localPosition;
		float range = OD_Right.localPosition.x - OD_Left.localPosition.x;
		float orangeLength = OD_Orange.scale.x;
		// Keeps the orange zone inside the track when the ends sit symmetric about 0: left -300,
		// right 300 and orange 200 give halfRange 200, so its centre lands in [-200, 200] and its
		// edges stay within [-300, 300].
		float halfRange = (range - orangeLength) / 2;

		t.x = Random.Range(-halfRange, halfRange);
		OD_Orange.transform.localPosition = t;
	}

	private void BeginMoving()
	{
		// The zone position picked by Generate is drawn again here when the sweep starts; the
		// widths are kept.
		Randomize();
		isMoving = true;
	}

	private void StopMoving()
	{
		isMoving = false;
	}

	public ODResult Hit()
	{
		StopMoving();

		// Zones are tested by half width around the orange centre, narrowest first, so an arrow
		// inside nested zones gets the best grade; with red 12.5 and green 62.5 and the arrow 10
		// past centre, 10 fails 6.25 but passes 31.25, giving Great.
		float redLength = OD_Red.scale.x * 0.5f;
		float greenLength = OD_Green.scale.x * 0.5f;
		float orangeLength = OD_Orange.scale.x * 0.5f;
		float arrow = OD_Arrow.localPosition.x;
		float center = OD_Center.localPosition.x;

		ODResult result = new ODResult();
		
		if(arrow <= center + redLength && arrow >= center - redLength)
		{
			//PERFECT
			//Perfect
			ShowText(Perfect);
			result.damageBonus = 0.1f;
			result.accBonus = 10.0f;
			result.critRateBonus = 10.0f;

		}
		else if(arrow <= center + greenLength && arrow >= center - greenLength)
		{
			//GREAT
			//Great
			ShowText(Great);
			result.damageBonus = 0f;
			result.accBonus = 10.0f;
			result.critRateBonus = 0f;
		}
		else if(arrow <= center + orangeLength && arrow >= center - orangeLength)
		{
			//GOOD
			//Good
			ShowText(Good);
			result.damageBonus = 0f;
			result.accBonus = 0f;
			result.critRateBonus = 0f;

		}
		else
		{
			//POOR			
			//Poor
			ShowText(Poor);
			result.damageBonus = -0.1f;
			result.accBonus = -10.0f;
			result.critRateBonus = 0f;

		}
		
		// The result returns at once while Hide runs on, so IsFinished turns true only after the
		// slide out.
		StartCoroutine(Hide());		
		return result;

	}
	
	public ODResult ForcedMiss()
	{
		// Grades as Poor without reading the arrow position.
		StopMoving();
		
		ODResult result = new ODResult();
	
		ShowText(Poor);
		result.damageBonus = -0.1f;
		result.accBonus = -10.0f;
		result.critRateBonus = 0f;
		
		
		StartCoroutine(Hide());		
		return result;
	}

	#endregion

	/// <summary>
	/// damageBonus moves in steps of 0.1, while accBonus and critRateBonus move in steps of 10.
	/// </summary>
	public struct ODResult
	{
		public float damageBonus;
		public float accBonus;
		public float critRateBonus;

		public ODResult(float damage, float acc, float crit)
		{
			damageBonus = damage;
			accBonus = acc;
			critRateBonus = crit;
		}

	}

	void ShowText(string text)
	{
		OD_Text.text = text;
		OD_Text.GetComponent<Renderer>().enabled = true;
		OD_Text.GetComponent<Animation>().Play();
	}
}
