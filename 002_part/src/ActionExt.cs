/*
 * Null-tolerant invoke helpers for Action delegates with zero to four parameters. Each one calls
 * the delegate only when it is non-null, so an event with no subscribers can be raised without a
 * null check at the call site.
 */
using System;
using System.Diagnostics;

public static class ActionExt
{
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over these frames. LogContainer.OnLog also drops
    /// stack frames of methods marked with this attribute, so a log raised through SafeInvoke is
    /// attributed to its caller.
    /// </summary>
    [DebuggerStepThrough]
    public static void SafeInvoke(this Action action)
    {
        if (action != null) action();
    }

    [DebuggerStepThrough]
    public static void SafeInvoke<T1>(this Action<T1> action, T1 param1)
    {
        if (action != null) action(param1);
    }

    [DebuggerStepThrough]
    public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 param1, T2 param2)
    {
        if (action != null) action(param1, param2);
    }

    [DebuggerStepThrough]
    public static void SafeInvoke<T1, T2, T3>(this Action<T1, T2, T3> action, T1 param1, T2 param2, T3 param3)
    {
        if (action != null) action(param1, param2, param3);
    }

    [DebuggerStepThrough]
    public static void SafeInvoke<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> action, T1 param1, T2 param2, T3 param3, T4 param4)
    {
        if (action != null) action(param1, param2, param3, param4);
    }
}
