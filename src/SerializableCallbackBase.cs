using System;

public abstract class SerializableCallbackBase<TReturn> : SerializableCallbackBase
{
    public InvokableCallbackBase<TReturn> func;

    public override void ClearCache()
    {
        base.ClearCache();
        func = null;
    }

    protected InvokableCallbackBase<TReturn> GetPersistentMethod()
    {
        // The return type goes last. Example: ArgTypes [int, string] with TReturn bool gives [int,
        // string, bool], which picks InvokableCallback<,,>.
        var paramTypes = new Type[ArgTypes.Length + 1];
        Array.Copy(ArgTypes, paramTypes, ArgTypes.Length);
        paramTypes[paramTypes.Length - 1] = typeof(TReturn);

        Type delegateType = null;
        switch (paramTypes.Length)
        {
            case 1:
                delegateType = typeof(InvokableCallback<>).MakeGenericType(paramTypes);
                break;
            case 2:
                delegateType = typeof(InvokableCallback<,>).MakeGenericType(paramTypes);
                break;
            case 3:
                delegateType = typeof(InvokableCallback<,,>).MakeGenericType(paramTypes);
                break;
            case 4:
                delegateType = typeof(InvokableCallback<,,,>).MakeGenericType(paramTypes);
                break;
            case 5:
                delegateType = typeof(InvokableCallback<,,,,>).MakeGenericType(paramTypes);
                break;
            // More than four arguments, or more than five types in all, throws.
            default:
                throw new ArgumentException(paramTypes.Length + "args");
        }

        // Built through reflection with the stored target and method name.
        return Activator.CreateInstance(delegateType, target, methodName) as InvokableCallbackBase<TReturn>;
    }
}
