// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): plain data and events, nothing rendered/simulated.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase { }

    // Listeners are kept in one multicast delegate: Invoke calls those present when it starts.
    public class UnityEvent : UnityEventBase
    {
        UnityAction calls;
        public void AddListener(UnityAction call) { calls += call; }
        public void RemoveListener(UnityAction call) { calls -= call; }
        public void Invoke() { if (calls != null) calls(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) { calls += call; }
        public void RemoveListener(UnityAction<T0> call) { calls -= call; }
        public void Invoke(T0 arg0) { if (calls != null) calls(arg0); }
    }

    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        UnityAction<T0, T1, T2> calls;
        public void AddListener(UnityAction<T0, T1, T2> call) { calls += call; }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { calls -= call; }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { if (calls != null) calls(arg0, arg1, arg2); }
    }
}
