/*
 * Moves the transform at constant speed toward a target in Update. The target is either a fixed
 * point set by TweenTo, or endAnchor's current position followed every frame after Tween or
 * TweenFromStart. Speed comes from velocity, which is derived from distance over duration and is
 * at least 1. A shake uses its own shakeSpeed and chains through precomputed points. BounceTo and
 * Shake are built on TweenTo: a bounce overshoots and then returns at a quarter of the speed, and
 * a shake alternates around the start point and ends back on it.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("MyScript/ObjectTweener")]
public class ObjectTweener : MonoBehaviour {
	private Transform myTransform;
	public Transform startAnchor, endAnchor;
	public float duration = 0.3f;
	private Vector3 endPos;
	
	private bool isTargetMoving, isTweening;
	/// <summary>
	/// velocity is in world units per second; lastVelocity keeps the normal speed while a bounce
	/// runs at a reduced one.
	/// </summary>
	private float velocity = 100.0f, lastVelocity;
	
	private Vector3 moveDirection;
	
	void Awake(){
		myTransform = transform;
	}
	
	// Use this for initialization
	void Start () {
		if(startAnchor == null){
			startAnchor = transform;
		}
		
		NormalizeDuration();
		
		if(endAnchor != null){
			// Speed is taken from the anchor distance: anchors 3 units apart with duration 0.3
			// give velocity 10.
			SetVelocity((endAnchor.position - startAnchor.position).magnitude / duration);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if(isTweening){
			
			// While following endAnchor, the goal and direction are refreshed every frame so that
			// a moving target is chased.
			if(isTargetMoving){
				endPos = endAnchor.position;
				moveDirection = (endPos - myTransform.position).normalized;
			}
			
			Vector3 dir = endPos - myTransform.position;
			
			Vector3 toMove = moveDirection * Time.deltaTime * (isShaking ? shakeSpeed : velocity);
			
			// Arrival is detected when this frame's step would reach or pass the goal; snapping
			// onto the goal avoids overshoot and back-and-forth jitter.
			if(toMove.sqrMagnitude >= dir.sqrMagnitude){
				myTransform.position = endPos;
				
				if(isShaking){
					// The last shake point is the starting position, so reaching it ends both the
					// shake and the tween; otherwise the next point is chained.
					if((shakeCount) == (maxShakeCount - 1) ){
						isShaking = false;
						isTweening = false;
					}
					else{
						shakeCount++;
						TweenTo(shakeEndPoints[shakeCount]);
					}
				}
				else{
					isTweening = false;
				}
			}
			else{
				myTransform.position += toMove;
			}
		}
	}
	
	public bool IsTweening{
		get{
			return isTweening;
		}
	}
	
	public Vector3 EndPos{
		get{
			return endPos;
		}
	}
	
	public float Duration{
		get{
			return duration;
		}
		set{
			duration = value;
			NormalizeDuration();
		}
	}
	
	/// <summary>
	/// Duration is kept positive and non-zero because callers divide distances by it to get a
	/// speed.
	/// </summary>
	void NormalizeDuration(){
		duration = Mathf.Abs(duration);
		
		if(duration == 0.0f){
			duration = 0.0001f;
		}
	}
	
	public void TweenTo(Vector3 endPos){
		// A call aimed at the current position is ignored, and isTweening keeps whatever value it
		// had.
		if(endPos != myTransform.position){
			isTweening = true;
			isTargetMoving = false;
			
			this.endPos = endPos;
			
			moveDirection = (endPos - myTransform.position).normalized;
		}
	}
	
	/// <summary>
	/// Sets speed so the move takes about duration: 5 units over 0.5 gives velocity 10, while a
	/// short hop can finish sooner because velocity is never below 1.
	/// </summary>
	public void TweenTo(Vector3 endPos, float duration){
		float distance = (endPos - myTransform.position).magnitude;
		
		this.Duration = duration;
		
		SetVelocity(distance / Duration);
		
		TweenTo(endPos);
	}
	
	public void TweenToStart(){
		TweenTo(startAnchor.position);
	}
	
	public void Tween(){
	
		// Starts chasing endAnchor from the current position; Update reads the anchor's position
		// on the first frame.
		if(endAnchor.position != myTransform.position){
			isTweening = true;
			isTargetMoving = true;
		}
	}
	
	public void TweenFromStart(){
		// Teleports to the start anchor first, so the move always covers the full span between the
		// anchors.
		if(endAnchor.position != startAnchor.position){
			isTweening = true;
			isTargetMoving = true;
			
			TeleportToStart();
		}
	}
	
	public void TeleportToStart(){
		if(startAnchor != null){
			myTransform.position = startAnchor.position;
		}
		else{
			Debug.Log("ObjectTweener: Start Anchor is not assigned in " + gameObject.name);
		}
	}
	
	public void SetAnchor(Transform start, Transform end){
		startAnchor = start;
		endAnchor = end;
	}
	
	public void SetStartAnchor(Transform start){
		startAnchor = start;
	}
	
	public void SetEndAnchor(Transform end){
		endAnchor = end;
	}
	
	void SetVelocity(float vel){
		velocity = Mathf.Abs(vel);
		
		// Speeds below 1 unit per second are raised to 1.
		if(velocity < 1.0f){
			velocity = 1;
		}
	}
	
	public void BounceTo(Vector3 targetPos, Vector3 bounceRange){
		StartCoroutine(StartBounceTo(targetPos, bounceRange));
	}
	
	/// <summary>
	/// Overshoots to targetPos plus bounceRange at full speed, settles back at a quarter of that
	/// speed (from 10 to 2.5), then restores the saved speed.
	/// </summary>
	IEnumerator StartBounceTo(Vector3 targetPos, Vector3 bounceRange){
		isBouncing = true;
		Vector3 bouncePos = targetPos + bounceRange;
		
		TweenTo(bouncePos);
		lastVelocity = velocity;
		
		while(isTweening){
			yield return null;
		}
		velocity *= 0.25f;
		
		TweenTo(targetPos);
		
		while(isTweening){
			yield return null;
		}
		
		velocity = lastVelocity;
		isBouncing = false;
	}
	
	public void StopBounce(){
		// Stopping mid-bounce restores the saved speed, but any move already in progress continues
		// in Update toward its current goal.
		if(isBouncing){
			StopAllCoroutines();
			
			velocity = lastVelocity;
		}
	}
	
	bool isBouncing;
	
	
	
	bool isShaking = false;
	int maxShakeCount;
	int shakeCount = 0;
	float shakeSpeed;
	Vector3[] shakeEndPoints;
	
	public void Shake(bool is2D, int count, float duration, float range){
		
		// is2D zeroes the Z axis so that shake offsets stay in the XY plane.
		Shake(new Vector3(1.0f, 1.0f, is2D ? 0.0f : 1.0f), count, duration, range);
	}
	
	public void Shake(Vector3 axis, int count, float duration, float range){
		
		if(count > 0){
			
			isShaking = true;
			
			// Each of the count offsets gives a point and its mirror, plus one final return home,
			// so count 2 gives 5 points.
			shakeEndPoints = new Vector3[(count * 2) + 1];
			shakeCount = 0;
			maxShakeCount = shakeEndPoints.Length;
			
			for(int i = 0; i < count; i++){
				// Components are 0..1 scaled by axis, so the first point of each pair lies on the
				// positive side and its mirror on the negative side.
				Vector3 rand = new Vector3(Random.Range(0.0f, 1.0f) * axis.x, 
											Random.Range(0.0f, 1.0f) * axis.y,
											Random.Range(0.0f, 1.0f) * axis.z);
				
				rand.Normalize();
				
				rand *= range;
				
				shakeEndPoints[i * 2] = myTransform.position + rand;
				shakeEndPoints[(i * 2) + 1] = myTransform.position - rand;
			}
			
			shakeEndPoints[shakeEndPoints.Length - 1] = myTransform.position;
			
			float totalDistance = 0.0f;
			
			for(int i = 1; i < shakeEndPoints.Length; i++){
				totalDistance += (shakeEndPoints[i] - shakeEndPoints[i - 1]).magnitude;
			}
			
			// The shake speed covers the whole chain in duration; the first hop from the current
			// position to point 0 is not counted.
			shakeSpeed = totalDistance / duration;
			
			TweenTo(shakeEndPoints[shakeCount]);
		}
	}
}
