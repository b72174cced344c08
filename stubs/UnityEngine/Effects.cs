// Part of the engine stand-in: ParticleSystem and Animation (with AnimationState); they keep their values and the game time they play for, and show nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool playing;
		float playStart;

		// Unity's defaults for a new particle system.
		public float duration { get; set; } = 5f;

		public float emissionRate { get; set; } = 10f;

		public float startDelay { get; set; }

		// Plays from Play until Stop, or until its delay and duration have passed in game time.
		public bool isPlaying
		{
			get { return playing && Time.time - playStart < startDelay + duration; }
		}

		public void Play()
		{
			playing = true;
			playStart = Time.time;
		}

		public void Stop()
		{
			playing = false;
		}
	}

	public class AnimationState
	{
		internal AnimationState(string name)
		{
			this.name = name;
		}

		public string name { get; private set; }

		public float speed { get; set; } = 1f;

		// Seconds the clip lasts at speed 1; a clip nobody described lasts no time.
		public float length { get; set; }
	}

	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();
		AnimationState current;
		float playStart;

		// A clip's state by its name, made when first asked for.
		public AnimationState this[string name]
		{
			get
			{
				AnimationState state = states.Find(s => s.name == name);
				if (state == null)
				{
					state = new AnimationState(name);
					states.Add(state);
				}
				return state;
			}
		}

		// Plays the default clip, the first one named; false when there is none.
		public bool Play()
		{
			if (states.Count == 0)
			{
				return false;
			}
			current = states[0];
			playStart = Time.time;
			return true;
		}

		public bool isPlaying
		{
			get
			{
				if (current == null)
				{
					return false;
				}
				return (Time.time - playStart) * current.speed < current.length;
			}
		}

		// A copied object gets its own clip states.
		internal override void OnCloned()
		{
			base.OnCloned();
			int index = current == null ? -1 : states.IndexOf(current);
			List<AnimationState> copies = new List<AnimationState>();
			foreach (AnimationState state in states)
			{
				copies.Add(new AnimationState(state.name) { speed = state.speed, length = state.length });
			}
			states = copies;
			current = index < 0 ? null : states[index];
		}
	}
}
