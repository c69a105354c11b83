using UnityEngine;
using UnityEngine.Events;

public abstract class SerializableEvent<T0, T1> : SerializableEventBase
{
	/// <summary>
	/// Dynamic mode forwards arg0 and arg1. Otherwise both are ignored in favour of the stored
	/// Args.
	/// </summary>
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
