// Plain stand-in for HOTween (not to be had here): a tween sets the end values of its properties
// on the target once its delay and duration have passed on the engine's clock, and then runs its
// OnComplete.
using System;
using System.Globalization;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>What tweens and sequences share: completion, the callback and Kill.</summary>
	public abstract class ABSTweenComponent
	{
		internal ABSTweenComponentParms parms;
		internal bool isComplete;
		internal bool destroyed;
		internal float started;

		/// <summary>Length in seconds, delay included.</summary>
		internal abstract float fullDuration { get; }

		/// <summary>Brings it to the given seconds since it started; it completes at its full duration.</summary>
		internal abstract void advance(float elapsed);

		/// <summary>Stops it for good: a killed tween or sequence does nothing more.</summary>
		public void Kill()
		{
			destroyed = true;
		}

		internal void complete()
		{
			isComplete = true;
			if (parms != null)
			{
				if (parms.onComplete != null)
					parms.onComplete();
				else if (parms.onCompleteWParms != null)
					parms.onCompleteWParms(new TweenEvent(this, parms.onCompleteParms));
				if (parms.autoKill)
					destroyed = true;
			}
		}
	}

	public class Tweener : ABSTweenComponent
	{
		private readonly object mTarget;
		private readonly float mDuration;

		internal Tweener(object target, float duration, TweenParms p)
		{
			mTarget = target;
			mDuration = duration;
			parms = p ?? new TweenParms();
		}

		internal override float fullDuration
		{
			get { return ((TweenParms)parms).delay + mDuration; }
		}

		/// <summary>A destroyed Unity object is no target: its tween is killed, as HOTween does.</summary>
		private bool targetGone
		{
			get
			{
				if (mTarget == null)
					return true;
				UnityEngine.Object uo = mTarget as UnityEngine.Object;
				return !ReferenceEquals(uo, null) && uo == null;
			}
		}

		/// <summary>At its full duration: sets the end values and runs OnComplete.</summary>
		internal override void advance(float elapsed)
		{
			if (targetGone)
			{
				destroyed = true;
				return;
			}
			if (elapsed < fullDuration - 0.0001f)
				return;
			foreach (var prop in ((TweenParms)parms).props)
				setValue(mTarget, prop.Key, prop.Value);
			complete();
		}

		private static void setValue(object target, string name, object endValue)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
				PropertyInfo p = t.GetProperty(name, flags);
				if (p != null && p.CanWrite)
				{
					p.SetValue(target, convert(endValue, p.PropertyType, name));
					return;
				}
				FieldInfo f = t.GetField(name, flags);
				if (f != null)
				{
					f.SetValue(target, convert(endValue, f.FieldType, name));
					return;
				}
			}
			Debug.LogWarning("HOTween : property or field \"" + name + "\" not found on " + target.GetType().Name);
		}

		/// <summary>The end value as the member's type: numbers of any kind, and euler angles for a rotation.</summary>
		private static object convert(object value, Type to, string name)
		{
			if (value == null || to.IsInstanceOfType(value))
				return value;
			if (to == typeof(Quaternion) && value is Vector3)
				return Quaternion.Euler((Vector3)value);
			if (to.IsPrimitive && value is IConvertible)
				return Convert.ChangeType(value, to, CultureInfo.InvariantCulture);
			throw new ArgumentException("HOTween : cannot tween \"" + name + "\" (" + to.Name + ") to a " + value.GetType().Name);
		}
	}
}
