/*
 * Generic EventArgs subclasses carrying one, two or three typed values in public mutable fields,
 * each set by its constructor.
 */
using System;

namespace Dratavo.SocketMessages {
    public class EventArgs<T> : EventArgs {
        public T Value;

        public EventArgs(T value) {
            Value = value;
        }
    }

    /// <summary>
    /// These classes share the name EventArgs, and the number of type arguments selects which one
    /// is used.
    /// </summary>
    public class EventArgs<TA, TB> : EventArgs {
        public TA Value1;
        public TB Value2;

        public EventArgs(TA value1, TB value2) {
            Value1 = value1;
            Value2 = value2;
        }
    }

    public class EventArgs<TA, TB, TC> : EventArgs {
        public TA Value1;
        public TB Value2;
        public TC Value3;

        public EventArgs(TA value1, TB value2, TC value3) {
            Value1 = value1;
            Value2 = value2;
            Value3 = value3;
        }
    }
}
