/*
 * Exposes one shared TaskCollection through Instance; the private constructor blocks other
 * instances.
 */
namespace VideoDownloader.Model.TaskManagers
{
	public class TaskManager : TaskCollection
	{
		private static readonly TaskManager _instance = new TaskManager();

		public static TaskManager Instance
		{
			get { return _instance; }
		}

		private TaskManager()
		{
			
		}
		
	}
}
