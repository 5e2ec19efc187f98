/*
 * Declares the callback delegate types a daily production plan run uses to report progress, show
 * coloured status text, and allocate or close production orders by DocEntry. It bundles these
 * callbacks into one container object. It also provides a logger that sends each formatted message
 * both to the session's logger and to a timestamped file.
 */
using System;
using System.Diagnostics;
using System.IO;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;

namespace TorveRex
{
	public partial class FlexProd
	{
		public delegate void ProgressBarSetText(string text);

		public delegate void IncrementProgressBar();

		public delegate void ShowGreenText(string text);
		public delegate void ShowBlueText(string text);
		public delegate void ShowErrorText(string text);

		public delegate void DoAllocationForDocEntry(int prodOrderDocEntry);

		public delegate bool CloseOrCancelProductionOrderByDocEntry(int prodOrderDocEntry);

		/// <summary>
		/// Holds one instance of each callback so they can be passed around as a single argument.
		/// The fields are public and can be reassigned after construction, and the constructor
		/// accepts nulls without checking.
		/// </summary>
		public class FPDailyPlanContainerForDelegates
		{
			public ProgressBarSetText ProgressBarSetText;
			public IncrementProgressBar IncrementProgressBar;
			public DoAllocationForDocEntry DoAllocationForDocEntry;
			public ShowBlueText ShowBlueText;
			public ShowErrorText ShowErrorText;
			public ShowGreenText ShowGreenText;
			public CloseOrCancelProductionOrderByDocEntry CloseOrCancelProductionOrderByDocEntry;

			public FPDailyPlanContainerForDelegates(
				ProgressBarSetText progressBarSetText,
				IncrementProgressBar incrementProgressBar,
				DoAllocationForDocEntry doAllocationForDocEntry,
				ShowBlueText showBlueText,
				ShowErrorText showErrorText,
				ShowGreenText showGreenText,
				CloseOrCancelProductionOrderByDocEntry closeOrCancelProductionOrderByDocEntry
				)
			{
				this.ProgressBarSetText = progressBarSetText;
				this.IncrementProgressBar = incrementProgressBar;
				this.DoAllocationForDocEntry = doAllocationForDocEntry;
				this.ShowBlueText = showBlueText;
				this.ShowErrorText = showErrorText;
				this.ShowGreenText = showGreenText;
				this.CloseOrCancelProductionOrderByDocEntry = closeOrCancelProductionOrderByDocEntry;
			}
		}

		public class GeneratorLoggerCls
		{
			protected string myLogFilename;
			protected BxDBConnectionParams mySession;
			public GeneratorLoggerCls(BxDBConnectionParams dbConn)
			{
				string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				// The file name carries the session's current date and time to the second. Loggers
				// created in different seconds therefore write separate files, while two created
				// within the same second append to one file.
				myLogFilename = System.IO.Path.Combine(path, "BX\\Logs\\FlexProdGenerator-" + dbConn.GetDateTimeNow().ToString("yyyyMMdd-HHmmss") + ".log");
				// CreateDirectory does nothing if the folder already exists, so constructing
				// repeatedly is harmless.
				Directory.CreateDirectory(System.IO.Path.GetDirectoryName(myLogFilename));
				mySession = dbConn;
			}

			public void Log(string message, params object[] args)
			{
				// The message is a composite format string, so literal braces in it must be
				// doubled or string.Format throws a FormatException.
				string line = string.Format(message, args);

				mySession.Logger.Log(EventLogEntryType.Information, line, null, null, null, null, null, null, null, IDForLogging, null, null);


				// The file is opened in append mode and closed on every call, so no handle is held
				// between log lines.
				using (StreamWriter log = File.AppendText(myLogFilename))
				{
					Debug.WriteLine(line);
					log.WriteLine(line);
				}
			}
		}
	}
}
