// Stands in for GoKit (prime31): Go.to, the Transform.positionTo extension, GoTweenConfig, PositionTweenProperty, AbstractGoTween/GoTween. A tween moves
// its target linearly over frames for its duration (run by the Go object's Update), then calls onComplete and is
// removed.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractTweenProperty
{
	public abstract void prepareForUse(Transform target);

	public abstract void tick(float t);
}

public class PositionTweenProperty : AbstractTweenProperty
{
	private readonly Vector3 m_endValue;
	private readonly bool m_isRelative;
	private readonly bool m_useLocalPosition;
	private Transform m_target;
	private Vector3 m_start;
	private Vector3 m_end;

	public PositionTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalPosition = false)
	{
		m_endValue = endValue;
		m_isRelative = isRelative;
		m_useLocalPosition = useLocalPosition;
	}

	public override void prepareForUse(Transform target)
	{
		m_target = target;
		m_start = m_useLocalPosition ? target.localPosition : target.position;
		m_end = m_isRelative ? m_start + m_endValue : m_endValue;
	}

	public override void tick(float t)
	{
		Vector3 v = Vector3.Lerp(m_start, m_end, t);
		if (m_useLocalPosition) m_target.localPosition = v;
		else m_target.position = v;
	}
}

public class GoTweenConfig
{
	internal readonly List<AbstractTweenProperty> properties = new List<AbstractTweenProperty>();
	internal Action<AbstractGoTween> onCompleteHandler;

	public GoTweenConfig addTweenProperty(AbstractTweenProperty tweenProp)
	{
		properties.Add(tweenProp);
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}
}

public abstract class AbstractGoTween
{
	// Advances by the time step; returns true once the tween is done.
	internal abstract bool update(float deltaTime);

	public void destroy()
	{
		Go.removeTween(this);
	}
}

public class GoTween : AbstractGoTween
{
	private readonly GoTweenConfig m_config;
	private readonly float m_duration;
	private float m_elapsed;
	private bool m_prepared;

	public object target { get; private set; }

	public GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		m_duration = duration;
		m_config = config;
	}

	internal override bool update(float deltaTime)
	{
		Transform t = target as Transform;
		// A target that is not a live Transform ends the tween at once. No property is ticked and
		// onComplete is not called. GoKit itself can tween properties of other objects as well.
		if (t == null) return true;
		if (!m_prepared)
		{
			m_prepared = true;
			foreach (AbstractTweenProperty p in m_config.properties) p.prepareForUse(t);
		}
		m_elapsed = Mathf.Min(m_duration, m_elapsed + deltaTime);
		// GoTweenConfig here has no ease, delay or loop settings like GoKit's, so progress is
		// always linear. For example, with duration 0.5 and frames of 0.2, the factor goes 0.4,
		// 0.8, then 1, because elapsed is capped at 0.5. A zero duration finishes in the first
		// update.
		float factor = (m_duration > 0f) ? m_elapsed / m_duration : 1f;
		foreach (AbstractTweenProperty p in m_config.properties) p.tick(factor);
		if (factor < 1f) return false;
		if (m_config.onCompleteHandler != null) m_config.onCompleteHandler(this);
		return true;
	}
}

public class Go : MonoBehaviour
{
	private static Go s_instance;

	private readonly List<AbstractGoTween> m_tweens = new List<AbstractGoTween>();

	private static Go instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("GoKit");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<Go>();
			}
			return s_instance;
		}
	}

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);
		instance.m_tweens.Add(tween);
		return tween;
	}

	public static object targetFromTween(AbstractGoTween tween)
	{
		GoTween goTween = tween as GoTween;
		return (goTween != null) ? goTween.target : null;
	}

	internal static void removeTween(AbstractGoTween tween)
	{
		if (s_instance != null) s_instance.m_tweens.Remove(tween);
	}

	private void Update()
	{
		foreach (AbstractGoTween tween in m_tweens.ToArray())
		{
			if (m_tweens.Contains(tween) && tween.update(Time.deltaTime)) m_tweens.Remove(tween);
		}
	}
}

public static class GoKitTweenExtensions
{
	// Tweens the transform's world position to endValue (or by it, when relative).
	public static GoTween positionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().addTweenProperty(new PositionTweenProperty(endValue, isRelative)));
	}
}
