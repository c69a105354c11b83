/*
 * Wraps a named method on a target object as a typed Action, in variants for zero to four
 * arguments. Each variant also overrides the untyped Invoke(params object[]) of
 * InvokableEventBase, so mixed event types can be stored and fired through one base type. A null
 * target or an empty method name installs an empty Action, so firing the event does nothing rather
 * than throwing.
 */
using UnityEngine;
using System;

public class InvokableEvent : InvokableEventBase {
	public Action action;
	public void Invoke(){
		action();
	}
	public override void Invoke(params object[] args){
		action();
	}
	public InvokableEvent(object target, string methodName) {
		// The empty lambda keeps action non-null, so both Invoke overloads can be called
		// unconditionally.
		if (target == null || String.IsNullOrEmpty(methodName)) {
			action = () => {
			};
		} else {
			// Throws ArgumentException when the target has no method with this name matching the
			// Action signature.
			action = (Action)Delegate.CreateDelegate (typeof(Action), target, methodName);
		}
	}
}
public class InvokableEvent<T0> : InvokableEventBase {
	public Action<T0> action;
	public void Invoke(T0 arg0){
		action(arg0);
	}
	public override void Invoke(params object[] args){
		// args[0] is cast to T0. Extra elements are ignored, an empty array throws
		// IndexOutOfRangeException, and a wrong type throws InvalidCastException.
		action((T0)args[0]);
	}
	public InvokableEvent(object target, string methodName) {
		if (target == null || String.IsNullOrEmpty(methodName)) {
			action = (T0 x) => {
			};
		} else {
			action = (Action<T0>)Delegate.CreateDelegate (typeof(Action<T0>), target, methodName);
		}
	}
}

public class InvokableEvent<T0, T1> : InvokableEventBase {
	public Action<T0, T1> action;
	public void Invoke(T0 arg0, T1 arg1){
		action(arg0, arg1);
	}
	public override void Invoke(params object[] args){
		action((T0)args[0],(T1)args[1]);
	}
	public InvokableEvent(object target, string methodName) {
		if (target == null || String.IsNullOrEmpty(methodName)) {
			action = (T0 x, T1 y) => {
			};
		} else {
			action = (Action<T0, T1>)Delegate.CreateDelegate (typeof(Action<T0, T1>), target, methodName);
		}
	}
}


public class InvokableEvent<T0, T1, T2> : InvokableEventBase {
	public Action<T0, T1, T2> action;
	public void Invoke(T0 arg0, T1 arg1, T2 arg2){
		action(arg0, arg1, arg2);
	}
	public override void Invoke(params object[] args){
		action((T0)args[0],(T1)args[1],(T2)args[2]);
	}
	public InvokableEvent(object target, string methodName) {
		if (target == null || String.IsNullOrEmpty(methodName)) {
			action = (T0 x, T1 y, T2 z) => {
			};
		} else {
			action = (Action<T0, T1, T2>)Delegate.CreateDelegate (typeof(Action<T0, T1, T2>), target, methodName);
		}
	}
}

public class InvokableEvent<T0, T1, T2, T3> : InvokableEventBase {
	public Action<T0, T1, T2, T3> action;
	public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3){
		action(arg0, arg1, arg2, arg3);
	}
	public override void Invoke(params object[] args){
		action((T0)args[0],(T1)args[1],(T2)args[2],(T3)args[3]);
	}
	public InvokableEvent(object target, string methodName) {
		if (target == null || String.IsNullOrEmpty(methodName)) {
			action = (T0 x, T1 y, T2 z, T3 w) => {
			};
		} else {
			action = (Action<T0, T1, T2, T3>)Delegate.CreateDelegate (typeof(Action<T0, T1, T2, T3>), target, methodName);
		}
	}
}



/// <summary>
/// A common base so events with any argument list can be held and fired as object arrays.
/// </summary>
public abstract class InvokableEventBase{
	public abstract void Invoke(params object[] args);
}
