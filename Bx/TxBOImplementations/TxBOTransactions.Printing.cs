// Printing of the mobile programs' layouts. The layout is resolved in the company database (SAP's report layouts,
// RDOC); the print engine that renders a layout and the printers are outside this program, so this part stands in for
// them: the print job is recorded in the session's log and returned, nothing reaches a printer.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BxDALforADONET;
using BxDALInterfaces;
using MySqlConnector;

namespace TxBOImplementations
{
	/// <summary>A print job as it would go to the print engine.</summary>
	public class TxPrintJob
	{
		public string LayoutCode { get; set; }
		public string LayoutName { get; set; }
		public string PrinterName { get; set; }
		public int Copies { get; set; }
		public Dictionary<string, object> Parameters { get; set; }
		/// <summary>The company's print option (configuration BXMPRAO), handed to the print engine with the job.</summary>
		public int PrintOption { get; set; }
	}

	public partial class TxBOTransactions
	{
		#region Printing
		/// <summary>
		/// Prints copies of the layout named layoutName on the printer with the parameters (stand-in: records the job in
		/// the session's log and returns it). An unknown layout throws.
		/// </summary>
		public TxPrintJob MobileCustomization_Print(BxDBConnectionParams session, string layoutName, string printerName, int copies, Dictionary<string, object> parameters, int printOption)
		{
			string layoutCode;
			using (BxADONETTransaction tx = new BxADONETTransaction(session, true))
			{
				using (MySqlCommand cmd = tx.CreateCommand("SELECT \"DocCode\" FROM \"RDOC\" WHERE \"DocName\" = @name"))
				{
					cmd.Parameters.AddWithValue("@name", layoutName);
					layoutCode = cmd.ExecuteScalar() as string;
				}
				tx.Commit();
			}
			if (layoutCode == null)
				throw new Exception("Unknown layout: " + layoutName);
			TxPrintJob job = new TxPrintJob { LayoutCode = layoutCode, LayoutName = layoutName, PrinterName = printerName, Copies = copies, Parameters = parameters, PrintOption = printOption };
			session.Logger.Log(EventLogEntryType.Information, "Print job (no printer attached): layout " + layoutCode + " " + layoutName + ", printer " + printerName
				+ ", copies " + copies + ", option " + printOption, string.Join(", ", parameters.Select(p => p.Key + " = " + p.Value)));
			return job;
		}
		#endregion
	}
}
