/*
 * Holds a label and a selected flag, each behind a get/set method pair.
 */
using Seldevel.Model;
using Seldevel.Controller;

namespace Loading
{
	public class LabeledOption
	{
		private string label;
		private bool selected;

		public string GetLabel()
		{
			return label;
		}

		public void SetLabel(string c)
		{
			label = c;
		}

		public bool GetSelected()
		{
			return selected;
		}

		public void SetSelected(bool c)
		{
			selected = c;
		}

		/// <summary>
		/// String conversion yields the label, or null if none was set.
		/// </summary>
		public override string ToString()
		{
			return this.GetLabel();
		}
	}
}
