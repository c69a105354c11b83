using UnityEngine;
using UnityEngine.Events;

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

	/// <summary>
	/// A missing target or empty method name still yields an invokable with null target and method.
	/// Dynamic mode binds to T0..T3.
	/// </summary>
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
