using UnityEngine;
using System;

public class InvokableCallback<TReturn> : InvokableCallbackBase<TReturn> {
	public Func<TReturn> func;
	public TReturn Invoke(){
		return func();
	}
	/// <summary>
	/// The zero-argument variant ignores args entirely, so a null, empty or filled array all give
	/// the same result.
	/// </summary>
	public override TReturn Invoke(params object[] args){
		return func();
	}
	public InvokableCallback(object target, string methodName) {
		// Either missing piece selects the no-op path, so a callback built from incomplete data
		// returns default(TReturn), for example 0, false or null, instead of failing at
		// construction.
		if (target == null || String.IsNullOrEmpty(methodName)) {
			func = () => {
				return default(TReturn);
			};
		} else {
			// CreateDelegate binds to an instance method with this name on the target's type whose
			// signature matches Func<TReturn>; if none matches, the constructor throws
			// ArgumentException.
			func = (Func<TReturn>)Delegate.CreateDelegate (typeof(Func<TReturn>), target, methodName);
		}
	}
}
public class InvokableCallback<T0, TReturn> : InvokableCallbackBase<TReturn> {
	public Func<T0, TReturn> func;
	public TReturn Invoke(T0 arg0){
		return func(arg0);
	}
	public override TReturn Invoke(params object[] args){
		// Elements are cast by position. Extra elements are ignored, a shorter array throws
		// IndexOutOfRangeException, and a mismatched or null value for a value-type T0 throws on
		// the cast.
		return func((T0)args[0]);
	}
	public InvokableCallback(object target, string methodName) {
		if (target == null || String.IsNullOrEmpty(methodName)) {
			func = (T0 x) => {
				return default(TReturn);
			};
		} else {
			func = (Func<T0, TReturn>)Delegate.CreateDelegate (typeof(Func<T0, TReturn>), target, methodName);
		}
	}
}

public class InvokableCallback<T0, T1, TReturn> : InvokableCallbackBase<TReturn> {
	public Func<T0, T1, TReturn> func;
	public TReturn Invoke(T0 arg0, T1 arg1){
		return func(arg0, arg1);
	}
	public override TReturn Invoke(params object[] args){
		return func((T0)args[0],(T1)args[1]);
	}
	public InvokableCallback(object target, string methodName) {
		if (target == null || String.IsNullOrEmpty(methodName)) {
			func = (T0 x, T1 y) => {
				return default(TReturn);
			};
		} else {
			func = (Func<T0, T1, TReturn>)Delegate.CreateDelegate (typeof(Func<T0, T1, TReturn>), target, methodName);
		}
	}
}


public class InvokableCallback<T0, T1, T2, TReturn> : InvokableCallbackBase<TReturn> {
	public Func<T0, T1, T2, TReturn> func;
	public TReturn Invoke(T0 arg0, T1 arg1, T2 arg2){
		return func(arg0, arg1, arg2);
	}
	public override TReturn Invoke(params object[] args){
		return func((T0)args[0],(T1)args[1],(T2)args[2]);
	}
	public InvokableCallback(object target, string methodName) {
		if (target == null || String.IsNullOrEmpty(methodName)) {
			func = (T0 x, T1 y, T2 z) => {
				return default(TReturn);
			};
		} else {
			func = (Func<T0, T1, T2, TReturn>)Delegate.CreateDelegate (typeof(Func<T0, T1, T2, TReturn>), target, methodName);
		}
	}
}

public class InvokableCallback<T0, T1, T2, T3, TReturn> : InvokableCallbackBase<TReturn> {
	public Func<T0, T1, T2, T3, TReturn> func;
	public TReturn Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3){
		return func(arg0, arg1, arg2, arg3);
	}
	public override TReturn Invoke(params object[] args){
		return func((T0)args[0],(T1)args[1],(T2)args[2],(T3)args[3]);
	}
	public InvokableCallback(object target, string methodName) {
		if (target == null || String.IsNullOrEmpty(methodName)) {
			func = (T0 x, T1 y, T2 z, T3 w) => {
				return default(TReturn);
			};
		} else {
			func = (Func<T0, T1, T2, T3, TReturn>)Delegate.CreateDelegate (typeof(Func<T0, T1, T2, T3, TReturn>), target, methodName);
		}
	}
}


/// <summary>
/// Lets callbacks of different argument types sit behind one type that only fixes the return type.
/// </summary>
public abstract class InvokableCallbackBase<TReturn>{
	public abstract TReturn Invoke(params object[] args);
}
