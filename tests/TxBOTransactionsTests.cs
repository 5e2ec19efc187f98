// Tests of the framework's business objects as 001 calls them: user queries stored in OUQR run with named parameters,
// the customization of one mobile program, the layout a print job resolves.
using System;
using System.Collections.Generic;
using System.Linq;
using BxDALInterfaces;
using TxBOImplementations;
using TxDataSets;
using Xunit;

namespace Tests
{
	/// <summary>
	/// One CompanyDatabase instance is shared by every test here, while xUnit builds a new instance
	/// of this class for each test.
	/// </summary>
	public class TxBOTransactionsTests : IClassFixture<CompanyDatabase>
	{
		private BxDBConnectionParams mySession;

		public TxBOTransactionsTests(CompanyDatabase db)
		{
			// Because the constructor runs per test, the script is loaded before every test, not
			// once for the class.
			db.Load("TxBOTransactionsTests.sql");
			// The session uses the same SAP user "manager", empty password and language "3" as the
			// host's databases text, with the SQL credentials of the shared database.
			mySession = new BxDBConnectionParams("127.0.0.1:" + CompanyDatabase.Port, db.Name, "manager", "", "3", CompanyDatabase.User, CompanyDatabase.Password, false);
		}

		[Fact]
		public void UserQueryRunsWithItsNamedParametersAsValues()
		{
			DateTime when = new DateTime(2024, 5, 1, 10, 30, 0);
			// "O'Brien" carries a single quote, so the query only succeeds if the parameters reach
			// it as values.
			BoUserQueries.ExecuteResultTable result = new TxBOTransactions().UserQueries_ExecuteGeneral(mySession, "bxtc_pdc_test_values",
				new Dictionary<string, object> { { "Emp", 7 }, { "EmpName", "O'Brien" }, { "From", "HHT1" }, { "When", when } });
			Assert.Equal(new[] { "Code", "Qty", "Name", "When", "Emp" }, result.FieldNames);
			Assert.Equal(new[] { "string", "decimal", "string", "datetime", "int" }, result.FieldTypes);
			Assert.Equal(2, result.Rows.Count);
			// The Emp value at index 4 is converted to Int32 first, so the comparison holds
			// whatever integer type the row carries.
			Assert.Equal(new object[] { "HHT2", 2m, "-", when, 7 }, result.Rows[0].Select((v, i) => i == 4 ? (object)Convert.ToInt32(v) : v));
			Assert.Equal("HHT3", result.Rows[1][0]);
			Assert.Equal(3.25m, result.Rows[1][1]);
		}

		[Fact]
		public void UnknownUserQueryGivesAnEmptyResult()
		{
			// A name with no stored query gives empty FieldNames and Rows instead of throwing.
			BoUserQueries.ExecuteResultTable result = new TxBOTransactions().UserQueries_ExecuteGeneral(mySession, "bxtc_pdc_workshop_monitor_query", new Dictionary<string, object>());
			Assert.Empty(result.FieldNames);
			Assert.Empty(result.Rows);
		}

		[Fact]
		public void CustomizationOfOneProgramGivesItsFieldsSortingMethodsAndQueries()
		{
			TxBOTransactions bo = new TxBOTransactions();
			TxDataSet.CustomizationFieldsDataTable fields = bo.MobileCustomization_GetFieldsForModule(mySession, "BXPPSMobilePDC");
			Assert.Equal(new[] { "U_Shift", "U_Batch" }, fields.Select(f => f.FieldName));
			Assert.Equal("Login", fields[0].Screen);
			Assert.Equal("Numeric", fields[0].FieldType);
			// The two fields have opposite values in all five flags, so any swapped flag mapping
			// fails one of these two assertions.
			Assert.True(fields[0].OnExternalForm && !fields[0].Visible && !fields[0].ReadOnly && fields[0].DataRepeater && fields[0].Protected);
			Assert.True(!fields[1].OnExternalForm && fields[1].Visible && fields[1].ReadOnly && !fields[1].DataRepeater && !fields[1].Protected);
			Assert.Equal("Main", fields[1].FolderName);

			TxDataSet.CustSortingMethodDefinitionsDataTable methods = bo.MobileCustomization_GetSortingMethodsForModule(mySession, "BXPPSMobilePDC");
			Assert.Equal(new[] { 1, 2 }, methods.Select(m => m.Index));
			Assert.Equal(TxDataSet.VVCustomSortingModesEnum.Ascending, methods[0].Mode);
			Assert.NotEqual(TxDataSet.VVCustomSortingModesEnum.Ascending, methods[1].Mode);
			// Unused sort fields come back as null, not as empty strings.
			Assert.Equal(new[] { "ProductCode", "DueDate", null, null }, new[] { methods[0].Field1, methods[0].Field2, methods[0].Field3, methods[0].Field4 });
			Assert.Equal("OperationList", methods[0].DataRepeater);

			// The asserted order also checks the order in which the matching query names are
			// returned.
			Assert.Equal(new[] { "BXPPSMobilePDC_Labels", "BXPPSMobilePDC_Monitor" }, bo.MobileCustomization_QueryWithPrefix(mySession, "BXPPSMobilePDC_"));
		}

		[Fact]
		public void PrintResolvesTheLayoutByNameAndRefusesAnUnknownOne()
		{
			TxBOTransactions bo = new TxBOTransactions();
			TxPrintJob job = bo.MobileCustomization_Print(mySession, "Operation label", "Label1", 2, new Dictionary<string, object> { { "DocEntry", 5 } }, 0);
			Assert.Equal("RCRI0001", job.LayoutCode);
			Assert.Equal(2, job.Copies);
			// Assert.Throws passes only for exactly System.Exception, not for a derived exception
			// type.
			Assert.Throws<Exception>(() => bo.MobileCustomization_Print(mySession, "No such layout", "Label1", 1, new Dictionary<string, object>(), 0));
		}
	}
}
