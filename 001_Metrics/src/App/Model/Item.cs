namespace App.Model
{
	/// <summary>
	/// One entry of a batch.
	/// </summary>
	public class Item
	{
	}
}
