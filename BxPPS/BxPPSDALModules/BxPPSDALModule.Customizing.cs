// The data-access module, SAP B1 customizing: UDF categories of forms, user queries and their categories, formatted
// searches, user-table rows by Code, user-defined fields, and the schema checks (foreign keys, BxID columns).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BxDALforADONET;
using BxDALInterfaces;
using BxLibCore;

namespace BxPPSDALModules
{
	public partial class BxPPSDALModule
	{
		#region SAP B1 customizing

		/// <summary>
		/// The references between the add-on's tables that fkconstraints.sql makes foreign keys of (child table,
		/// child column, parent table, parent column); ValidateFKConstraints checks the same list.
		/// </summary>
		private static readonly string[][] myCustomizingFKRelations =
		{
			new[] { "@BXPPURCHASEORDERLINEMATERIALS", "U_BXPPurchaseOrderLineExtensionCode", "@BXPPURCHASEORDERLINEEXTENSION", "Code" },
			new[] { "@BXPPURCHASEORDERLINEPRODUCTS", "U_BXPPurchaseOrderLineExtensionCode", "@BXPPURCHASEORDERLINEEXTENSION", "Code" },
			new[] { "@BXPPURCHASEQUOTATIONLINEMATERIALS", "U_BXPPurchaseQuotationLineExtensionCode", "@BXPPURCHASEQUOTATIONLINEEXTENSION", "Code" },
			new[] { "@BXPPURCHASEQUOTATIONLINEPRODUCTS", "U_BXPPurchaseQuotationLineExtensionCode", "@BXPPURCHASEQUOTATIONLINEEXTENSION", "Code" },
			new[] { "@BXPPDCBINLOCATION", "U_BXPBookingCode", "@BXPPDCBOOKING", "Code" },
			new[] { "@BXPPDCMATERIALQUANTITIES", "U_BXPBookingCode", "@BXPPDCBOOKING", "Code" },
			new[] { "@BXPPDCPRODUCTQUANTITIES", "U_BXPBookingCode", "@BXPPDCBOOKING", "Code" }
		};

		/// <summary>The first column of the first row of sql, or null.</summary>
		private static object CustomizingScalar(BxIDALTransaction tx, string sql)
		{
			using (TxISQLRecordset rs = tx.GetRecordset(sql))
				return rs.EoF || rs.GetFieldValue(rs.GetName(0)) is DBNull ? null : rs.GetFieldValue(rs.GetName(0));
		}

		/// <summary>Runs a writing statement in the transaction (the DI transaction's database transaction too).</summary>
		private static void CustomizingExecute(BxIDALTransaction tx, string sql)
		{
			using (tx.GetRecordset(sql))
			{
			}
		}

		#region UDF categories (OUFC: categories per form, UFC1: the fields of a form in a category)

		public int GetNextSBOUDFCategorySequenceNumber(BxIADONETTransaction tx)
		{
			return BxCoreUtility.ToInt(CustomizingScalar(tx, "SELECT COALESCE(MAX(\"CodeID\"), 0) + 1 FROM \"OUFC\""));
		}

		public bool UDFCategoryCodeIDExists(BxIADONETTransaction tx, int categoryCodeID)
		{
			return CustomizingScalar(tx, "SELECT 1 FROM \"OUFC\" WHERE \"CodeID\" = " + categoryCodeID.ToSQLString()) != null;
		}

		/// <summary>The code of the category nameID of the form, NULL_Int when there is none.</summary>
		public int UDFCategoryGetCodeIDForNameIDAndFormID(BxIADONETTransaction tx, string nameID, int formID)
		{
			object codeID = CustomizingScalar(tx, "SELECT \"CodeID\" FROM \"OUFC\" WHERE \"NameID\" = " + nameID.ToSQLString() + " AND \"FormID\" = " + formID.ToSQLString());
			return codeID == null ? BxCoreUtility.NULL_Int : BxCoreUtility.ToInt(codeID);
		}

		public void UDFCategoryCreate(BxIADONETTransaction tx, int codeID, string nameID, int formID, int userSign)
		{
			CustomizingExecute(tx, "INSERT INTO \"OUFC\" (\"CodeID\", \"NameID\", \"FormID\", \"UserSign\") VALUES ("
				+ codeID.ToSQLString() + ", " + nameID.ToSQLString() + ", " + formID.ToSQLString() + ", " + userSign.ToSQLString() + ")");
		}

		/// <summary>Deletes the category nameID of the form and its field assignments.</summary>
		public void UDFCategoryDelete(BxIADONETTransaction tx, string nameID, int formID)
		{
			UDFCategoryDeleteWhere(tx, "\"NameID\" = " + nameID.ToSQLString() + " AND \"FormID\" = " + formID.ToSQLString());
		}

		/// <summary>Deletes the categories whose name matches the LIKE pattern (of every form) and their field assignments.</summary>
		public void UDFCategoryDeleteLike(BxIADONETTransaction tx, string nameIDLike)
		{
			UDFCategoryDeleteWhere(tx, "\"NameID\" LIKE " + nameIDLike.ToSQLString());
		}

		private static void UDFCategoryDeleteWhere(BxIADONETTransaction tx, string where)
		{
			CustomizingExecute(tx, "DELETE FROM \"UFC1\" WHERE \"CodeID\" IN (SELECT \"CodeID\" FROM \"OUFC\" WHERE " + where + ")");
			CustomizingExecute(tx, "DELETE FROM \"OUFC\" WHERE " + where);
		}

		/// <summary>True when the field of the form is in a category already (then it is moved with UDFCategoryAssignToFormUpdate).</summary>
		public bool UDFCategoryIsAssignedToForm(BxIADONETTransaction tx, string formID, string categoryField, int categoryCodeID, int order, int userSign)
		{
			return CustomizingScalar(tx, "SELECT 1 FROM \"UFC1\" WHERE \"FormID\" = " + formID.ToSQLString() + " AND \"FieldID\" = " + categoryField.ToSQLString()) != null;
		}

		public void UDFCategoryAssignToForm(BxIADONETTransaction tx, string formID, string categoryField, int categoryCodeID, int order, int userSign)
		{
			CustomizingExecute(tx, "INSERT INTO \"UFC1\" (\"FormID\", \"FieldID\", \"CodeID\", \"Order\", \"UserSign\") VALUES ("
				+ formID.ToSQLString() + ", " + categoryField.ToSQLString() + ", " + categoryCodeID.ToSQLString() + ", " + order.ToSQLString() + ", " + userSign.ToSQLString() + ")");
		}

		public void UDFCategoryAssignToFormUpdate(BxIADONETTransaction tx, string formID, string categoryField, int categoryCodeID, int order, int userSign)
		{
			CustomizingExecute(tx, "UPDATE \"UFC1\" SET \"CodeID\" = " + categoryCodeID.ToSQLString() + ", \"Order\" = " + order.ToSQLString() + ", \"UserSign\" = " + userSign.ToSQLString()
				+ " WHERE \"FormID\" = " + formID.ToSQLString() + " AND \"FieldID\" = " + categoryField.ToSQLString());
		}

		#endregion

		#region User queries (OUQR), query categories (OQCN), formatted searches (CSHS)

		/// <summary>Saves a user query in the category (written in the DI transaction).</summary>
		public void UserQueriesAdd(BxISBODITransaction tx, string name, string sql, int queryCategory)
		{
			int key = BxCoreUtility.ToInt(CustomizingScalar(tx, "SELECT COALESCE(MAX(\"IntrnalKey\"), 0) + 1 FROM \"OUQR\""));
			CustomizingExecute(tx, "INSERT INTO \"OUQR\" (\"IntrnalKey\", \"QCategory\", \"QName\", \"QString\", \"QType\") VALUES ("
				+ key.ToSQLString() + ", " + queryCategory.ToSQLString() + ", " + name.ToSQLString() + ", " + sql.ToSQLString() + ", 'W')");
		}

		/// <summary>Rewrites the user query with the internal key internalKey; fails when there is no such query.</summary>
		public void UserQueriesUpdate(BxISBODITransaction tx, string name, string sql, int internalKey, int queryCategory)
		{
			if (CustomizingScalar(tx, "SELECT 1 FROM \"OUQR\" WHERE \"IntrnalKey\" = " + internalKey.ToSQLString()) == null)
				throw new Exception("No user query with the internal key " + internalKey);
			CustomizingExecute(tx, "UPDATE \"OUQR\" SET \"QName\" = " + name.ToSQLString() + ", \"QString\" = " + sql.ToSQLString() + ", \"QCategory\" = " + queryCategory.ToSQLString()
				+ " WHERE \"IntrnalKey\" = " + internalKey.ToSQLString());
		}

		public void QueryCategoriesAdd(BxISBODITransaction tx, string name)
		{
			int id = BxCoreUtility.ToInt(CustomizingScalar(tx, "SELECT COALESCE(MAX(\"CategoryId\"), 0) + 1 FROM \"OQCN\""));
			CustomizingExecute(tx, "INSERT INTO \"OQCN\" (\"CategoryId\", \"CatName\") VALUES (" + id.ToSQLString() + ", " + name.ToSQLString() + ")");
		}

		/// <summary>
		/// Attaches the user query queryId as formatted search to the item (and column, "-1" for none) of the form;
		/// an existing search of that place is replaced. The query is looked up in txUserQueries, which is closed
		/// afterwards.
		/// </summary>
		public void FormattedSearchesAdd(BxISBODITransaction tx, BxIADONETTransaction txUserQueries, string formId, string itemId, int queryId, bool refresh, string fieldID, bool frceRfrsh, bool byField, string columnID)
		{
			bool queryExists = CustomizingScalar(txUserQueries, "SELECT 1 FROM \"OUQR\" WHERE \"IntrnalKey\" = " + queryId.ToSQLString()) != null;
			txUserQueries.Commit();
			if (!queryExists)
				throw new Exception("No user query with the internal key " + queryId);
			string place = "\"FormID\" = " + formId.ToSQLString() + " AND \"ItemID\" = " + itemId.ToSQLString() + " AND \"ColID\" = " + columnID.ToSQLString();
			CustomizingExecute(tx, "DELETE FROM \"CSHS\" WHERE " + place);
			int index = BxCoreUtility.ToInt(CustomizingScalar(tx, "SELECT COALESCE(MAX(\"IndexID\"), 0) + 1 FROM \"CSHS\""));
			CustomizingExecute(tx, "INSERT INTO \"CSHS\" (\"IndexID\", \"FormID\", \"ItemID\", \"ColID\", \"ActionT\", \"QueryId\", \"Refresh\", \"FieldID\", \"FrceRfrsh\", \"ByField\") VALUES ("
				+ index.ToSQLString() + ", " + formId.ToSQLString() + ", " + itemId.ToSQLString() + ", " + columnID.ToSQLString() + ", 2, " + queryId.ToSQLString() + ", "
				+ refresh.ToSQLString() + ", " + fieldID.ToSQLString() + ", " + frceRfrsh.ToSQLString() + ", " + byField.ToSQLString() + ")");
		}

		#endregion

		#region User tables and user-defined fields

		/// <summary>The row of TRow's user table (the XDataTable beside the XRow of the data set) with the Code, or null.</summary>
		public TRow GetUserTableRow<TRow>(BxIADONETTransaction tx, string code) where TRow : DataRow
		{
			string rowName = typeof(TRow).Name;
			DataSet set = new DataSet();
			set.Tables.Add((DataTable)Activator.CreateInstance(typeof(TRow).DeclaringType.GetNestedType(rowName.Substring(0, rowName.Length - 3) + "DataTable")));
			return tx.GetByKey<TRow>(set, code);
		}

		/// <summary>The user-defined fields (U_...) of a table as described in CUFD, in field order.</summary>
		public List<string> GetUserDefinedColumnsForTable(BxIADONETTransaction tx, string tableName)
		{
			List<string> columns = new List<string>();
			using (TxISQLRecordset rs = tx.GetRecordset("SELECT \"AliasID\" FROM \"CUFD\" WHERE \"TableID\" = " + tableName.ToSQLString() + " ORDER BY \"FieldID\""))
				for (; !rs.EoF; rs.MoveNext())
					columns.Add("U_" + rs.GetFieldString("AliasID"));
			return columns;
		}

		#endregion

		#region Schema checks

		/// <summary>Installs the foreign keys (fkconstraints.sql) in the transaction; the number of errors the script reported.</summary>
		public int SetupFKConstraints(BxIADONETTransaction tx)
		{
			IList<SqlError> messages = tx.ExecuteSQLFileInThisTransaction("fkconstraints.sql", null);
			return messages.Count(m => m.Class >= 16);
		}

		/// <summary>
		/// A report of the foreign-key references, one line each: "E:child.column: n rows refer to no parent.Code"
		/// for references that would break the key, "I:..." for sound ones.
		/// </summary>
		public string ValidateFKConstraints(BxADONETTransaction tx)
		{
			string report = "";
			foreach (string[] fk in myCustomizingFKRelations)
			{
				int orphans = BxCoreUtility.ToInt(CustomizingScalar(tx, "SELECT COUNT(*) FROM \"" + fk[0] + "\" c WHERE c.\"" + fk[1] + "\" IS NOT NULL"
					+ " AND NOT EXISTS (SELECT 1 FROM \"" + fk[2] + "\" p WHERE p.\"" + fk[3] + "\" = c.\"" + fk[1] + "\")"));
				string relation = fk[0] + "." + fk[1] + " -> " + fk[2] + "." + fk[3];
				report += orphans > 0 ? "E:" + relation + ": " + orphans + " rows refer to no parent\n" : "I:" + relation + ": ok\n";
			}
			return report;
		}

		/// <summary>The number of BxID values (U_BXPBxID) that more than one row of the table carries; -1 when the table has no BxID column.</summary>
		public int ValidateBxIDColumn(BxADONETTransaction tx, string tableName)
		{
			if (CustomizingScalar(tx, "SELECT 1 FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = " + tableName.ToSQLString()
				+ " AND COLUMN_NAME = 'U_BXPBxID'") == null)
				return -1;
			return BxCoreUtility.ToInt(CustomizingScalar(tx, "SELECT COUNT(*) FROM (SELECT \"U_BXPBxID\" FROM \"" + tableName.Replace("\"", "") + "\" WHERE \"U_BXPBxID\" IS NOT NULL AND \"U_BXPBxID\" <> ''"
				+ " GROUP BY \"U_BXPBxID\" HAVING COUNT(*) > 1) d"));
		}

		#endregion

		#endregion
	}
}
