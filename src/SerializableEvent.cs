using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class SerializableEvent : SerializableEventBase
{
	/// <summary>
	/// Builds the invokable on first call. Dynamic mode calls it with no arguments; persistent mode
	/// passes the serialized Args.
	/// </summary>
	public void Invoke()
	{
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
