// Stand-in for the SerializableCallback library's Arg: one stored argument of a callback and its kind.
using System;

[Serializable]
public class Arg
{
    public enum ArgType { Unsupported, Bool, Int, Float, String, Object }

    public ArgType argType;
    public bool boolValue;
    public int intValue;
    public float floatValue;
    public string stringValue;
    public UnityEngine.Object objectValue;

    public object GetValue()
    {
        switch (argType)
        {
            case ArgType.Bool: return boolValue;
            case ArgType.Int: return intValue;
            case ArgType.Float: return floatValue;
            case ArgType.String: return stringValue;
            case ArgType.Object: return objectValue;
            default: return null;
        }
    }

    public static Type RealType(ArgType type)
    {
        switch (type)
        {
            case ArgType.Bool: return typeof(bool);
            case ArgType.Int: return typeof(int);
            case ArgType.Float: return typeof(float);
            case ArgType.String: return typeof(string);
            case ArgType.Object: return typeof(UnityEngine.Object);
            default: return null;
        }
    }
}
