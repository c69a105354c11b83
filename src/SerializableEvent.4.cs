using UnityEngine;
using UnityEngine.Events;

public abstract class SerializableEvent<T0, T1, T2> : SerializableEventBase
{
	/// <summary>
	/// Dynamic mode passes the three call arguments. Persistent mode ignores them and invokes with
	/// the serialized Args.
	/// </summary>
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
