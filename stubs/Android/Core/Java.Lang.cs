// Stand-in for Java.Lang (Mono.Android): the base of every Java-side object and the Java exception type.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Object()
        {
        }

        public static implicit operator Object(string value)
        {
            return value == null ? null : new Value(value);
        }

        public virtual void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>A plain .NET value seen as a Java object (strings, boxed numbers in a Bundle).</summary>
        internal sealed class Value : Object
        {
            public readonly object Content;

            public Value(object content)
            {
                Content = content;
            }

            public override string ToString()
            {
                return Convert.ToString(Content, System.Globalization.CultureInfo.InvariantCulture);
            }

            public override bool Equals(object obj)
            {
                var other = obj as Value;
                return other != null && Equals(other.Content, Content);
            }

            public override int GetHashCode()
            {
                return Content == null ? 0 : Content.GetHashCode();
            }
        }
    }

    public class Exception : System.Exception
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }

        public Exception(string message, System.Exception inner) : base(message, inner)
        {
        }
    }
}
