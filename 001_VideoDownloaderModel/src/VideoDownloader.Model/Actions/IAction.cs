/*
 * Combines state, progress and playable contracts for one action, plus TempPathes.
 */
using System.Collections.Generic;

namespace VideoDownloader.Model.Actions
{
    public interface IAction : IStatefulProcess, IPlayable, IProgressable
    {
        List<string> TempPathes { get; }
    }
}
