/*
 * Keeps one persistent object that maps the Escape key, which is the Android back button, to a
 * stack of registered buttons. Buttons add themselves with AssignButton and leave with
 * ReleaseButton, and Update clicks the one added most recently. The first child is the exit
 * button; AddButtonExit shows it only while no other button is registered.
 */
using UnityEngine;

using System.Collections.Generic;
using System;


[System.Serializable]
public class AndroidBackButtonController : MonoBehaviour {
	public static AndroidBackButtonController instance;
	
	[SerializeField]
	private GameObject exitButtonAndroid;
	private BaseButtonZenvonix exitBase;
	
	public List<BaseButtonZenvonix> listButton;

	[SerializeField]
	private bool _isActive = false;
	public bool isActive
	{
		get{
			return _isActive;
		}
		set{
			if(_isActive != value){
				_isActive = value;
			}
		}
	}
	
	[SerializeField]
	private bool _tutorialFinish = false;
	public bool tutorialFinish
	{
		get{
			return _tutorialFinish;
		}
		// The setter can only set the flag to true, so CheckTutorial writes the field directly to
		// clear it.
		set{
			if(value == true){
				_tutorialFinish = value;
			}
		}
	}

	void Awake(){
		if (instance == null){
			instance = this;
			DontDestroyOnLoad (this);
		}
		else if (instance != this){
			Destroy (gameObject);
		}
		
		listButton = new List<BaseButtonZenvonix>();
		isActive = true;
		tutorialFinish = true;
		
		exitButtonAndroid = transform.GetChild(0).gameObject;
		exitBase = exitButtonAndroid.GetComponent<BaseButtonZenvonix>();
		
		AddButtonExit();
	}
	
	/// <summary>
	/// While the tutorial is unfinished, Update ignores Escape.
	/// </summary>
	public void CheckTutorial(){
		if(!Data.IsFinishedTutorial()){
			_tutorialFinish = false;
			InputHelper.DisableDrag(true);
		}else{
			_tutorialFinish = true;
			InputHelper.DisableDrag(false);
		}
	}
	
	void OnDestroy(){
		if(instance == this){
			instance = null;
		}
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// GetKeyUp fires once per release, so each press clicks one button, the top of the list.
		if(Input.GetKeyUp(KeyCode.Escape) && isActive && tutorialFinish && listButton.Count > 0){
			int index = listButton.Count - 1;
			listButton[index].Click();
		}	  
	}
	
	public void AssignButton(BaseButtonZenvonix _btn){
		listButton.Add(_btn);
	}
	
	public void ReleaseButton(BaseButtonZenvonix _btn){
		listButton.Remove(_btn);
	}
	
	public void AddButtonExit(){
		if(!exitButtonAndroid.activeSelf && listButton.Count == 0){
			exitButtonAndroid.SetActive(true);
		}
	}
	
	public void DeleteButtonExit(){
		if(exitButtonAndroid.activeSelf){
			exitButtonAndroid.SetActive(false);
		}
	}

}
