/*
 * Describes one tween in a serializable form: either a float property on a UIWidget, or a Vector3
 * or Quaternion property on a Transform. Each getter picks its kind the same way: a set
 * widgetTarget wins first, then isVector chooses between the vector and quaternion fields. The
 * getters return values boxed as object for Holoville.HOTween calls. Clone rebuilds a copy through
 * the matching constructor, and Dispose drops the target references.
 */
using System;
using Holoville.HOTween;
using UnityEngine;

[Serializable]
public class TweenTargets
{
    [SerializeField]
    UIWidget widgetTarget;

    [SerializeField]
    Transform transformTarget;

    [SerializeField]
    float floatFrom;

    [SerializeField]
    float floatValue;

    [SerializeField]
    Vector3 vectorFrom = Vector3.zero;

    [SerializeField]
    Vector3 vectorValue = Vector3.zero;

    [SerializeField]
    Quaternion quaternionFrom = Quaternion.identity;

    [SerializeField]
    Quaternion quaternionValue = Quaternion.identity;

    [SerializeField]
    string property;

    [SerializeField]
    float duration;

    [SerializeField]
    float delay;

    [SerializeField]
    EaseType easing;

    [SerializeField]
    bool useCurrent;

    [SerializeField]
    bool appendValues;

    // Used only for transform
    [SerializeField]
    bool isVector = true;

    /// <summary>
    /// The end value (tvalue) comes before the start value (fvalue) in every constructor's
    /// parameter list.
    /// </summary>
    public TweenTargets(UIWidget target, string property, float tvalue, float fvalue, float duration, float delay, EaseType easing, bool useCurrent = false, bool appendValue = false)
    {
        this.widgetTarget = target;
        this.property = property;
        this.floatValue = tvalue;
        this.floatFrom = fvalue;
        this.duration = duration;
        this.delay = delay;
        this.easing = easing;
        this.useCurrent = useCurrent;
        this.appendValues = appendValue;
    }

    public TweenTargets(Transform target, string property, Vector3 tvalue, Vector3 fvalue, float duration, float delay, EaseType easing, bool useCurrent = false, bool appendValue = false)
    {
        this.transformTarget = target;
        this.property = property;
        this.vectorValue = tvalue;
        this.vectorFrom = fvalue;
        this.duration = duration;
        this.delay = delay;
        this.easing = easing;
        this.useCurrent = useCurrent;
        this.appendValues = appendValue;
        this.isVector = true;
    }

    public TweenTargets(Transform target, string property, Quaternion tvalue, Quaternion fvalue, float duration, float delay, EaseType easing, bool useCurrent = false, bool appendValue = false)
    {
        this.transformTarget = target;
        this.property = property;
        this.quaternionValue = tvalue;
        this.quaternionFrom = fvalue;
        this.duration = duration;
        this.delay = delay;
        this.easing = easing;
        this.useCurrent = useCurrent;
        this.appendValues = appendValue;
        this.isVector = false;
    }

    /// <summary>
    /// A widget target takes precedence when both are set.
    /// </summary>
    public object Target
    {
        get
        {
            if (widgetTarget != null)
            {
                return widgetTarget;
            }
            return transformTarget;
        }
    }

    public object From
    {
        get
        {
            if (widgetTarget != null)
            {
                return (object)(floatFrom);
            }
            if (isVector)
            {
                return (object)(vectorFrom);
            }
            return (object)(quaternionFrom);
        }
    }

    /// <summary>
    /// The base is the property's current value, read by reflection, when useCurrent is on and the
    /// named property exists; otherwise it is the stored start value. Floats and vectors add Value
    /// to the base; quaternions multiply the base by Value. Example: useCurrent off, start (1,0,0)
    /// and value (0,2,0) give (1,2,0).
    /// </summary>
    public object AppendedValue
    {
        get
        {
            if (widgetTarget != null)
            {
                System.Reflection.PropertyInfo newValueProperty = widgetTarget.GetType().GetProperty(property);
                float cValue = useCurrent && newValueProperty != null ? (float)newValueProperty.GetValue(widgetTarget, null) : floatFrom;
                return (object)(cValue + floatValue);
			}
			else if (isVector)
			{
                System.Reflection.PropertyInfo newValueProperty = transformTarget.GetType().GetProperty(property);
                Vector3 cValue = useCurrent && newValueProperty != null ? (Vector3)newValueProperty.GetValue(transformTarget, null) : vectorFrom;
                return (object)(cValue + vectorValue);
            }
            else
            {
                System.Reflection.PropertyInfo newValueProperty = transformTarget.GetType().GetProperty(property);
                Quaternion cValue = useCurrent && newValueProperty != null ? (Quaternion)newValueProperty.GetValue(transformTarget, null) : quaternionFrom;
                return (object)(cValue * quaternionValue);
            }
        }
    }

    /// <summary>
    /// Follows the same widget, vector and quaternion order as From.
    /// </summary>
    public object Value
    {
        get
        {
            if (widgetTarget != null)
            {
                return (object)(floatValue);
            }
            else if (isVector)
            {
                return (object)(vectorValue);
            }
            return (object)(quaternionValue);
        }
    }

    public string Property
    {
        get
        {
            return property;
        }
    }

    public float Duration
    {
        get
        {
            return duration;
        }
    }

    public float Delay
    {
        get
        {
            return delay;
        }
    }

    public EaseType Easing
    {
        get
        {
            return easing;
        }
    }

    public bool UseCurrent
    {
        get
        {
            return useCurrent;
        }
    }

    public bool AppendValues
    {
        get
        {
            return appendValues;
        }
    }

    /// <summary>
    /// Returns null when neither target is set, for example after Dispose.
    /// </summary>
    public TweenTargets Clone()
    {
        if (widgetTarget != null)
        {
            return new TweenTargets(widgetTarget, property, floatValue, floatFrom, duration, delay, easing, useCurrent, appendValues);
        }
        else if (transformTarget != null)
        {
            if (isVector)
            {
                return new TweenTargets(transformTarget, property, vectorValue, vectorFrom, duration, delay, easing, useCurrent, appendValues);
            }
            return new TweenTargets(transformTarget, property, quaternionValue, quaternionFrom, duration, delay, easing, useCurrent, appendValues);
        }
        return null;
    }

    /// <summary>
    /// The float text is the default and is replaced for transform targets. When useCurrent is on,
    /// the start is shown as "current value" instead of numbers.
    /// </summary>
    public string GetDetails()
    {
        string name = ((Component)Target).name;
        string from = useCurrent ? "current value" : floatFrom.ToString();
        string value = floatValue.ToString();

        if (widgetTarget == null && isVector)
        {
            if (!useCurrent)
            {
                from = "x: " + vectorFrom.x + ", y: " + vectorFrom.y + ", z: " + vectorFrom.z;
            }
            value = "x: " + vectorValue.x + ", y: " + vectorValue.y + ", z: " + vectorValue.z;
        }
        else if (widgetTarget == null && !isVector)
        {
            if (!useCurrent)
            {
                from = "x: " + quaternionFrom.x + ", y: " + quaternionFrom.y + ", z: " + quaternionFrom.z + ", w: " + quaternionFrom.w;
            }
            value = "x: " + quaternionValue.x + ", y: " + quaternionValue.y + ", z: " + quaternionValue.z + ", w: " + quaternionValue.w;
        }

        return name + " - " + Property + " from " + from + (appendValues ? " appending" : string.Empty) + " to " + value + ". Duration = " + duration + " with Delay = " + delay + " with Easing = " + easing.ToString();
    }

    /// <summary>
    /// Clears only the target references; the other settings stay in place.
    /// </summary>
    public void Dispose()
    {
        widgetTarget = null;
        transformTarget = null;
    }
}
