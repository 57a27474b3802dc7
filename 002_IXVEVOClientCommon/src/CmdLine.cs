/*
 * Starts an external program with the given arguments and can block until it exits. Failures are
 * reported through the error out-string instead of being thrown.
 */
using System;

namespace IXVEVO.Client.Common
{
	public class CmdLine
	{
		/// <summary>
		/// Run the specified program/executable.
		/// </summary>
		/// <param name="programName"></param>
		/// <param name="arguments"></param>
		/// <param name="waitForExit"></param>
		/// <param name="error"></param>
		/// <returns></returns>
		public static bool RunProgram(string programName, string arguments, bool waitForExit, out string error)
		{
			error = "";
			try
			{
				using (System.Diagnostics.Process process = new System.Diagnostics.Process())
				{
					process.StartInfo.FileName = programName;
					process.StartInfo.Arguments = arguments;
					process.Start();

					if (waitForExit)
					{
						process.WaitForExit();
					}
				}

				// True means only that the process started, and exited if waited on; its exit code
				// is never read.
				return true;
			}
			catch (Exception err)
			{
				error = string.Format("RunProgram:Error running program/executable. programName={0}, arguments={1}, error={2}", programName,arguments, err.Message);
				return false;
			}
		}
	}
}
