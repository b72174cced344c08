/*
 * Holds a routine that signs up a Parse user, stores a transformed username under the pwd key, and
 * logs success or the task's exception.
 */
using UnityEngine;
using System;
using System.Collections;
using Parse;

public class ParseTest : MonoBehaviour {
	void Awake() {
	}

	void Start() {
		
	}

	/// <summary>
	/// Returns a same-length string with each character XORed with a fixed constant; an empty
	/// username gives an empty string.
	/// </summary>
	string GeneratePassword(string usn) {
		char[] pw = new char[usn.Length];
		for(int a = 0; a < usn.Length; a++) {
			pw[a] = (char) (usn[a] ^ 4295);
		}

		return new string(pw);
	}

	IEnumerator HelloWorld() {
		var user = new ParseUser { Username="testuser", Password="PASSWORD_PLACEHOLDER" };
		user["pwd"] = GeneratePassword("testuser");
		// The task is polled once per frame, and a canceled or faulted result both log.
		var task = user.SignUpAsync();
		while(!task.IsCompleted) yield return null;

		if (task.IsCanceled || task.IsFaulted) {
			Debug.Log("PARSE FAIL: " + task.Exception);
		} else {
			Debug.Log("Success");
		}
	}
}
