namespace AlvaLin
{
    /// <summary>
    /// NORMAL, FFMPEG, AUTO
    /// </summary>
	public enum DetectMode
	{
		NORMAL,
		FFMPEG,
		AUTO,
		http = NORMAL,
		ffmpeg = FFMPEG,
		auto = AUTO,
		Restore
	}
}
