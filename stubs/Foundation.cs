// Stand-in for the macOS Foundation framework: the objects that 002_Loading uses. There is no
// main thread to hop to here, so work asked for on it runs at once on the calling thread.
using System;

namespace Foundation
{
    public class NSObject
    {
        public void InvokeOnMainThread(Action action)
        {
            action();
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            action();
        }
    }

    public class NSData : NSObject
    {
        private readonly byte[] bytes;

        public NSData(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] ToArray()
        {
            return (byte[])bytes.Clone();
        }
    }

    public class NSDictionary : NSObject
    {
    }

    public class NSUrl : NSObject
    {
        public string Path { get; private set; }

        public NSUrl(string path)
        {
            Path = path;
        }
    }

    public class NSIndexSet : NSObject
    {
    }

    public struct NSRange
    {
        public long Length { get; set; }

        public NSRange(long location, long length)
        {
            Length = length;
        }
    }
}
