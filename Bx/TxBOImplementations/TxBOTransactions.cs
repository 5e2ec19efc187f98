// The framework's business-object calls, each in a transaction of its own on the session's company database: user
// queries and the customization of the mobile programs (screen fields, sorting methods); printing: .Printing.cs.
using System.Collections.Generic;
using BxDALforADONET;
using BxDALInterfaces;
using BxLibCore;
using TxDataSets;

namespace TxBOImplementations
{
	public partial class TxBOTransactions
	{
		#region User queries
		/// <summary>Runs the user query named name with the named parameters (see BoUserQueries.Execute).</summary>
		public BoUserQueries.ExecuteResultTable UserQueries_ExecuteGeneral(BxDBConnectionParams session, string name, Dictionary<string, object> parameters)
		{
			using (BxADONETTransaction tx = new BxADONETTransaction(session, false))
			{
				BoUserQueries.ExecuteResultTable result = BoUserQueries.Execute(tx, name, parameters);
				tx.Commit();
				return result;
			}
		}
		#endregion

		#region Mobile customization
		/// <summary>The user queries of a mobile program: those whose name starts with prefix ("ProgramID_").</summary>
		public List<string> MobileCustomization_QueryWithPrefix(BxDBConnectionParams session, string prefix)
		{
			using (BxADONETTransaction tx = new BxADONETTransaction(session, true))
			{
				List<string> names = BoUserQueries.QueryWithPrefix(tx, prefix);
				tx.Commit();
				return names;
			}
		}

		/// <summary>The customized screen fields of a mobile program (module), by screen.</summary>
		public TxDataSet.CustomizationFieldsDataTable MobileCustomization_GetFieldsForModule(BxDBConnectionParams session, string module)
		{
			TxDataSet.CustomizationFieldsDataTable fields = TxDataSet.Me.CustomizationFields;
			using (BxADONETTransaction tx = new BxADONETTransaction(session, true))
			{
				TxDataSet.CustomizationFieldsDataTable result = tx.QueryDataTable<TxDataSet.CustomizationFieldsDataTable>(fields.ModuleColumn.ClauseEQ(module),
					fields.ScreenColumn.QDBColumnName() + ", " + fields.CodeColumn.QDBColumnName());
				tx.Commit();
				return result;
			}
		}

		/// <summary>The sorting methods of the screens of a mobile program (module), by screen, data repeater and index.</summary>
		public TxDataSet.CustSortingMethodDefinitionsDataTable MobileCustomization_GetSortingMethodsForModule(BxDBConnectionParams session, string module)
		{
			TxDataSet.CustSortingMethodDefinitionsDataTable methods = TxDataSet.Me.CustSortingMethodDefinitions;
			using (BxADONETTransaction tx = new BxADONETTransaction(session, true))
			{
				TxDataSet.CustSortingMethodDefinitionsDataTable result = tx.QueryDataTable<TxDataSet.CustSortingMethodDefinitionsDataTable>(methods.ModuleColumn.ClauseEQ(module),
					methods.ScreenColumn.QDBColumnName() + ", " + methods.DataRepeaterColumn.QDBColumnName() + ", " + methods.IndexColumn.QDBColumnName());
				tx.Commit();
				return result;
			}
		}
		#endregion
	}
}
