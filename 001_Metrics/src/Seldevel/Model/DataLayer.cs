/*
 * Holds a session's loaded data: distinct host sets, time-ordered slots and notes.
 */
namespace Seldevel.Model
{
    public class DataLayer
    {
        public ReplayDataDict ReplayDataDict { get; private set; } = new ReplayDataDict();

        public TimeSlotList PacketDatas { get; private set; } = new TimeSlotList();

        public NoteList Notes { get; private set; } = new NoteList();
    }
}
