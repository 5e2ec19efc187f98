// Helpers around the SAP company: languages, names of persons, valid values of user fields, image folders.
using System;
using System.IO;
using System.Linq;
using BxDALforADONET;
using BxLibCore;
using MySqlConnector;
using SAPbobsCOM;

namespace BxDALforSBODIAPI
{
	public static class BxUtility
	{
		/// <summary>Folder of the add-on's images, relative to the extensions folder of the company.</summary>
		private const string BxImageFolder = "Images";

		#region Languages and names
		/// <summary>The SAP language of a language name such as "de", "de-DE" or "hu"; English for others.</summary>
		public static SBODIVVLanguageEnum GetSAPLangForString(string language)
		{
			string code = (language ?? "").Trim().ToLowerInvariant();
			code = code.Length > 2 ? code.Substring(0, 2) : code;
			switch (code)
			{
				case "de": return SBODIVVLanguageEnum.German;
				case "it": return SBODIVVLanguageEnum.Italian;
				case "hu": return SBODIVVLanguageEnum.Hungarian;
				case "fr": return SBODIVVLanguageEnum.French;
				default: return SBODIVVLanguageEnum.English;
			}
		}

		/// <summary>The full name of a person, empty parts left out: Hungarian puts the last name first.</summary>
		public static string ConcatenateFullName(string firstName, string middleName, string lastName, SBODIVVLanguageEnum language)
		{
			string[] parts = language == SBODIVVLanguageEnum.Hungarian
				? new[] { lastName, firstName, middleName }
				: new[] { firstName, middleName, lastName };
			return string.Join(" ", parts.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()));
		}
		#endregion

		#region User fields
		/// <summary>
		/// The valid values (value, description) of the user field (alias without "U_") of a table; linePosition is the
		/// field's number in the table (-1: no such field), validValueIndex the position of its default value (-1: none).
		/// </summary>
		public static BxValidValues GetValidValuesForColumn(string tableName, string fieldAlias, BxADONETTransaction tx, out int linePosition, out int validValueIndex)
		{
			BxValidValues values = new BxValidValues();
			linePosition = -1;
			validValueIndex = -1;
			string defaultValue = null;
			using (MySqlCommand cmd = tx.CreateCommand("SELECT c.\"FieldID\", c.\"Dflt\", v.\"FldValue\", v.\"Descr\" FROM \"CUFD\" c " +
				"LEFT JOIN \"UFD1\" v ON v.\"TableID\" = c.\"TableID\" AND v.\"FieldID\" = c.\"FieldID\" WHERE c.\"TableID\" = @t AND c.\"AliasID\" = @a ORDER BY v.\"IndexID\""))
			{
				cmd.Parameters.AddWithValue("@t", tableName);
				cmd.Parameters.AddWithValue("@a", fieldAlias);
				using (MySqlDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						linePosition = Convert.ToInt32(reader.GetValue(0));
						defaultValue = reader.IsDBNull(1) ? null : reader.GetString(1);
						if (!reader.IsDBNull(2))
							values[reader.GetString(2)] = reader.IsDBNull(3) ? "" : reader.GetString(3);
					}
				}
			}
			if (defaultValue != null)
				validValueIndex = values.Keys.ToList().IndexOf(defaultValue);
			return values;
		}
		#endregion

		#region Folders
		/// <summary>An image of SAP: a relative name is taken in the company's pictures folder.</summary>
		public static string PathGetFullSBOImagePath(Company company, string imageName)
		{
			return Path.IsPathRooted(imageName) ? imageName : Path.Combine(PathGetFullSBOBitMapDir(company), imageName);
		}

		/// <summary>The pictures folder of the company (general settings).</summary>
		public static string PathGetFullSBOBitMapDir(Company company)
		{
			return QueryFolder(company, "SELECT \"BitmapPath\" FROM \"OADP\"");
		}

		/// <summary>An image of the add-on, in its image folder under the company's extensions folder.</summary>
		public static string PathGetFullBxImagePath(Company company, string imageName)
		{
			return Path.Combine(company.GetCompanyService().GetPathAdmin().ExtensionsFolderPath ?? "", PathGetRelativeBxImagePath(imageName));
		}

		/// <summary>An image of the add-on relative to the add-on's folder.</summary>
		public static string PathGetRelativeBxImagePath(string imageName)
		{
			return Path.Combine(BxImageFolder, imageName);
		}

		private static string QueryFolder(Company company, string sql)
		{
			Recordset rs = (Recordset)company.GetBusinessObject(BoObjectTypes.BoRecordset);
			rs.DoQuery(sql);
			return rs.EoF ? "" : Convert.ToString(rs.Fields.Item(0).Value);
		}
		#endregion
	}
}
