// The framework's shared service DTOs: user queries, printing and mobile customization.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BxServiceCommon.Data
{
    #region User queries
    /// <summary>
    /// One typed argument carried as text: Name identifies it, and Type tells DeserializeValue how
    /// to rebuild Value.
    /// </summary>
    public class UserQueryNamedParameter
    {
        public string Name { get; set; }
        /// <summary>
        /// Type of Value: string, int, decimal, bool or datetime.
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// The value as text in invariant culture (decimal point notation).
        /// </summary>
        public string Value { get; set; }
    }

    public static class UserQueryNamedParameterUtil
    {
        /// <summary>
        /// Turns the parameter's text value into a value of its named type; a null value stays null.
        /// </summary>
        public static object DeserializeValue(UserQueryNamedParameter parameter)
        {
            // A null Value is returned before Type is checked, so a parameter with an unknown Type
            // but no value yields null instead of an exception.
            if (parameter.Value == null)
                return null;
            // Type is lowered in invariant culture, and a null Type counts as string, so "Decimal"
            // and "DECIMAL" both reach the decimal case.
            switch ((parameter.Type ?? "string").ToLowerInvariant())
            {
                case "string":
                    return parameter.Value;
                // NumberStyles.Integer allows surrounding spaces and a leading sign, so " -42 "
                // gives -42, while a group separator, as in "1,000", throws FormatException.
                case "int":
                    return int.Parse(parameter.Value, NumberStyles.Integer, CultureInfo.InvariantCulture);
                // NumberStyles.Number also accepts the invariant group separator and a decimal
                // point, so "1,234.5" becomes 1234.5m.
                case "decimal":
                    return decimal.Parse(parameter.Value, NumberStyles.Number, CultureInfo.InvariantCulture);
                // bool.Parse accepts only true or false, in any letter case; "1" or "yes" throws
                // FormatException.
                case "bool":
                    return bool.Parse(parameter.Value);
                // With RoundtripKind, a trailing Z gives a Utc DateTime and text without a zone
                // gives Unspecified.
                case "datetime":
                    return DateTime.Parse(parameter.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                // Any other type name, such as "double", fails here, and the message includes the
                // parameter's Name.
                default:
                    throw new ArgumentException("Unknown type '" + parameter.Type + "' of user query parameter " + parameter.Name);
            }
        }
    }

    /// <summary>
    /// Names a user query and the arguments to run it with; NamedParameters reuses the typed text
    /// form of UserQueryNamedParameter.
    /// </summary>
    public class UserQueryRequest
    {
        public string UserQueryID { get; set; }
        public List<UserQueryNamedParameter> NamedParameters { get; set; }
    }

    /// <summary>
    /// Every row value is a string, so this header is the only place in the result where column
    /// types appear.
    /// </summary>
    public class UQResultRowHeader
    {
        public List<string> ColumnNames { get; set; }
        public List<string> ColumnTypes { get; set; }
    }

    public class UQResultRow
    {
        public List<string> Values { get; set; }
    }

    public class UserQueryResults
    {
        public UQResultRowHeader Header { get; set; }
        public List<UQResultRow> Rows { get; set; }
    }
    #endregion

    #region Printing
    /// <summary>
    /// Sent as the POST body of the Print action and handed to the business layer unchanged;
    /// PrintParameters use the same typed text form as user query parameters.
    /// </summary>
    public class UserPrintingRequest
    {
        public string LayoutName { get; set; }
        public string PrinterName { get; set; }
        public int Copies { get; set; }
        public List<UserQueryNamedParameter> PrintParameters { get; set; }
    }

    /// <summary>
    /// Has no members, so the Print action answers with an empty JSON object.
    /// </summary>
    public class UserPrintingResults
    {
    }
    #endregion

    #region Customization
    public class CustomizationData
    {
        public string MobileProgramID { get; set; }
        public List<CustomScreenField> ScreenFields { get; set; }
        /// <summary>
        /// Names of the user queries of the mobile program (those starting with "MobileProgramID_").
        /// </summary>
        public List<string> UserQueries { get; set; }
        public List<CustomSortingMethod> CustomSortingMethods { get; set; }
    }

    /// <summary>
    /// The bool? flags can be null as well as true or false, while EditSize, an int, is 0 when not
    /// sent.
    /// </summary>
    public class CustomScreenField
    {
        public string Screen { get; set; }
        public string Label { get; set; }
        public string FieldName { get; set; }
        public string FieldType { get; set; }
        public string FieldDisplayType { get; set; }
        public string FolderName { get; set; }
        public bool? IsOnExternalForm { get; set; }
        public bool? Visible { get; set; }
        public bool? ReadOnly { get; set; }
        public bool? DataRepeater { get; set; }
        public bool? IsProtected { get; set; }
        public int EditSize { get; set; }
    }

    /// <summary>
    /// Up to four sort fields share one IsAscending flag, so the sort direction cannot differ
    /// between them.
    /// </summary>
    public class CustomSortingMethod
    {
        public string Module { get; set; }
        public string Screen { get; set; }
        public string DataRepeater { get; set; }
        public int Index { get; set; }
        public string Description { get; set; }
        public string Field1 { get; set; }
        public string Field2 { get; set; }
        public string Field3 { get; set; }
        public string Field4 { get; set; }
        public bool IsAscending { get; set; }
    }

    public class CustomFieldDefintion
    {
        public string Table { get; set; }
        public string Field { get; set; }
        public string Description { get; set; }
        public int EditSize { get; set; }
        public List<CustomValidValue> ValidValues { get; set; }

        /// <summary>
        /// ValidValues starts as an empty list, so code that builds a definition can add values
        /// without a null check.
        /// </summary>
        public CustomFieldDefintion()
        {
            ValidValues = new List<CustomValidValue>();
        }
    }

    public class CustomValidValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
    #endregion
}
