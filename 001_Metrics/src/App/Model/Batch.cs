/*
 * Plain data holder grouping a timestamp, an item list and a label.
 */
using System;
using System.Collections.Generic;


namespace App.Model
{
	public class Batch
	{
		public Int64 Timestamp;
		/// <summary>
		/// Starts empty, not null.
		/// </summary>
		public List<Item> Items = new List<Item>();
		public String Label = String.Empty;
	}
}
