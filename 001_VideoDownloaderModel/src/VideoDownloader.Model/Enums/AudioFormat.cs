namespace VideoDownloader.Model.Enums
{
	public enum AudioFormat
	{
		/// <summary>MPEG-2 and MPEG-4 AAC</summary>
		AAC,
		/// <summary>MPEG-1/2 Layer III</summary>
		MP3,
		/// <summary>Adaptive Multi-Rate</summary>
		AMR,
		/// <summary>
		/// Unknown is last, so the default value 0 is AAC.
		/// </summary>
		Unknown
	}
}
