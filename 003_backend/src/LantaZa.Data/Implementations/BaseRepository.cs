/*
 * Runs repository work on a thread-pool task with Task.Run, awaits it, and rethrows any exception
 * the work raises.
 */
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace LantaZa.Data.Implementations
{
	public class BaseRepository
	{
		public async Task Exec(Action codeToRun)
		{
			try
			{
				await Task.Run(codeToRun);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		public async Task<T> Exec<T>(Func<T> codeToRun)
		{
			try
			{
				return await Task.Run<T>(codeToRun);
			}
			catch (Exception e)
			{
				throw e;
			}
		}
	}
}
