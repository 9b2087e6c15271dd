using System;
using System.Collections.Generic;

namespace Seldevel.Model
{
    public class Note : IComment
    {
        public DateTime Date { get; private set; }

        public string Text { get; private set; }

        public Note(DateTime date, string text)
        {
            Date = date;
            Text = text;
        }
    }

    /// <summary>
    /// The notes of a session, each at a sample time.
    /// </summary>
    public class NoteList : List<Note>
    {
        public void Add(DateTime date, string text)
        {
            Add(new Note(date, text));
        }
    }
}
