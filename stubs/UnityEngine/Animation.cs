// Stand-in for the Unity engine: animator states with animation events, particle systems and audio.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	// The host defines the states (AddState); a playing state sends each event to its object once
	// the state's scaled time reaches it.
	public class Animator : Behaviour
	{
		public float speed = 1;
		Dictionary<string, State> states = new Dictionary<string, State>();
		State cur;
		float t;
		int next;

		class State { public float length; public AnimationEvent[] events; }

		public void AddState(string name, float length, params AnimationEvent[] events)
		{
			states[name] = new State { length = length, events = events.OrderBy(e => e.time).ToArray() };
		}

		// Without a time, a state already playing goes on; unknown states are ignored.
		public void Play(string stateName)
		{
			if (!states.TryGetValue(stateName, out State s) || s != cur) Play(stateName, 0, 0);
		}
		public void Play(string stateName, int layer, float normalizedTime)
		{
			if (!states.TryGetValue(stateName, out State s)) return;
			cur = s;
			t = normalizedTime * s.length;
			next = 0;
			while (next < s.events.Length && s.events[next].time < t) next++;
		}

		internal void Step(float dt)
		{
			var s = cur;
			if (s == null) return;
			t += dt * speed;
			while (s == cur && next < s.events.Length && s.events[next].time <= t)
				go.SendMessage(s.events[next++].functionName);
		}
	}

	// Legacy animation component; there are no clips, so playing it changes nothing.
	public class Animation : Behaviour
	{
		public bool Play() { return false; }
	}

	// Plays when its object becomes active; alive for duration seconds of scaled time.
	public class ParticleSystem : Component
	{
		public float duration = 1;
		double start = double.NaN;

		public void Play() { start = Time.t; }
		public bool IsAlive(bool withChildren = true)
		{
			foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
				if (Time.t - p.start < p.duration) return true;
			return false;
		}
		internal override void Msg(string m) { if (m == "OnEnable") Play(); }
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	// Plays on the host's clock; a clip that doesn't loop plays for its length.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		bool on;
		double end;

		public bool isPlaying { get { return on && (loop || Time.rt <= end); } }
		public void Play()
		{
			on = clip != null;
			end = Time.rt + (clip == null ? 0 : clip.length);
		}
		public void Stop() { on = false; }
	}
}
