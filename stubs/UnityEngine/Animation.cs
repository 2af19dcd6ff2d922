// Stand-in for the engine's legacy animation and audio: clips are names with a length (no curves are
// played), with events at set times that call methods on the animated object; audio clips only have a length.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length;
		public bool loop;
		public List<AnimationEvent> events = new List<AnimationEvent>();
		public AnimationClip(string name, float length, bool loop) { this.name = name; this.length = length; this.loop = loop; }
		public AnimationClip Event(float time, string functionName) { events.Add(new AnimationEvent { time = time, functionName = functionName }); return this; }
	}

	public class AnimationState
	{
		internal AnimationClip clip;
		internal bool playing;
		public string name;
		public float time;
		public float speed = 1f;
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return time / clip.length; } set { time = value * clip.length; } }
		internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		List<AnimationState> queued = new List<AnimationState>();
		List<AnimationState> clones = new List<AnimationState>();

		public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState(clip, newName); }

		public AnimationState this[string name] { get { states.TryGetValue(name, out AnimationState s); return s; } }

		List<AnimationState> All() { List<AnimationState> all = new List<AnimationState>(states.Values); all.AddRange(clones); return all; }

		public bool isPlaying { get { foreach (AnimationState s in All()) if (s.playing) return true; return false; } }
		public bool IsPlaying(string name) { foreach (AnimationState s in All()) if (s.playing && s.name == name) return true; return false; }

		/// <summary>Stops the other clips; a clip that is not playing starts from its current time.</summary>
		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in All()) if (s != state && s.playing) { s.playing = false; s.time = 0; }
			clones.RemoveAll(s => !s.playing);
			queued.Clear();
			state.playing = true;
			return true;
		}
		/// <summary>
		/// CrossFade switches to the clip at once with no blending, unlike Unity, which fades the
		/// clip's weight in over a default of 0.3 seconds.
		/// </summary>
		public void CrossFade(string name) { Play(name); }

		/// <summary>Returns a copy of the clip's state that plays once everything else has finished.</summary>
		public AnimationState PlayQueued(string name)
		{
			AnimationState original = this[name];
			if (original == null) { Debug.LogWarning("The animation state " + name + " could not be queued"); return null; }
			AnimationState copy = new AnimationState(original.clip, name);
			clones.Add(copy);
			if (isPlaying) queued.Add(copy); else copy.playing = true;
			return copy;
		}
		/// <summary>
		/// Queues the copy just as PlayQueued does, with no fade between the clips.
		/// </summary>
		public AnimationState CrossFadeQueued(string name) { return PlayQueued(name); }

		public void Stop()
		{
			foreach (AnimationState s in All()) { s.playing = false; s.time = 0; }
			clones.Clear();
			queued.Clear();
		}

		internal void Advance(float dt)
		{
			foreach (AnimationState s in All())
			{
				if (!s.playing) continue;
				float before = s.time;
				s.time += dt * s.speed;
				bool ended = s.speed >= 0 ? s.time >= s.clip.length : s.time <= 0;
				foreach (AnimationEvent e in s.clip.events)
					if (s.speed >= 0 ? e.time > before && e.time <= s.time : e.time < before && e.time >= s.time)
						gameObject.SendMessage(e.functionName);
				if (!ended) continue;
				if (s.clip.loop) { s.time -= s.clip.length * (s.speed >= 0 ? 1 : -1); continue; }
				s.playing = false;
				s.time = 0;
				clones.Remove(s);
			}
			if (!isPlaying && queued.Count > 0)
			{
				queued[0].playing = true;
				queued.RemoveAt(0);
			}
		}

		internal override void Cloned()
		{
			Dictionary<string, AnimationState> copy = new Dictionary<string, AnimationState>();
			foreach (KeyValuePair<string, AnimationState> p in states) copy[p.Key] = new AnimationState(p.Value.clip, p.Key);
			states = copy;
			queued = new List<AnimationState>();
			clones = new List<AnimationState>();
		}
	}

	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		bool playing;
		float position;

		public bool isPlaying { get { return playing; } }
		public void Play()
		{
			if (clip == null) return;
			playing = true;
			position = 0;
			// Play only adds a line to the host log, and PlayOneShot below does likewise; no sound
			// is produced, unlike Unity.
			EngineHost.Log("[audio] " + clip.name + (volume == 0 ? " (muted)" : ""));
		}
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip oneShot) { if (oneShot != null) EngineHost.Log("[audio] " + oneShot.name); }

		internal void Advance(float dt)
		{
			if (!playing) return;
			position += dt;
			if (position < clip.length) return;
			if (loop) position -= clip.length; else playing = false;
		}
		internal override void Cloned() { playing = false; }
	}
}
