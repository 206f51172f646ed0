// Stand-in for GoKit (tweening): Go, AbstractGoTween, GoTween, GoTweenChain, GoTweenFlow, GoTweenConfig and its enums. Go ticks tweens on the frame loop by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GoTweenState { Running, Paused, Complete, Destroyed }

public enum GoLoopType { RestartFromBeginning, PingPong }

/// <summary>
/// Lists fewer ease types than GoKit's own GoEaseType, which also has the other In, Out and InOut
/// forms (QuadIn or BounceIn, for example); an ease missing here cannot be asked for at all.
/// </summary>
public enum GoEaseType { Linear, SineIn, SineOut, SineInOut, QuadOut, CubicOut, ExpoIn, ExpoOut, ExpoInOut, BackOut, BounceOut, Punch }

public enum GoShakeType { Position, Scale, Eulers }

// Created lazily on a GameObject "GoKit"; its Update moves every running tween on.
public class Go : MonoBehaviour {
	static Go _instance;
	readonly List<AbstractGoTween> _tweens = new List<AbstractGoTween>();

	static Go instance {
		get {
			if (_instance == null) {
				_instance = new GameObject("GoKit").AddComponent<Go>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Each running tween moves on only by Time.deltaTime in Update, whereas GoKit also gives a
	/// tween its own time scale and can run it in LateUpdate, FixedUpdate or apart from
	/// Time.timeScale.
	/// </summary>
	void Update() {
		// Tweens added during this pass start moving next frame.
		int count = _tweens.Count;
		for (int i = 0; i < count; i++) {
			AbstractGoTween tween = _tweens[i];
			if (tween.state == GoTweenState.Running) {
				tween.update(Time.deltaTime);
			}
		}
		_tweens.RemoveAll(t => t.state == GoTweenState.Complete || t.state == GoTweenState.Destroyed);
	}

	public static GoTween to(object target, float duration, GoTweenConfig config) {
		var tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	public static GoTween to(object target, float duration, GoTweenConfig config, Action<GoTween> onComplete) {
		var tween = new GoTween(target, duration, config, onComplete == null ? (Action<AbstractGoTween>)null : t => onComplete((GoTween)t));
		addTween(tween);
		return tween;
	}

	public static void addTween(AbstractGoTween tween) {
		if (!instance._tweens.Contains(tween)) {
			instance._tweens.Add(tween);
		}
	}

	// Destroys (without completion handlers) every tween on the target, also inside chains and flows.
	public static void killAllTweensWithTarget(object target) {
		if (_instance == null) {
			return;
		}
		foreach (AbstractGoTween tween in _instance._tweens.ToArray()) {
			tween.destroyTweensWithTarget(target);
		}
	}
}

public abstract class AbstractGoTween {
	public int id;
	protected Action<AbstractGoTween> _onComplete;
	protected Action<AbstractGoTween> _onStart;

	public GoTweenState state { get; protected set; }
	public float duration { get; protected set; }
	public float delay { get; protected set; }
	public int iterations { get; protected set; } = 1;
	public GoLoopType loopType { get; protected set; }
	public float totalElapsedTime { get; protected set; }

	// Delay plus every iteration; infinite when iterations is negative.
	public float totalDuration {
		get { return iterations < 0 ? float.PositiveInfinity : delay + duration * iterations; }
	}

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) {
		_onComplete = onComplete;
	}

	public void setOnStartHandler(Action<AbstractGoTween> onStart) {
		_onStart = onStart;
	}

	public void play() {
		if (state == GoTweenState.Complete || state == GoTweenState.Destroyed) {
			return;
		}
		state = GoTweenState.Running;
		Go.addTween(this);
	}

	public void pause() {
		if (state == GoTweenState.Running) {
			state = GoTweenState.Paused;
		}
	}

	// Jumps to the end: end values are set and the completion handlers run now.
	public void complete() {
		if (iterations < 0 || state == GoTweenState.Complete || state == GoTweenState.Destroyed) {
			return;
		}
		goTo(totalDuration);
	}

	public void destroy() {
		state = GoTweenState.Destroyed;
	}

	public virtual void update(float deltaTime) {
		goTo(totalElapsedTime + deltaTime);
	}

	// Sets the playhead; reaching the end marks the tween complete and runs its handler.
	public abstract void goTo(float time);

	public abstract void destroyTweensWithTarget(object target);

	protected void finish() {
		state = GoTweenState.Complete;
		if (_onComplete != null) {
			_onComplete(this);
		}
	}
}

public class GoTween : AbstractGoTween {
	readonly List<AbstractTweenProperty> _properties = new List<AbstractTweenProperty>();
	bool _started;

	public object target { get; private set; }
	public bool isFrom { get; private set; }
	public GoEaseType easeType { get; private set; }

	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null) {
		this.target = target;
		this.duration = duration;
		id = config.id;
		delay = config.delay;
		iterations = config.iterations;
		loopType = config.loopType;
		easeType = config.easeType;
		isFrom = config.isFrom;
		_onComplete = onComplete;
		state = GoTweenState.Running;
		foreach (AbstractTweenProperty prop in config.tweenProperties) {
			if (prop.validateTarget(target)) {
				prop.init(this);
				_properties.Add(prop);
			} else {
				Debug.Log("GoTween: " + prop.GetType().Name + " does not fit target " + target);
			}
		}
	}

	// A destroyed engine object as target ends the tween without its handler.
	bool targetGone {
		get { return target is UnityEngine.Object && (UnityEngine.Object)target == null; }
	}

	public override void update(float deltaTime) {
		if (targetGone) {
			destroy();
			return;
		}
		base.update(deltaTime);
	}

	public override void goTo(float time) {
		if (state == GoTweenState.Complete || state == GoTweenState.Destroyed) {
			return;
		}
		totalElapsedTime = time;
		if (time < delay) {
			return;
		}
		if (!_started) {
			// Start values are read when the tween begins to move, after its delay.
			_started = true;
			if (!targetGone) {
				foreach (AbstractTweenProperty prop in _properties) {
					prop.prepareForUse();
				}
			}
			if (_onStart != null) {
				_onStart(this);
			}
		}
		float t = time - delay;
		bool done = iterations >= 0 && t >= duration * iterations;
		float local;
		if (done) {
			local = loopType == GoLoopType.PingPong && iterations % 2 == 0 ? 0f : duration;
		} else if (duration <= 0f) {
			local = 0f;
		} else {
			int iteration = (int)(t / duration);
			local = t - iteration * duration;
			if (loopType == GoLoopType.PingPong && iteration % 2 == 1) {
				local = duration - local;
			}
		}
		if (!targetGone) {
			foreach (AbstractTweenProperty prop in _properties) {
				prop.tick(local);
			}
		}
		if (done) {
			finish();
		}
	}

	public override void destroyTweensWithTarget(object target) {
		if (this.target == target) {
			destroy();
		}
	}
}

// Chains and flows: child tweens placed on one timeline and moved by it.
public abstract class AbstractGoTweenCollection : AbstractGoTween {
	protected readonly List<KeyValuePair<float, AbstractGoTween>> _items = new List<KeyValuePair<float, AbstractGoTween>>();

	protected AbstractGoTweenCollection() {
		state = GoTweenState.Paused;
	}

	public override void goTo(float time) {
		if (state == GoTweenState.Complete || state == GoTweenState.Destroyed) {
			return;
		}
		totalElapsedTime = time;
		foreach (KeyValuePair<float, AbstractGoTween> item in _items.ToArray()) {
			// At the end of the timeline every child is taken to its own end, whatever the float rounding.
			float local = time >= totalDuration ? item.Value.totalDuration : time - item.Key;
			if (local >= 0f) {
				item.Value.goTo(Math.Min(local, item.Value.totalDuration));
			}
		}
		if (time >= totalDuration) {
			finish();
		}
	}

	public override void destroyTweensWithTarget(object target) {
		foreach (KeyValuePair<float, AbstractGoTween> item in _items) {
			item.Value.destroyTweensWithTarget(target);
		}
	}
}

public class GoTweenChain : AbstractGoTweenCollection {
	public GoTweenChain append(AbstractGoTween tween) {
		_items.Add(new KeyValuePair<float, AbstractGoTween>(duration, tween));
		duration += tween.totalDuration;
		return this;
	}

	public GoTweenChain appendDelay(float delay) {
		duration += delay;
		return this;
	}
}

public class GoTweenFlow : AbstractGoTweenCollection {
	public GoTweenFlow insert(float startTime, AbstractGoTween tween) {
		_items.Add(new KeyValuePair<float, AbstractGoTween>(startTime, tween));
		duration = Math.Max(duration, startTime + tween.totalDuration);
		return this;
	}
}

/// <summary>
/// Only position and intProp have builders here, while GoKit's config also has builders such as
/// scale, rotation, shake, floatProp and colorProp and setters such as setDelay, so other
/// properties must go in through addTweenProperty and the public fields.
/// </summary>
public class GoTweenConfig {
	public readonly List<AbstractTweenProperty> tweenProperties = new List<AbstractTweenProperty>();
	public int id;
	public float delay;
	public int iterations = 1;
	public GoLoopType loopType;
	public GoEaseType easeType;
	public bool isFrom;

	public GoTweenConfig addTweenProperty(AbstractTweenProperty tweenProp) {
		tweenProperties.Add(tweenProp);
		return this;
	}

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false) {
		return addTweenProperty(new PositionTweenProperty(endValue, isRelative));
	}

	public GoTweenConfig intProp(string propertyName, int endValue, bool isRelative = false) {
		return addTweenProperty(new IntTweenProperty(propertyName, endValue, isRelative));
	}

	public GoTweenConfig setEaseType(GoEaseType easeType) {
		this.easeType = easeType;
		return this;
	}

	public GoTweenConfig setIterations(int iterations) {
		this.iterations = iterations;
		return this;
	}
}
