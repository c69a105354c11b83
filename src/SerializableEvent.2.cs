using UnityEngine;
using UnityEngine.Events;

public abstract class SerializableEvent<T0> : SerializableEventBase
{
	/// <summary>
	/// Dynamic mode forwards arg0. Persistent mode ignores arg0 and invokes with the stored
	/// serialized Args instead.
	/// </summary>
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
