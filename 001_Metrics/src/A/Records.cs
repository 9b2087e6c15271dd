using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// A stretch of samples with one route: the hosts (by their index in the file) that answered
    /// from StartingPacketOffset up to, not including, EndingPacketOffset.
    /// </summary>
    public class RunRecord
    {
        public int Count { get; set; }
        public int StartingPacketOffset { get; set; }
        public int EndingPacketOffset { get; set; }
        public int[] Packets { get; set; }
    }

    public class HostRecord
    {
        public int Index { get; set; }
        public string Address { get; set; }
        public string Name { get; set; }
        public string CustomProperties { get; set; }
        public int BufferLength { get; set; }
        public int StartOffset { get; set; }
        public List<short> Buffer { get; set; }
        public List<short> Fraction { get; set; }
    }

    public class MarkerRecord
    {
        public string Text { get; set; }
        public int SampleIndex { get; set; }
        public int Kind { get; set; }
    }
}
