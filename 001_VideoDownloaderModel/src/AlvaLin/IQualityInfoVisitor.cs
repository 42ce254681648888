namespace AlvaLin
{
    /// <summary>
    /// Visitor of the kinds of quality: a single link, or a video link with its separate audio link
    /// </summary>
    public interface IQualityInfoVisitor
    {
        void Visit(YouTubeQualityInfo youTubeQualityInfo);
        void Visit(QualityInfo qualityInfo);
    }
}
