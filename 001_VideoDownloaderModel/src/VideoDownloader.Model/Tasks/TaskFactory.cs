/*
 * Turns task parameters into a task by checking their runtime type. Single-video, episode and
 * playlist parameters each get the matching task class, built from the same selection result and
 * info.
 */
using VideoDownloader.Model.Exceptions;
using VideoDownloader.Model.TaskManagers;

namespace VideoDownloader.Model.Tasks
{
    public static class TaskFactory
    {
        public static ITask CreateTask(TaskParameter.TaskParameters taskParameters, IHierarchicalQueueN parentQueue = null)
        {
            ITask newTask = null;
            if (taskParameters is TaskParameter.VideoTaskParameters)
            {
                newTask = new VideoTask(taskParameters.Info, (VideoSelectionResult)taskParameters.SelectionResult, true);                
            }
            else if (taskParameters is TaskParameter.EpisodesTaskParameters)
            {
                newTask = new EpisodesTask(taskParameters.Info, taskParameters.SelectionResult, true);
            }
            else if (taskParameters is TaskParameter.PlaylistTaskParameters)
            {
                // The parent queue is passed on only here; the other task kinds ignore it.
                newTask = new PlaylistTask(parentQueue, taskParameters.Info, (PlaylistSelectionResult)taskParameters.SelectionResult);
            }

            // A plain TaskParameters or any other subclass leaves newTask null, so the method
            // throws FactoryException.
            if (newTask == null)
            {
                throw new FactoryException();
            }

            return newTask;
        }
    }
}
