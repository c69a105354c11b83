/*
 * Holds the serialized parts of a method callback: target object, method name, stored argument
 * list and dynamic flag. It also holds lazily computed caches of the argument values and types.
 * The generic subclass adds func and GetPersistentMethod, which turns the stored argument types
 * into a concrete InvokableCallback type. Every setter and SetMethod clear the caches so they are
 * rebuilt from the new fields. The ISerializationCallbackReceiver methods do nothing.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

public abstract class SerializableCallbackBase<TReturn> : SerializableCallbackBase
{
    /// <summary>
    /// func is filled by the subclasses' Cache; null means it has to be rebuilt.
    /// </summary>
    public InvokableCallbackBase<TReturn> func;

    public override void ClearCache()
    {
        base.ClearCache();
        func = null;
    }

    protected InvokableCallbackBase<TReturn> GetPersistentMethod()
    {
        // The generic arguments are the stored argument types followed by TReturn. Example: stored
        // int and string with TReturn bool give length 3, which closes
        // InvokableCallback<int,string,bool>.
        var paramTypes = new Type[ArgTypes.Length + 1];
        Array.Copy(ArgTypes, paramTypes, ArgTypes.Length);
        paramTypes[paramTypes.Length - 1] = typeof(TReturn);

        Type delegateType = null;
        switch (paramTypes.Length)
        {
            case 1:
                delegateType = typeof(InvokableCallback<>).MakeGenericType(paramTypes);
                break;
            case 2:
                delegateType = typeof(InvokableCallback<,>).MakeGenericType(paramTypes);
                break;
            case 3:
                delegateType = typeof(InvokableCallback<,,>).MakeGenericType(paramTypes);
                break;
            case 4:
                delegateType = typeof(InvokableCallback<,,,>).MakeGenericType(paramTypes);
                break;
            case 5:
                delegateType = typeof(InvokableCallback<,,,,>).MakeGenericType(paramTypes);
                break;
            // Zero stored arguments give length 1 and case 1; more than four stored arguments
            // reach this exception.
            default:
                throw new ArgumentException(paramTypes.Length + "args");
        }

        // The closed type is built through its (target, methodName) constructor.
        return Activator.CreateInstance(delegateType, target, methodName) as InvokableCallbackBase<TReturn>;
    }
}


[Serializable]
public abstract class SerializableCallbackBase : UnityEngine.ISerializationCallbackReceiver
{
	/// <summary>
	/// args and argTypes are caches; null means compute them again from _args on the next read.
	/// </summary>
	public object[] args;

	public System.Type[] argTypes;

	[SerializeField]
	protected Object _target;

	[SerializeField]
	protected string _methodName;

	[SerializeField]
	protected Arg[] _args;

	[SerializeField]
	protected bool _dynamic = false;

	public Object target
	{
		get
		{
			return _target;
		}
		set
		{
			_target = value;
			ClearCache();
		}
	}

	public string methodName
	{
		get
		{
			return _methodName;
		}
		set
		{
			_methodName = value;
			ClearCache();
		}
	}

	public object[] Args
	{
		get
		{
			if (args == null)
			{
				// Values are computed once from _args via GetValue and reused until ClearCache.
				// Enumerable.Select throws if _args is null.
				return args = _args.Select(x => x.GetValue()).ToArray();
			}
			else
			{
				return args;
			}
		}
	}

	public System.Type[] ArgTypes
	{
		get
		{
			if (argTypes == null)
			{
				// Each stored argType is mapped to a Type through Arg.RealType, and the result is
				// cached like Args.
				return argTypes = _args.Select(x => Arg.RealType(x.argType)).ToArray();
			}
			else
			{
				return argTypes;
			}
		}
	}

	public bool dynamic
	{
		get
		{
			return _dynamic;
		}
		set
		{
			_dynamic = value;
			ClearCache();
		}
	}

	public virtual void ClearCache()
	{
		argTypes = null;
		args = null;
	}

	public void SetMethod(Object target, string methodName, bool dynamic, params Arg[] args)
	{
		this._target = target;
		this._methodName = methodName;
		this._dynamic = dynamic;
		// The backing fields are set directly, so the caches are cleared once instead of once per
		// setter.
		this._args = args;

		ClearCache();
	}

	public void OnBeforeSerialize()
	{
	}

	public void OnAfterDeserialize()
	{
	}

	protected abstract void Cache();
}
