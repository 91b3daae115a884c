using System;

namespace Albevo.Mobile.Events
{
    /// <summary>
    /// An event which takes one argument with a typed payload to be passed
    /// </summary>
    /// <typeparam name="T">The type of event data to pass</typeparam>
    public class TypedArgumentEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Leaves Arg at its default value.
        /// </summary>
        public TypedArgumentEventArgs()
        { }
        /// <summary>Constructor</summary>
        /// <param name="arg">Pass by value</param>
        public TypedArgumentEventArgs(T arg) { Arg = arg; }

        /// <summary>The event data, pass by value</summary>
        public T Arg { get; set; }
    }
}
