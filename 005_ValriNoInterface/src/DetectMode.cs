namespace AlvaLin
{
    /// <summary>
    /// NORMAL, FFMPEG, AUTO
    /// </summary>
	public enum DetectMode
	{
		NORMAL,
		FFMPEG,
		AUTO
	}
}
