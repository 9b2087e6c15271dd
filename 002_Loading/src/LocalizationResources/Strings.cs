namespace LocalizationResources
{
	/// <summary>
	/// The texts of the dialogs.
	/// </summary>
	public static class Strings
	{
		public const string DialogOkayButton = "OK";
		public const string DialogCancelButton = "Cancel";
		public const string PP2FileLoading = "Loading the file...";
		public const string PP2FileLoadingCancelButton = "Stop loading";
	}
}
