/*
 * A base component whose empty virtual Start, Show and Hide methods subclasses may override.
 */
using UnityEngine;

public class SkillTargetAnimation : MonoBehaviour {
	
	protected virtual void Start(){
	}

    public virtual void Show() {
	}

    public virtual void Hide() {
    }

}
