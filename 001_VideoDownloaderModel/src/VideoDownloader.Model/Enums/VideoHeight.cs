/*
 * Resolution labels; _1440p follows _4K, so numeric order doesn't match height.
 */
using System;
namespace VideoDownloader.Model.Enums
{
    [Serializable]
    public enum VideoHeight
    {
        _144p,
        _180p, 
        _240p,
        _360p,
        _480p,
        _720p,
        _1080p,
        _4K,
        _1440p
    }
}
