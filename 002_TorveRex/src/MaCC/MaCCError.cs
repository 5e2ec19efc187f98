/*
 * Defines an exception type for cost calculation errors that carries only a message. It also
 * defines a list type of error items, each recording a severity level, message, product code and
 * line number.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlTypes;
using BxPPSDataSets;
using BxLibCore;
using BxLib;
using BxDALforADONET;
using BxDALInterfaces;
using System.Windows.Forms;
using BxPPSLocalization;
using BxPPS_BLL;
using System.Linq.Expressions;

namespace TorveRex.MaCC
{
    public class MaCCError : Exception
    {
        public MaCCError( string message ) : base( message )
        {
        }
    }

    public class MaCCErrorItem
    {
        public string ErrorMessage;
        public BxPPSDataSet.VVMRPErrorEntryTypeEnum Level;
        public string ProductCode;
        public int LineNumber;

        /// <summary>
        /// The level comes first and the message second, unlike the order of the fields.
        /// </summary>
        public MaCCErrorItem( BxPPSDataSet.VVMRPErrorEntryTypeEnum level, string error, string productCode, int lineNumber )
		{
            ErrorMessage = error;
            ProductCode = productCode;
            LineNumber = lineNumber;

            Level = level;
		}
    }

    public class MaCCErrorList : List<MaCCErrorItem>
    {
        public MaCCErrorList() : base()
        {
        }
    }
}
