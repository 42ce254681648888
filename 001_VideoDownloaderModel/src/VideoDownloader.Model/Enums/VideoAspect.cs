namespace VideoDownloader.Model.Enums
{
	/// <summary>
	/// Standart is 0, so the source aspect is kept by default.
	/// </summary>
	public enum VideoAspect
	{
		/// <summary>Source Video Format</summary>
		Standart,
		/// <summary> 16 x 9 </summary>
		WideScreen,
		/// <summary> Movie (2,35:1)</summary>
		Movie
	}
}
