// Stand-in for GoKit (tweening): AbstractTweenProperty, IGenericProperty, the tween properties, GoTweenUtils and the ease functions (Penner).
using System;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine;

public interface IGenericProperty {
	string propertyName { get; }
}

public abstract class AbstractTweenProperty {
	protected bool _isInitialized;
	protected bool _isRelative;
	protected GoTween _ownerTween;
	protected Func<float, float, float, float, float> _easeFunction;

	public AbstractTweenProperty(bool isRelative = false) {
		_isRelative = isRelative;
	}

	public bool isInitialized {
		get { return _isInitialized; }
	}

	public virtual bool validateTarget(object target) {
		return true;
	}

	public virtual void init(GoTween owner) {
		_isInitialized = true;
		_ownerTween = owner;
		_easeFunction = GoTweenUtils.easeFunctionForType(owner.easeType);
	}

	// Reads the start value from the target; called when the owning tween starts to move.
	public abstract void prepareForUse();

	// Sets the value for this time within the tween's duration.
	public abstract void tick(float totalElapsedTime);

	// Eased progress 0..1 (beyond for overshooting eases) at this time.
	protected float easedTime(float totalElapsedTime) {
		if (_ownerTween.duration <= 0f) {
			return 1f;
		}
		return _easeFunction(totalElapsedTime, 0f, 1f, _ownerTween.duration);
	}
}

// Vector3 tweens on a Transform, relative or absolute, forwards or 'from'.
public abstract class AbstractVector3TweenProperty : AbstractTweenProperty {
	protected Transform _target;
	protected Vector3 _originalEndValue;
	protected Vector3 _startValue;
	protected Vector3 _endValue;
	protected Vector3 _diffValue;

	protected AbstractVector3TweenProperty(Vector3 endValue, bool isRelative) : base(isRelative) {
		_originalEndValue = endValue;
	}

	public override bool validateTarget(object target) {
		return target is Transform;
	}

	protected abstract Vector3 getValue();

	protected abstract void setValue(Vector3 value);

	public override void prepareForUse() {
		_target = (Transform)_ownerTween.target;
		_endValue = _originalEndValue;
		if (_ownerTween.isFrom) {
			_startValue = _endValue;
			_endValue = getValue();
		} else {
			_startValue = getValue();
		}
		if (_isRelative && !_ownerTween.isFrom) {
			_diffValue = _endValue;
		} else {
			_diffValue = new Vector3(_endValue.x - _startValue.x, _endValue.y - _startValue.y, _endValue.z - _startValue.z);
		}
	}

	public override void tick(float totalElapsedTime) {
		float e = easedTime(totalElapsedTime);
		setValue(new Vector3(_startValue.x + _diffValue.x * e, _startValue.y + _diffValue.y * e, _startValue.z + _diffValue.z * e));
	}
}

public class PositionTweenProperty : AbstractVector3TweenProperty {
	bool _useLocalPosition;

	public PositionTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalPosition = false) : base(endValue, isRelative) {
		_useLocalPosition = useLocalPosition;
	}

	protected override Vector3 getValue() {
		return _useLocalPosition ? _target.localPosition : _target.position;
	}

	protected override void setValue(Vector3 value) {
		if (_useLocalPosition) {
			_target.localPosition = value;
		} else {
			_target.position = value;
		}
	}
}

public class ScaleTweenProperty : AbstractVector3TweenProperty {
	public ScaleTweenProperty(Vector3 endValue, bool isRelative = false) : base(endValue, isRelative) {
	}

	protected override Vector3 getValue() {
		return _target.localScale;
	}

	protected override void setValue(Vector3 value) {
		_target.localScale = value;
	}
}

// Turns through the Euler angles, so 360 is a whole turn.
public class RotationTweenProperty : AbstractVector3TweenProperty {
	bool _useLocalRotation;

	public RotationTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalRotation = false) : base(endValue, isRelative) {
		_useLocalRotation = useLocalRotation;
	}

	protected override Vector3 getValue() {
		return _useLocalRotation ? _target.localEulerAngles : _target.eulerAngles;
	}

	protected override void setValue(Vector3 value) {
		if (_useLocalRotation) {
			_target.localEulerAngles = value;
		} else {
			_target.eulerAngles = value;
		}
	}
}

public class EulerAnglesTweenProperty : RotationTweenProperty {
	public EulerAnglesTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalEulers = false) : base(endValue, isRelative, useLocalEulers) {
	}
}

// Jitters the transform around where it was by up to the magnitude, less as the eased time runs on, and puts it back at the end.
public class ShakeTweenProperty : AbstractTweenProperty {
	Transform _target;
	Vector3 _shakeMagnitude;
	GoShakeType _shakeType;
	int _frameMod;
	bool _useLocalProperties;
	int _frameCount;
	Vector3 _startValue;

	public ShakeTweenProperty(Vector3 shakeMagnitude, GoShakeType shakeType, int frameMod = 1, bool useLocalProperties = false) : base(false) {
		_shakeMagnitude = shakeMagnitude;
		_shakeType = shakeType;
		_frameMod = Math.Max(1, frameMod);
		_useLocalProperties = useLocalProperties;
	}

	public override bool validateTarget(object target) {
		return target is Transform;
	}

	Vector3 getValue() {
		switch (_shakeType) {
		case GoShakeType.Scale: return _target.localScale;
		case GoShakeType.Eulers: return _useLocalProperties ? _target.localEulerAngles : _target.eulerAngles;
		default: return _useLocalProperties ? _target.localPosition : _target.position;
		}
	}

	void setValue(Vector3 value) {
		switch (_shakeType) {
		case GoShakeType.Scale: _target.localScale = value; break;
		case GoShakeType.Eulers:
			if (_useLocalProperties) {
				_target.localEulerAngles = value;
			} else {
				_target.eulerAngles = value;
			}
			break;
		default:
			if (_useLocalProperties) {
				_target.localPosition = value;
			} else {
				_target.position = value;
			}
			break;
		}
	}

	public override void prepareForUse() {
		_target = (Transform)_ownerTween.target;
		_startValue = getValue();
		_frameCount = 0;
	}

	public override void tick(float totalElapsedTime) {
		if (totalElapsedTime >= _ownerTween.duration) {
			setValue(_startValue);
			return;
		}
		if (_frameCount++ % _frameMod != 0) {
			return;
		}
		float damper = 1f - easedTime(totalElapsedTime);
		setValue(new Vector3(
			_startValue.x + UnityEngine.Random.Range(-1f, 1f) * _shakeMagnitude.x * damper,
			_startValue.y + UnityEngine.Random.Range(-1f, 1f) * _shakeMagnitude.y * damper,
			_startValue.z + UnityEngine.Random.Range(-1f, 1f) * _shakeMagnitude.z * damper));
	}
}

// Color, float and int tweens on a property or field found by name on any target.
public class ColorTweenProperty : AbstractTweenProperty, IGenericProperty {
	public string propertyName { get; private set; }
	Action<Color> _setter;
	Color _originalEndValue;
	Color _startValue;
	Color _diffValue;

	public ColorTweenProperty(string propertyName, Color endValue, bool isRelative = false) : base(isRelative) {
		this.propertyName = propertyName;
		_originalEndValue = endValue;
	}

	public override bool validateTarget(object target) {
		_setter = GoTweenUtils.setterForProperty<Action<Color>>(target, propertyName);
		return _setter != null;
	}

	public override void prepareForUse() {
		Color current = GoTweenUtils.getterForProperty<Func<Color>>(_ownerTween.target, propertyName)();
		Color end = _originalEndValue;
		if (_ownerTween.isFrom) {
			_startValue = end;
			end = current;
		} else {
			_startValue = current;
		}
		if (_isRelative && !_ownerTween.isFrom) {
			_diffValue = end;
		} else {
			_diffValue = new Color(end.r - _startValue.r, end.g - _startValue.g, end.b - _startValue.b, end.a - _startValue.a);
		}
	}

	public override void tick(float totalElapsedTime) {
		float e = easedTime(totalElapsedTime);
		_setter(new Color(_startValue.r + _diffValue.r * e, _startValue.g + _diffValue.g * e, _startValue.b + _diffValue.b * e, _startValue.a + _diffValue.a * e));
	}
}

// A named float or int property of the target, set through its setter each tick.
public abstract class NumberTweenProperty<T> : AbstractTweenProperty, IGenericProperty where T : System.Numerics.INumber<T> {
	public string propertyName { get; private set; }
	protected Action<T> _setter;
	T _originalEndValue;
	protected T _startValue;
	protected T _diffValue;

	protected NumberTweenProperty(string propertyName, T endValue, bool isRelative) : base(isRelative) {
		this.propertyName = propertyName;
		_originalEndValue = endValue;
	}

	public override bool validateTarget(object target) {
		_setter = GoTweenUtils.setterForProperty<Action<T>>(target, propertyName);
		return _setter != null;
	}

	public override void prepareForUse() {
		T current = GoTweenUtils.getterForProperty<Func<T>>(_ownerTween.target, propertyName)();
		T end = _originalEndValue;
		if (_ownerTween.isFrom) {
			_startValue = end;
			end = current;
		} else {
			_startValue = current;
		}
		_diffValue = _isRelative && !_ownerTween.isFrom ? end : end - _startValue;
	}
}

public class FloatTweenProperty : NumberTweenProperty<float> {
	public FloatTweenProperty(string propertyName, float endValue, bool isRelative = false) : base(propertyName, endValue, isRelative) { }

	public override void tick(float totalElapsedTime) {
		_setter(_startValue + _diffValue * easedTime(totalElapsedTime));
	}
}

public class IntTweenProperty : NumberTweenProperty<int> {
	public IntTweenProperty(string propertyName, int endValue, bool isRelative = false) : base(propertyName, endValue, isRelative) { }

	public override void tick(float totalElapsedTime) {
		_setter((int)Math.Round(_startValue + _diffValue * (double)easedTime(totalElapsedTime)));
	}
}

public static class GoTweenUtils {
	const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	static MemberInfo findMember(Type type, string name) {
		for (Type t = type; t != null; t = t.BaseType) {
			PropertyInfo p = t.GetProperty(name, Members);
			if (p != null) {
				return p;
			}
			FieldInfo f = t.GetField(name, Members);
			if (f != null) {
				return f;
			}
		}
		return null;
	}

	// An Action<V> that writes the named property or field of the target; null when there is none.
	public static T setterForProperty<T>(object targetObject, string propertyName) where T : class {
		MemberInfo member = targetObject == null ? null : findMember(targetObject.GetType(), propertyName);
		if (member == null || (member is PropertyInfo && !((PropertyInfo)member).CanWrite)) {
			return null;
		}
		Type valueType = typeof(T).GetMethod("Invoke").GetParameters()[0].ParameterType;
		ParameterExpression value = Expression.Parameter(valueType, "value");
		MemberExpression access = Expression.MakeMemberAccess(Expression.Convert(Expression.Constant(targetObject), member.DeclaringType), member);
		return Expression.Lambda<T>(Expression.Assign(access, Expression.Convert(value, access.Type)), value).Compile();
	}

	// A Func<V> that reads the named property or field of the target; null when there is none.
	public static T getterForProperty<T>(object targetObject, string propertyName) where T : class {
		MemberInfo member = targetObject == null ? null : findMember(targetObject.GetType(), propertyName);
		if (member == null || (member is PropertyInfo && !((PropertyInfo)member).CanRead)) {
			return null;
		}
		Type valueType = typeof(T).GetMethod("Invoke").ReturnType;
		MemberExpression access = Expression.MakeMemberAccess(Expression.Convert(Expression.Constant(targetObject), member.DeclaringType), member);
		return Expression.Lambda<T>(Expression.Convert(access, valueType)).Compile();
	}

	/// <summary>
	/// Maps only the stub's shorter ease list, with Linear for Linear and any other value; GoKit
	/// gives each of its ease types its own function.
	/// </summary>
	public static Func<float, float, float, float, float> easeFunctionForType(GoEaseType easeType) {
		switch (easeType) {
		case GoEaseType.SineIn: return GoEase.SineIn;
		case GoEaseType.SineOut: return GoEase.SineOut;
		case GoEaseType.SineInOut: return GoEase.SineInOut;
		case GoEaseType.QuadOut: return GoEase.QuadOut;
		case GoEaseType.CubicOut: return GoEase.CubicOut;
		case GoEaseType.ExpoIn: return GoEase.ExpoIn;
		case GoEaseType.ExpoOut: return GoEase.ExpoOut;
		case GoEaseType.ExpoInOut: return GoEase.ExpoInOut;
		case GoEaseType.BackOut: return GoEase.BackOut;
		case GoEaseType.BounceOut: return GoEase.BounceOut;
		case GoEaseType.Punch: return GoEase.Punch;
		default: return GoEase.Linear;
		}
	}
}

// Penner ease functions: t elapsed time, b start value, c total change, d duration.
public static class GoEase {
	public static float Linear(float t, float b, float c, float d) {
		return c * t / d + b;
	}

	public static float SineIn(float t, float b, float c, float d) {
		return -c * (float)Math.Cos(t / d * (Math.PI / 2)) + c + b;
	}

	public static float SineOut(float t, float b, float c, float d) {
		return c * (float)Math.Sin(t / d * (Math.PI / 2)) + b;
	}

	public static float SineInOut(float t, float b, float c, float d) {
		return -c / 2 * ((float)Math.Cos(Math.PI * t / d) - 1) + b;
	}

	public static float QuadOut(float t, float b, float c, float d) {
		t /= d;
		return -c * t * (t - 2) + b;
	}

	public static float CubicOut(float t, float b, float c, float d) {
		t = t / d - 1;
		return c * (t * t * t + 1) + b;
	}

	public static float ExpoIn(float t, float b, float c, float d) {
		return t <= 0 ? b : c * (float)Math.Pow(2, 10 * (t / d - 1)) + b;
	}

	public static float ExpoOut(float t, float b, float c, float d) {
		return t >= d ? b + c : c * (1 - (float)Math.Pow(2, -10 * t / d)) + b;
	}

	public static float ExpoInOut(float t, float b, float c, float d) {
		if (t <= 0) {
			return b;
		}
		if (t >= d) {
			return b + c;
		}
		t /= d / 2;
		if (t < 1) {
			return c / 2 * (float)Math.Pow(2, 10 * (t - 1)) + b;
		}
		return c / 2 * (2 - (float)Math.Pow(2, -10 * (t - 1))) + b;
	}

	public static float BackOut(float t, float b, float c, float d) {
		const float s = 1.70158f;
		t = t / d - 1;
		return c * (t * t * ((s + 1) * t + s) + 1) + b;
	}

	public static float BounceOut(float t, float b, float c, float d) {
		t /= d;
		if (t < 1 / 2.75f) {
			return c * (7.5625f * t * t) + b;
		}
		if (t < 2 / 2.75f) {
			t -= 1.5f / 2.75f;
			return c * (7.5625f * t * t + 0.75f) + b;
		}
		if (t < 2.5f / 2.75f) {
			t -= 2.25f / 2.75f;
			return c * (7.5625f * t * t + 0.9375f) + b;
		}
		t -= 2.625f / 2.75f;
		return c * (7.5625f * t * t + 0.984375f) + b;
	}

	// Springs out towards b + c and dies away back to b by the end.
	public static float Punch(float t, float b, float c, float d) {
		if (t <= 0 || t >= d) {
			return b;
		}
		float x = t / d;
		return c * (float)(Math.Pow(2, -10 * x) * Math.Sin(x * 2 * Math.PI / 0.3)) + b;
	}
}
