// Stand-in for the native-size number types of the macOS bindings (System.nint, System.nfloat).
// Here they hold a long and a double, and convert to and from them so that arithmetic and
// comparisons on them work as written.
namespace System
{
    public struct nint
    {
        private readonly long value;

        private nint(long value)
        {
            this.value = value;
        }

        public static implicit operator nint(long value)
        {
            return new nint(value);
        }

        public static implicit operator long(nint value)
        {
            return value.value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    public struct nfloat
    {
        private readonly double value;

        private nfloat(double value)
        {
            this.value = value;
        }

        public static implicit operator nfloat(double value)
        {
            return new nfloat(value);
        }

        public static implicit operator double(nfloat value)
        {
            return value.value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}
