/*
 * Declares generic Fn delegates taking zero to three arguments and returning TResult, in the
 * System namespace.
 */
namespace System {
    public delegate TResult Fn<TResult>();
    public delegate TResult Fn<TArg1, TResult>(TArg1 arg1);
    public delegate TResult Fn<TArg1, TArg2, TResult>(TArg1 arg1, TArg2 arg2);
    public delegate TResult Fn<TArg1, TArg2, TArg3, TResult>(TArg1 arg1, TArg2 arg2, TArg3 arg3);
}
