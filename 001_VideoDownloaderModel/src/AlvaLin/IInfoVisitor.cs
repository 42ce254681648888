namespace AlvaLin
{
    /// <summary>
    /// Visitor of the kinds of video info a parser gives
    /// </summary>
    public interface IInfoVisitor
    {
        void Visit(SingleVideoInfo info);
        void Visit(ListVideoInfo info);
        void Visit(ListListVideoInfo info);
        void Visit(UserChannelInfo info);
        void Visit(FullEpisodeInfo info);
    }
}
