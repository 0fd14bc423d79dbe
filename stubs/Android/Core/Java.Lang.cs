// Stand-in for Java.Lang (Mono.Android): the base of every Java-side object, the Java exception type and
// Java's thread priorities.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public static implicit operator Object(string value) => value == null ? null : new Value(value);

        public void Dispose() { }

        // A .NET value (string, boxed number) seen as a Java object.
        internal sealed class Value : Object
        {
            readonly object content;

            public Value(object content)
            {
                this.content = content;
            }

            public override string ToString() => Convert.ToString(content, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class Exception : System.Exception { }

    public class Thread
    {
        public const int MaxPriority = 10;
    }
}
