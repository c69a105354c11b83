/*
 * Calls a serialized method binding with zero to four typed arguments, building the callable
 * object on first use and keeping it in the inherited invokable field. Each Invoke calls Cache
 * when that field is null. It then either calls the typed object with the caller's arguments or,
 * when _dynamic is false, calls it with the stored Args. Cache builds an empty event when no
 * target or method name is set, a typed event from target and methodName when dynamic, and
 * otherwise the event from GetPersistentMethod. ClearCache sets invokable back to null, so the
 * next Invoke rebuilds it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class SerializableEvent : SerializableEventBase
{
	public void Invoke()
	{
		// The first call builds the cached object; later calls reuse it until ClearCache resets
		// the field.
		if(invokable == null)
		{
			Cache();
		}

		if(_dynamic)
		{
			(invokable as InvokableEvent).Invoke();
		}
		else
		{
			invokable.Invoke(Args);
		}
	}

	protected override void Cache()
	{
		if(_target == null || string.IsNullOrEmpty(_methodName))
		{
			// With no target or no method name, an event built from nulls is cached, so Invoke
			// still has an object to call.
			invokable = new InvokableEvent(null, null);
		}
		else if(_dynamic)
		{
			invokable = new InvokableEvent(target, methodName);
		}
		else
		{
			invokable = GetPersistentMethod();
		}
	}
}

public abstract class SerializableEvent<T0> : SerializableEventBase
{
	public void Invoke(T0 arg0)
	{
		if(invokable == null)
		{
			Cache();
		}

		if(_dynamic)
		{
			(invokable as InvokableEvent<T0>).Invoke(arg0);
		}
		else
		{
			// When not dynamic, the stored Args are passed and arg0 is not used.
			invokable.Invoke(Args);
		}
	}

	protected override void Cache()
	{
		if(_target == null || string.IsNullOrEmpty(_methodName))
		{
			invokable = new InvokableEvent<T0>(null, null);
		}
		else if(_dynamic)
		{
			invokable = new InvokableEvent<T0>(target, methodName);
		}
		else
		{
			invokable = GetPersistentMethod();
		}
	}
}

public abstract class SerializableEvent<T0, T1> : SerializableEventBase
{
	public void Invoke(T0 arg0, T1 arg1)
	{
		if(invokable == null)
		{
			Cache();
		}

		if(_dynamic)
		{
			(invokable as InvokableEvent<T0, T1>).Invoke(arg0, arg1);
		}
		else
		{
			invokable.Invoke(Args);
		}
	}

	protected override void Cache()
	{
		if(_target == null || string.IsNullOrEmpty(_methodName))
		{
			invokable = new InvokableEvent<T0, T1>(null, null);
		}
		else if(_dynamic)
		{
			invokable = new InvokableEvent<T0, T1>(target, methodName);
		}
		else
		{
			invokable = GetPersistentMethod();
		}
	}
}

public abstract class SerializableEvent<T0, T1, T2> : SerializableEventBase
{
	public void Invoke(T0 arg0, T1 arg1, T2 arg2)
	{
		if(invokable == null)
		{
			Cache();
		}

		if(_dynamic)
		{
			(invokable as InvokableEvent<T0, T1, T2>).Invoke(arg0, arg1, arg2);
		}
		else
		{
			invokable.Invoke(Args);
		}
	}

	protected override void Cache()
	{
		if(_target == null || string.IsNullOrEmpty(_methodName))
		{
			invokable = new InvokableEvent<T0, T1, T2>(null, null);
		}
		else if(_dynamic)
		{
			invokable = new InvokableEvent<T0, T1, T2>(target, methodName);
		}
		else
		{
			invokable = GetPersistentMethod();
		}
	}
}

public abstract class SerializableEvent<T0, T1, T2, T3> : SerializableEventBase
{
	public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
	{
		if(invokable == null)
		{
			Cache();
		}

		if(_dynamic)
		{
			(invokable as InvokableEvent<T0, T1, T2, T3>).Invoke(arg0, arg1, arg2, arg3);
		}
		else
		{
			invokable.Invoke(Args);
		}
	}

	protected override void Cache()
	{
		if(_target == null || string.IsNullOrEmpty(_methodName))
		{
			invokable = new InvokableEvent<T0, T1, T2, T3>(null, null);
		}
		else if(_dynamic)
		{
			invokable = new InvokableEvent<T0, T1, T2, T3>(target, methodName);
		}
		else
		{
			invokable = GetPersistentMethod();
		}
	}
}
