/*
 * Maps a site identifier to the thumbnail bitmap shown for that site, taken from
 * Common.Properties.Resources. Each case returns directly from the switch, so there is no
 * fall-through between sites except for the explicitly stacked labels. Any identifier without its
 * own case gets the privateVideo image.
 */
using AlvaLin;
using VideoDownloader.Model;
namespace VideoDownloader.Model
{
    public static class SiteIDExtensions
    {
        /// <summary>
        /// An extension method, so callers write siteID.GetSiteThumbnail(). It never throws for an
        /// unknown value, because the default branch supplies an image. Adding a new site means
        /// adding a case here; otherwise that site silently shows the fallback image.
        /// </summary>
        public static System.Drawing.Bitmap GetSiteThumbnail(this SiteID siteID)
        {
            switch (siteID)
            {
                // The resource is named _break because break is a C# keyword and cannot be used as
                // a plain identifier.
                case SiteID.Break:
                    return Common.Properties.Resources._break;
                case SiteID.ComedyCentral:
                    return Common.Properties.Resources.comedycentral;
                case SiteID.Dailymotion:
                    return Common.Properties.Resources.dailymotion;
                case SiteID.TheDailyShow:
                    return Common.Properties.Resources.thedailyshow;
                case SiteID.Facebook:
                    return Common.Properties.Resources.facebook;
                case SiteID.Google:
                    return Common.Properties.Resources.google;
                case SiteID.HowCast:
                    return Common.Properties.Resources.howcast;
                case SiteID.Hulu:
                    return Common.Properties.Resources.hulu;
                case SiteID.JizzHut:
                    return Common.Properties.Resources.jizzhut;
                case SiteID.LiveLeak:
                    return Common.Properties.Resources.liveleak;
                case SiteID.MegaPorn:
                    return Common.Properties.Resources.megaporn;
                case SiteID.MegaVideo:
                    return Common.Properties.Resources.megavideo;
                case SiteID.Metacafe:
                    return Common.Properties.Resources.metacafe;
                case SiteID.movieclips:
                    return Common.Properties.Resources.movieclips;
                // This member and MtvEmbeddedPlayer both return the same mtv resource, so the two
                // player kinds look identical in the UI.
                case SiteID.MtvAppsPlayer:
                    return Common.Properties.Resources.mtv;
                case SiteID.MtvEmbeddedPlayer:
                    return Common.Properties.Resources.mtv;
                case SiteID.MyVideo:
                    return Common.Properties.Resources.myvideo;
                case SiteID.nicovideo:
                    return Common.Properties.Resources.nicovideo;
                // The resource name does not follow the enum member name here, so a search by
                // member name will not find this image.
                case SiteID.Phptube:
                    return Common.Properties.Resources.photobucket;
                case SiteID.Pornhub:
                    return Common.Properties.Resources.pornhub;
                case SiteID.Pornotube:
                    return Common.Properties.Resources.pornotube;
                case SiteID.redtube:
                    return Common.Properties.Resources.redtube;
                case SiteID.RuTube:
                    return Common.Properties.Resources.rutube;
                case SiteID.SouthParkStudios:
                    return Common.Properties.Resources.southparkstudios;
                // Returns a resource named stupid rather than one matching the member name.
                case SiteID.stupidvideos:
                    return Common.Properties.Resources.stupid;
                case SiteID.Tube8:
                    return Common.Properties.Resources.tube8;
                case SiteID.tubeplus:
                    return Common.Properties.Resources.tubeplus;
                case SiteID.Veoh:
                    return Common.Properties.Resources.veoh;
                case SiteID.Vimeo:
                    return Common.Properties.Resources.vimeo;
                case SiteID.xhamster:
                    return Common.Properties.Resources.xhamster;
                case SiteID.xnxx:
                    return Common.Properties.Resources.xnxx;
                case SiteID.Xvideos:
                    return Common.Properties.Resources.xvideos;
                case SiteID.Youjizz:
                    return Common.Properties.Resources.youjizz;
                case SiteID.Youporn:
                    return Common.Properties.Resources.youporn;
                // Two stacked labels share one body, so the playlist identifier shows the same
                // image as the single-video identifier. C# permits this only because the first
                // label has no statements of its own.
                case SiteID.YouTube:
                case SiteID.YoutubePlayList:
                    return Common.Properties.Resources.youtube;
                case SiteID.Vevo:
                    return Common.Properties.Resources.vevo;
                // The leading underscore exists because a C# identifier cannot begin with a digit.
                // _56com below follows the same rule.
                case SiteID._62mailru:
                    return Common.Properties.Resources.mail_ru;
                case SiteID.yandex:
                    return Common.Properties.Resources.yandex;
                case SiteID.VKontakte:
                    return Common.Properties.Resources.vkontakte;
                case SiteID.pandorav:
                    return Common.Properties.Resources.pandora;
                case SiteID.Pideo:
                    return Common.Properties.Resources.pideo;
                case SiteID.himado:
                    return Common.Properties.Resources.himado;
                case SiteID.videofc2:
                    return Common.Properties.Resources.videofc2;
                case SiteID.youku:
                    return Common.Properties.Resources.youku;
                case SiteID.saymove:
                    return Common.Properties.Resources.saymove;
                case SiteID._56com:
                    return Common.Properties.Resources._56com;
                case SiteID.globotv:
                    return Common.Properties.Resources.globotv;

                // Also catches numeric values cast to SiteID that match no declared member, as
                // well as members added later without a case.
                default:
                    return Common.Properties.Resources.privateVideo;
            }
        }

    }
}
