// Stands in for Java.Lang of Mono.Android: the base object, Java strings and class handles.
namespace Java.Lang
{
    public class Object
    {
    }

    public interface ICharSequence
    {
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value)
        {
            this.value = value;
        }

        public override string ToString()
        {
            return value;
        }
    }

    public sealed class Class : Object
    {
        internal System.Type Type { get; }

        Class(System.Type type)
        {
            Type = type;
        }

        public static Class FromType(System.Type type)
        {
            return new Class(type);
        }
    }
}
