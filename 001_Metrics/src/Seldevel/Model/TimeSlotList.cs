using System;
using System.Collections;
using System.Collections.Generic;

namespace Seldevel.Model
{
    /// <summary>
    /// The slots of a session in time order.
    /// </summary>
    public class TimeSlotList : IEnumerable<TimeSlot>
    {
        private readonly List<TimeSlot> slots = new List<TimeSlot>();

        public int Count => slots.Count;

        public TimeSlot this[int index] => slots[index];

        /// <summary>
        /// Stores a slot at its time; a time that is already held throws ArgumentException.
        /// </summary>
        public TimeSlot this[DateTime time]
        {
            set
            {
                int index = FindIndex(time, false);
                if (index < slots.Count && slots[index].Time == time)
                {
                    throw new ArgumentException("A slot is already stored at " + time.ToString("o") + ".", nameof(time));
                }
                slots.Insert(index, value);
            }
        }

        public void Append(IEnumerable<TimeSlot> values)
        {
            foreach (var slot in values)
            {
                slots.Insert(FindIndex(slot.Time, true), slot);
            }
        }

        public void RemoveAt(int index, int count)
        {
            slots.RemoveRange(index, count);
        }

        /// <summary>
        /// The index of the first slot at or after the time, or past it when after is set.
        /// </summary>
        public int FindIndex(DateTime time, bool after)
        {
            int low = 0, high = slots.Count;
            while (low < high)
            {
                int middle = (low + high) / 2;
                if (slots[middle].Time < time || after && slots[middle].Time == time)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle;
                }
            }
            return low;
        }

        public IEnumerator<TimeSlot> GetEnumerator()
        {
            return slots.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
