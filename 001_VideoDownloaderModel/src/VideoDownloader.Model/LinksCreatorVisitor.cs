/*
 * Visitor that turns parsed video info into Link objects for one fixed duration. After a single
 * video or a full episode is visited, Links and AudioLink hold the result, and both stay null
 * until then. The list and channel kinds throw NotImplementedException.
 */
using System;
using AlvaLin;
using System.Linq;
using VideoDownloader.Model.Parsing;
using System.Collections.Generic;

namespace VideoDownloader.Model {
    public class LinksCreatorVisitor : IInfoVisitor {

        private List<Link> _links;
        private readonly TimeSpan _duration;
        private Link _audioLink;

        public LinksCreatorVisitor( TimeSpan duration ) {
            _duration = duration;
        }

        public void Visit( ListVideoInfo info ) {
            throw new NotImplementedException();
        }

        public void Visit( ListListVideoInfo info ) {
            throw new NotImplementedException();
        }

        public void Visit( UserChannelInfo info ) {
            throw new NotImplementedException();
        }

        public void Visit( FullEpisodeInfo info ) {
            // Only the first episode's links are used, with no audio-size estimate; First throws
            // if that list is empty.
            _links = info.m_videoInfo.First().VideoLink.Select((link, _) => new Link(link, _duration)).ToList();            
        }

        public void Visit( SingleVideoInfo info ) {
            // Each quality's audio size is estimated from its bitrate and the stored duration
            // through the lambda passed to GetVideoAndAudioQuality.
            var videoLinks = info.VideoLink.Select( qualityInfo => 
                qualityInfo.GetVideoAndAudioQuality( 
                    bitrate => (long) new OutputSizeEstimator().AudioSize( 
                        bitrate, _duration))
            );

            // ToList runs the lazy Select above exactly once, here.
            _links = videoLinks.Select(( link, _ ) => new Link(link, _duration)).ToList();

            // With no separate audio stream, AudioLink keeps its earlier value, which is null for
            // a fresh visitor.
            if( info.AudioLink != null ) {
                _audioLink = new Link(info.AudioLink.GetVideoAndAudioQuality( 
                    bitrate => (long) new OutputSizeEstimator().AudioSize( 
                        bitrate, _duration)), _duration );
            }
        }

        public Link AudioLink {
            get { return _audioLink; }
        }

        public List<Link> Links {
            get { return _links; }
        }
    }
}
