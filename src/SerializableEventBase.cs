/*
 * Adds a cached invokable event to the callback base and builds it by reflection from the stored
 * argument types.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public abstract class SerializableEventBase : SerializableCallbackBase
{
	public InvokableEventBase invokable;

	public override void ClearCache()
	{
		base.ClearCache();
		invokable = null;
	}

	protected InvokableEventBase GetPersistentMethod()
	{
		// A copy of ArgTypes picks the generic definition by count and closes it over those types:
		// {int, string} yields InvokableEvent<int, string>, and five or more types throw
		// ArgumentException.
		Type[] tempTypes = new Type[ArgTypes.Length];

		Array.Copy(ArgTypes, tempTypes, ArgTypes.Length);

		Type baseType = null;

		switch(tempTypes.Length)
		{
			case 0:
				baseType = typeof(InvokableEvent);
				break;
			case 1:
				baseType = typeof(InvokableEvent<>).MakeGenericType(tempTypes);
				break;
			case 2:
				baseType = typeof(InvokableEvent<,>).MakeGenericType(tempTypes);
				break;
			case 3:
				baseType = typeof(InvokableEvent<,,>).MakeGenericType(tempTypes);
				break;
			case 4:
				baseType = typeof(InvokableEvent<,,,>).MakeGenericType(tempTypes);
				break;
			default: throw new ArgumentException(tempTypes.Length + "args");
		}

		return Activator.CreateInstance(baseType, target, methodName) as InvokableEventBase;
	}
}
