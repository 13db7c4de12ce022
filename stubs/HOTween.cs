// Stand-in for the HOTween package: a tween moves named properties or fields of its target,
// eased, over seconds of frames, from a hidden behaviour that it puts into the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseInOutSine
	}

	public static class HOTween
	{
		static TweenRunner runner;

		/// <summary>
		/// Nothing is returned here, whereas HOTween's To returns the Tweener it starts.
		/// </summary>
		public static void To(object target, float duration, TweenParms parms)
		{
			if (!runner)
			{
				runner = new GameObject("HOTween", typeof(TweenRunner)).GetComponent<TweenRunner>();
			}
			runner.tweens.Add(new Tween(target, duration, parms));
		}

		/// <summary>
		/// Stops the target's tweens where they are, without their OnComplete.
		/// </summary>
		public static void Kill(object target)
		{
			if (runner)
			{
				runner.tweens.RemoveAll(tween => tween.target == target);
			}
		}
	}

	public class TweenParms
	{
		internal readonly List<Plugins.TweenPlugin> props = new List<Plugins.TweenPlugin>();
		internal EaseType ease = EaseType.EaseInOutSine;
		internal Action onComplete;

		public TweenParms Prop(string propName, object endValue, bool isRelative)
		{
			props.Add(new Plugins.TweenPlugin(endValue, null) { name = propName, isRelative = isRelative });
			return this;
		}

		public TweenParms Prop(string propName, Plugins.TweenPlugin plugin)
		{
			plugin.name = propName;
			props.Add(plugin);
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			ease = easeType;
			return this;
		}

		public TweenParms OnComplete(Action function)
		{
			onComplete = function;
			return this;
		}
	}

	internal class Tween
	{
		internal readonly object target;
		readonly float duration;
		readonly TweenParms parms;
		readonly object[] starts;
		float elapsed;

		internal Tween(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
			starts = parms.props.Select(p => p.Get(target)).ToArray();
		}

		/// <summary>
		/// Moves every property on by deltaTime; true once the tween has ended.
		/// </summary>
		internal bool Advance(float deltaTime)
		{
			elapsed += deltaTime;
			float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
			for (int i = 0; i < starts.Length; i++)
			{
				Plugins.TweenPlugin prop = parms.props[i];
				float eased = t >= 1 ? 1 : Eased(prop.ease ?? parms.ease, t);
				prop.Set(target, Blend(starts[i], prop.End(starts[i]), eased));
			}
			if (t >= 1 && parms.onComplete != null)
			{
				parms.onComplete();
			}
			return t >= 1;
		}

		static float Eased(EaseType ease, float t)
		{
			return ease == EaseType.Linear ? t : (float)(1 - Math.Cos(Math.PI * t)) / 2;
		}

		internal static object Blend(object from, object to, float t)
		{
			if (from is Color)
			{
				return Color.Lerp((Color)from, (Color)to, t);
			}
			if (from is Vector3)
			{
				return (Vector3)from + ((Vector3)to - (Vector3)from) * t;
			}
			if (from is Quaternion)
			{
				return Quaternion.Lerp((Quaternion)from, (Quaternion)to, t);
			}
			return Convert.ToSingle(from) + (Convert.ToSingle(to) - Convert.ToSingle(from)) * t;
		}
	}

	internal class TweenRunner : MonoBehaviour
	{
		internal readonly List<Tween> tweens = new List<Tween>();

		void Update()
		{
			foreach (Tween tween in tweens.ToArray())
			{
				if (tween.Advance(Time.deltaTime))
				{
					tweens.Remove(tween);
				}
			}
		}
	}
}

namespace Holoville.HOTween.Plugins
{
	public class TweenPlugin
	{
		internal string name;
		internal bool isRelative;
		internal readonly EaseType? ease;
		readonly object endValue;

		internal TweenPlugin(object endValue, EaseType? ease)
		{
			this.endValue = endValue;
			this.ease = ease;
		}

		internal object End(object start)
		{
			if (!isRelative)
			{
				return endValue;
			}
			return start is Vector3 ? (Vector3)start + (Vector3)endValue : (object)(Convert.ToSingle(start) + Convert.ToSingle(endValue));
		}

		internal virtual object Get(object target)
		{
			PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return property != null ? property.GetValue(target) : Field(target).GetValue(target);
		}

		internal virtual void Set(object target, object value)
		{
			PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (property != null)
			{
				property.SetValue(target, value);
			}
			else
			{
				Field(target).SetValue(target, value);
			}
		}

		FieldInfo Field(object target)
		{
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}
	}

	public class PlugQuaternion : TweenPlugin
	{
		public PlugQuaternion(Quaternion endValue, EaseType easeType) : base(endValue, easeType)
		{
		}
	}

	/// <summary>
	/// Tweens a colour of a Material target: the shader property that Property names.
	/// </summary>
	public class PlugSetColor : TweenPlugin
	{
		string shaderProperty;

		public PlugSetColor(Color endValue, EaseType easeType) : base(endValue, easeType)
		{
		}

		public PlugSetColor Property(string propertyName)
		{
			shaderProperty = propertyName;
			return this;
		}

		internal override object Get(object target)
		{
			return ((Material)target).GetColor(shaderProperty);
		}

		internal override void Set(object target, object value)
		{
			((Material)target).SetColor(shaderProperty, (Color)value);
		}
	}
}
