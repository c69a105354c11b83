/// <summary>
/// Callbacks that return TReturn and take zero to four typed arguments, all built on
/// SerializableCallbackBase. Each Invoke builds func on its first call through Cache and keeps it
/// until ClearCache sets it back to null. ClearCache runs whenever target, methodName, dynamic or
/// SetMethod change. In dynamic mode Invoke passes the caller's arguments through. Otherwise it
/// ignores them and calls func with the stored Args built from the serialized argument list.
/// </summary>
public abstract class SerializableCallback<TReturn> : SerializableCallbackBase<TReturn>
{
    public TReturn Invoke()
    {
        // func is null after construction and after any ClearCache, so the first Invoke after a
        // change rebuilds it.
        if (func == null)
            Cache();

        // The cast matches because in dynamic mode Cache built exactly this InvokableCallback
        // type.
        if (_dynamic)
            return (func as InvokableCallback<TReturn>).Invoke();

        // Persistent mode uses the stored Args, not any arguments given to Invoke.
        return func.Invoke(Args);
    }

    protected override void Cache()
    {
        // Without a target or method name, func becomes an InvokableCallback built with null
        // target and name instead of staying null.
        if (_target == null || string.IsNullOrEmpty(_methodName))
        {
            func = new InvokableCallback<TReturn>(null, null);
            return;
        }
        if (_dynamic)
        {
            func = new InvokableCallback<TReturn>(target, methodName);
            return;
        }
        // GetPersistentMethod picks the generic type from the stored argument types rather than
        // from this class's type parameters.
        func = GetPersistentMethod();
    }
}

public abstract class SerializableCallback<T0, TReturn> : SerializableCallbackBase<TReturn>
{
    public TReturn Invoke(T0 arg0)
    {
        if (func == null)
            Cache();

        // The dynamic path passes arg0 through; the persistent path below ignores it, as in the
        // zero-argument form.
        if (_dynamic)
            return (func as InvokableCallback<T0, TReturn>).Invoke(arg0);

        return func.Invoke(Args);
    }

    protected override void Cache()
    {
        if (_target == null || string.IsNullOrEmpty(_methodName))
        {
            func = new InvokableCallback<T0, TReturn>(null, null);
            return;
        }
        if (_dynamic)
        {
            func = new InvokableCallback<T0, TReturn>(target, methodName);
            return;
        }
        func = GetPersistentMethod();
    }
}

public abstract class SerializableCallback<T0, T1, TReturn> : SerializableCallbackBase<TReturn>
{
    public TReturn Invoke(T0 arg0, T1 arg1)
    {
        if (func == null)
            Cache();

        if (_dynamic)
            return (func as InvokableCallback<T0, T1, TReturn>).Invoke(arg0, arg1);

        // arg0 and arg1 are used only in dynamic mode.
        return func.Invoke(Args);
    }

    protected override void Cache()
    {
        if (_target == null || string.IsNullOrEmpty(_methodName))
        {
            func = new InvokableCallback<T0, T1, TReturn>(null, null);
            return;
        }
        if (_dynamic)
        {
            func = new InvokableCallback<T0, T1, TReturn>(target, methodName);
            return;
        }
        func = GetPersistentMethod();
    }
}

public abstract class SerializableCallback<T0, T1, T2, TReturn> : SerializableCallbackBase<TReturn>
{
    public TReturn Invoke(T0 arg0, T1 arg1, T2 arg2)
    {
        if (func == null)
            Cache();

        if (_dynamic)
            return (func as InvokableCallback<T0, T1, T2, TReturn>).Invoke(arg0, arg1, arg2);

        // The three arguments are dropped here in favour of the stored Args.
        return func.Invoke(Args);
    }

    protected override void Cache()
    {
        if (_target == null || string.IsNullOrEmpty(_methodName))
        {
            func = new InvokableCallback<T0, T1, T2, TReturn>(null, null);
            return;
        }
        if (_dynamic)
        {
            func = new InvokableCallback<T0, T1, T2, TReturn>(target, methodName);
            return;
        }
        func = GetPersistentMethod();
    }
}

public abstract class SerializableCallback<T0, T1, T2, T3, TReturn> : SerializableCallbackBase<TReturn>
{
    public TReturn Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
    {
        if (func == null)
            Cache();

        if (_dynamic)
            return (func as InvokableCallback<T0, T1, T2, T3, TReturn>).Invoke(arg0, arg1, arg2, arg3);

        // The four arguments are dropped here in favour of the stored Args.
        return func.Invoke(Args);
    }

    protected override void Cache()
    {
        if (_target == null || string.IsNullOrEmpty(_methodName))
        {
            func = new InvokableCallback<T0, T1, T2, T3, TReturn>(null, null);
            return;
        }
        if (_dynamic)
        {
            func = new InvokableCallback<T0, T1, T2, T3, TReturn>(target, methodName);
            return;
        }
        func = GetPersistentMethod();
    }
}
