/*
 * Serves attendance bookings, along with a few production helpers: open material item codes,
 * marking order recommendations, and goods receipts posted through the DAL. Every method that
 * reaches the database gets a DAL module and opens its own transaction. It commits on success, and
 * on any exception it rolls back and rethrows a new Exception that keeps the message and wraps the
 * original. Booking times are stored as 14-digit yyyyMMddHHmmss strings and converted by the
 * helper methods further down. The error report builds on the parameter query, the signature
 * generator and the look-back query for the previous booking.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Returns each item code once, for production order lines that still have quantity left to
        /// issue. Phantom items are excluded. The list order is whatever the database returns,
        /// because the SQL has no ORDER BY.
        /// </summary>
        public virtual List<string> GetItemCodeListFromProductionOrderLinesSkipPhantoms(BxDBConnectionParams session)
        {
            using (var tr = StartADONETTransaction(GetDALModule(), session))
            {
                try
                {
                    List<string> list = new List<string>();

                    // The comma joins are filtered in the WHERE clause. A line qualifies only if
                    // PlannedQty minus IssuedQty is above zero, its order has status P or R, its
                    // item has Phantom = 'N', and U_BXPRowTy is 0 or 1.
                    string sql = "SELECT DISTINCT WOR1.ItemCode FROM WOR1, OWOR, OITM WHERE OITM.ItemCode = WOR1.ItemCode  AND OITM.Phantom = 'N' AND WOR1.DocEntry = OWOR.DocEntry AND (WOR1.PlannedQty - WOR1.IssuedQty) > 0 AND (OWOR.Status = 'P' OR OWOR.Status = 'R') AND (WOR1.U_BXPRowTy = 0 OR WOR1.U_BXPRowTy = 1) ";

                    using (TxISQLRecordset rs = tr.GetRecordset(sql))
                    {
                        // The cursor is advanced manually until EoF. Each pass reads ItemCode and
                        // then moves on, so leaving out MoveNext would loop forever on the first
                        // row.
                        while (!rs.EoF)
                        {
                            list.Add(rs.GetFieldString("ItemCode"));
                            rs.MoveNext();
                        }
                    }
                    tr.Commit();
                    return list;
                }
                catch (Exception ex)
                {
                    tr.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Sets Status to "D" on every OrderRecommendation row whose DocEntry is in the list, in
        /// one UPDATE statement inside a writable transaction.
        /// </summary>
        public virtual void OrderRecommendationUpdateStatusToDelete(BxDBConnectionParams session, List<int> orderRecommendationDocEntryList)
        {
            using (var module = GetDALModule())
            {
                using (var tr = StartADONETTransaction(module, session))
                {
                    try
                    {
                        //検索条件を作成
                        string sql = "UPDATE "
                            + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.OrderRecommendation)
                            + " SET "
                            + BxCoreUtility.ClauseEQForUpdate(BxPPSDataSet.Me.OrderRecommendation.StatusColumn, "D")
                            + " WHERE "
                            + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.OrderRecommendation.DocEntryColumn, orderRecommendationDocEntryList);
                        // Opening the recordset runs the UPDATE. The empty using block only makes
                        // sure the recordset is disposed before the commit.
                        using (tr.GetRecordset(sql))
                        {
                        }
                        tr.Commit();

                    }
                    catch (Exception ex)
                    {
                        tr.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Hands the whole receipt to the DAL inside one SAP DI transaction. If the DAL call
        /// returns without throwing, the transaction is committed. When throwExceptionOnError is
        /// false, any error text reported through errorMessage does not stop that commit.
        /// </summary>
        public virtual void GoodsReceipt(BxDBConnectionParams session, BxPPSDataSet.ReceiptFromProductionLineRequestDataTable lines,
            BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches,
            BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations, int puODocNum, DateTime docDate, string ref2,
            string comments, string journalMemo,
            bool throwExceptionOnError, out string errorMessage, int documentNumberingSeries)
        {
            errorMessage = "";
         
            using (var module = GetDALModule())
            {
                using (var tr = StartSBODITransaction(module, session))
                {
                    try
                    {
                        module.GoodsReceipt(tr, lines, serialsBatches, binLocations, puODocNum, docDate, ref2, comments,
                                journalMemo,
                                throwExceptionOnError, out errorMessage, documentNumberingSeries);
                        tr.Commit();
                    }
                    catch (Exception ex)
                    {
                        tr.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Same as the overload above, but it also passes a PDC transaction type, and errorMessage
        /// goes to the DAL by ref instead of out.
        /// </summary>
        public virtual void GoodsReceipt(BxDBConnectionParams session, BxPPSDataSet.ReceiptFromProductionLineRequestDataTable lines,
            BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches,
            BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations,int puODocNum, DateTime docDate, string ref2,
            string comments, string journalMemo,
            bool throwExceptionOnError, out string errorMessage, int documentNumberingSeries, BxPPSDataSet.VVPDCTransactionTypeEnum pdcTransactionType)
        {
            // Passing by ref needs a value that is already assigned, so the message starts empty
            // and the DAL may overwrite it.
            errorMessage = "";
            using (var module = GetDALModule())
            {
                using (var tr = StartSBODITransaction(module, session))
                {
                    try
                    {
                        module.GoodsReceipt(tr, lines, serialsBatches, binLocations, puODocNum, docDate, ref2, comments,
                                journalMemo,
                                throwExceptionOnError, ref errorMessage, documentNumberingSeries, pdcTransactionType);
                        tr.Commit();
                    }
                    catch (Exception ex)
                    {
                        tr.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Returns every department, sorted by the Name column.
        /// </summary>
        public BxPPSDataSet.DepartmentsDataTable DepartmentsQueryAll(BxDBConnectionParams session)
        {
            using (var module = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tr = StartADONETReadOnlyTransaction(module, session))
                {
                    try
                    {
                        BxPPSDataSet.DepartmentsDataTable it = tr.QueryDataTable<BxPPSDataSet.DepartmentsDataTable>(null, BxPPSDataSet.Me.Departments.NameColumn.ColumnName);
                        tr.Commit();
                        return it;
                    }
                    catch (Exception ex)
                    {
                        tr.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a WHERE clause from the optional criteria and joins the parts with AND. It runs
        /// the query and then fills the display fields of each row from in-memory employee,
        /// department and absence-reason tables. All three tables are loaded in full before any
        /// filtering.
        /// </summary>
        public BxPPSDataSet.AttendanceLogDataTable AttendanceLogQueryByParameters(BxDBConnectionParams session, int employeeID, int department, DateTime dateFrom, DateTime dateTo, bool skipCanceledLines)
        {
            using (var module = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tr = StartADONETReadOnlyTransaction(module, session))
                {
                    try
                    {
                        BxPPSDataSet.EmployeesDataTable dtEmployees = tr.QueryDataTable<BxPPSDataSet.EmployeesDataTable>(null, null);
                        BxPPSDataSet.AbsenceReasonsDataTable dtAbsenceReasons = tr.QueryDataTable<BxPPSDataSet.AbsenceReasonsDataTable>(null, null);
                        BxPPSDataSet.DepartmentsDataTable dtDepartments = tr.QueryDataTable<BxPPSDataSet.DepartmentsDataTable>(null, null);

                        string selectedEmpsClause = "";
                        // int.MinValue means no department filter. Any other value is turned into
                        // the list of employees that belong to that department.
                        if (department != int.MinValue)
                        {
                            List<int> selectedEmps = new List<int>();
                            foreach (BxPPSDataSet.EmployeesRow row in dtEmployees)
                            {
                                if (row.DepartmentSBO == department)
                                    selectedEmps.Add(row.EmployeeIDSBO);
                            }
                            // A department with no employees gets an always-false clause. The
                            // result is then empty instead of ignoring the department and
                            // returning every employee.
                            if (selectedEmps.Count != 0)
                                selectedEmpsClause = BxCoreUtility.ClauseIN<int>(BxPPSDataSet.Me.AttendanceLog.EmployeeIDColumn, selectedEmps);
                            else
                                selectedEmpsClause = " 1 = 2";
                        }

                        string whereClause = "";
                        if (!BxCoreUtility.IsEmpty(employeeID))
                            whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.AttendanceLog.EmployeeIDColumn, employeeID);
                        // The date bounds filter on TimeStampOriginal and use the day portion
                        // only. The time stamps are fixed-width 14-digit strings, so comparing the
                        // strings orders them in time.
                        if (!BxCoreUtility.IsEmpty(dateFrom))
                            whereClause += (whereClause == "" ? "" : " AND ") + BxCoreUtility.ClauseGE(BxPPSDataSet.Me.AttendanceLog.TimeStampOriginalColumn,
                                                                AttendanceLogDateTimeToTimeStamp(dateFrom.Date));
                        // The upper bound is midnight of the day after dateTo, and it is
                        // exclusive. A booking at 23:59:59 on the dateTo day is therefore still
                        // included.
                        if (!BxCoreUtility.IsEmpty(dateTo))
                            whereClause += (whereClause == "" ? "" : " AND ") + BxCoreUtility.ClauseLT(BxPPSDataSet.Me.AttendanceLog.TimeStampOriginalColumn,
                                AttendanceLogDateTimeToTimeStamp(dateTo.Date.AddDays(1)));
                        if (!BxCoreUtility.IsEmpty(selectedEmpsClause))
                            whereClause += (whereClause == "" ? "" : " AND ") + selectedEmpsClause;

                        if (skipCanceledLines)
                            whereClause += (whereClause == "" ? "" : " AND ") + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.AttendanceLog.CanceledColumn, "N");

                        // When no criteria were given, a null filter is passed and the query
                        // returns every booking.
                        if (whereClause == "")
                            whereClause = null;

                        // The sort is by the current TimeStamp, while the date filter used
                        // TimeStampOriginal. The two can differ when a booking was edited.
                        string sortClause = BxPPSDataSet.Me.AttendanceLog.TimeStampColumn.ColumnName;
                        BxPPSDataSet.AttendanceLogDataTable it = tr.QueryDataTable<BxPPSDataSet.AttendanceLogDataTable>(whereClause, sortClause);

                        // The transaction is committed before the loop. The enrichment below only
                        // reads the tables already loaded and writes to the returned rows.
                        tr.Commit();

                        foreach (BxPPSDataSet.AttendanceLogRow row in it)
                        {
                            // Both the current time stamp and the original one are split into a
                            // date and an hh:mm:ss string. ParseExact throws if a stored stamp is
                            // not exactly 14 digits, and the catch below then rolls back a
                            // transaction that is already committed.
                            DateTime dtTimeStamp = AttendanceLogTimeStampToDateTime(row.TimeStamp);
                            row.PostingDateTrans = dtTimeStamp.Date;
                            row.PostingTimeTrans = AttendanceLogDateTimeToTimeString(dtTimeStamp);
                            dtTimeStamp = AttendanceLogTimeStampToDateTime(row.TimeStampOriginal);
                            row.OriginalPostingDateTrans = dtTimeStamp.Date;
                            row.OriginalPostingTimeTrans = AttendanceLogDateTimeToTimeString(dtTimeStamp);
                            // Each lookup is optional. An unknown employee, department or reason
                            // leaves the matching name field unset instead of failing.
                            BxPPSDataSet.EmployeesRow empRow = dtEmployees.FindByempID(row.EmployeeID);
                            if (empRow != null)
                            {
                                row.EmployeeNameTrans = BxDALforSBODIAPI.BxUtility.ConcatenateFullName(empRow.FirstNameSBO, empRow.MiddleNameSBO, empRow.LastNameSBO, 
                                    BxDALforSBODIAPI.BxUtility.GetSAPLangForString(tr.DBConnectionParams.Language));
                                BxPPSDataSet.DepartmentsRow depRow = dtDepartments.FindByCode(empRow.DepartmentSBO);
                                if (depRow != null)
                                    row.DepartmentNameTrans = depRow.NameSBO;
                            }
                            BxPPSDataSet.AbsenceReasonsRow reasonRow = dtAbsenceReasons.FindByCode(row.ReasonCode);
                            if (reasonRow != null)
                                row.ReasonNameTrans = reasonRow.Reason;
                        }

                        return it;
                    }
                    catch (Exception ex)
                    {
                        tr.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }


        /// <summary>
        /// Returns the booking with the given Code, or null if there is none. Only the first row is
        /// used if the query returns several.
        /// </summary>
        public BxPPSDataSet.AttendanceLogRow AttendanceLogGetByKey(BxDBConnectionParams session, string code)
        {
            using (var module = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tr = StartADONETReadOnlyTransaction(module, session))
                {
                    try
                    {
                        BxPPSDataSet.AttendanceLogDataTable it = tr.QueryDataTable<BxPPSDataSet.AttendanceLogDataTable>(BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.AttendanceLog.CodeColumn, code), null);
                        tr.Commit();
                        if (it.Count == 0)
                            return null;
                        return it[0];
                    }
                    catch (Exception ex)
                    {
                        tr.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a lowercase hex MD5 digest over a fixed concatenation of the row's fields. The
        /// error report compares it with the stored IntegritySignature, so any change to the field
        /// order or formatting makes every existing row look corrupted.
        /// </summary>
        public string AttendanceLogGenerateSignature(BxPPSDataSet.AttendanceLogRow row)
        {
            // The fields are appended with no separators, and null optional fields are skipped
            // entirely. AdminTime contributes its SBO internal integer form, and TimeStamp is
            // always appended last.
            string toSign = BxCoreUtility.BoolToString(row.Action);

            if (!row.IsErrorTextNull())
                toSign += row.ErrorText;

            toSign += BxCoreUtility.BoolToString(row.AddedByAdministrator);

            if (!row.IsEmployeeCardCodeNull())
                toSign += row.EmployeeCardCode;
            if (!row.IsErrorCodeNull())
                toSign += BxCoreUtility.ToString(row.ErrorCode);
            toSign += BxCoreUtility.ToString(row.Canceled);
            toSign += BxCoreUtility.ToString(row.EmployeeID);
            if (!row.IsReasonCodeNull())
                toSign += row.ReasonCode;
            if (!row.IsAdministratorUserNull())
                toSign += row.AdministratorUser;
            if (!row.IsAdminDateNull())
                toSign += BxCoreUtility.ToString(row.AdminDate);
            if (!row.IsAdminTimeNull())
                toSign += row.AdminTime.SBOInternalFormatInteger;
            toSign += row.TimeStamp;


            // Encoding.Unicode gives little-endian UTF-16. The loop swaps each byte pair and puts
            // the FE FF marker in front, which yields big-endian UTF-16 with a byte-order mark.
            // For example, "A" becomes FE FF 00 41. The loop runs over the string length because
            // each char is one UTF-16 code unit, or two bytes.
            byte[] uniCodeBytes = Encoding.Unicode.GetBytes(toSign);
            byte[] bytes = new byte[uniCodeBytes.Length + 2];
            bytes[0] = 0xfe;
            bytes[1] = 0xff;

            for (int i = 0; i < toSign.Length; i++)
            {
                bytes[i * 2 + 2] = uniCodeBytes[i * 2 + 1];
                bytes[i * 2 + 3] = uniCodeBytes[i * 2];
            }


            // MD5 always produces 16 bytes, so the returned string always has 32 hex characters.
            byte[] hash = new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(bytes);

            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                builder.Append(hash[i].ToString("x2"));
            }

            return builder.ToString();
        }

        public void AttendanceLogUpdate(BxDBConnectionParams session, BxPPSDataSet.AttendanceLogDataTable table)
        {
            using (var module = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tr = StartADONETTransaction(module, session))
                {
                    try
                    {
                        tr.UpdateUserTable<BxPPSDataSet.AttendanceLogDataTable>(table);
                        tr.Commit();
                    }
                    catch (Exception ex)
                    {
                        tr.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        public BxPPSDataSet.AbsenceReasonsDataTable AbsenceReasonsQueryAll(BxDBConnectionParams session)
        {
            using (var module = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tr = StartADONETReadOnlyTransaction(module, session))
                {
                    try
                    {
                        BxPPSDataSet.AbsenceReasonsDataTable it = tr.QueryDataTable<BxPPSDataSet.AbsenceReasonsDataTable>(null, BxPPSDataSet.Me.AbsenceReasons.ReasonColumn.ColumnName);
                        tr.Commit();
                        return it;
                    }
                    catch (Exception ex)
                    {
                        tr.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        public BxPPSDataSet.AbsenceReasonsRow AbsenceReasonsGetByCode(BxDBConnectionParams session, string code)
        {
            using (var module = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tr = StartADONETReadOnlyTransaction(module, session))
                {
                    try
                    {
                        BxPPSDataSet.AbsenceReasonsDataTable it = tr.QueryDataTable<BxPPSDataSet.AbsenceReasonsDataTable>(
                            BxModuleBase.ClauseEQ(BxPPSDataSet.Me.AbsenceReasons.CodeColumn, code), null);
                        tr.Commit();
                        if (it.Count == 0)
                            return null;
                        return it[0];
                    }
                    catch (Exception ex)
                    {
                        tr.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Formats a date and time as the 14-digit stamp used by the attendance table. For example,
        /// 14:05:09 ends the stamp in 140509.
        /// </summary>
        public string AttendanceLogDateTimeToTimeStamp(DateTime dateTime)
        {
            return dateTime.ToString("yyyyMMddHHmmss");
        }

        /// <summary>
        /// Reverses AttendanceLogDateTimeToTimeStamp. Input that is not exactly 14 digits in that
        /// layout throws FormatException.
        /// </summary>
        public DateTime AttendanceLogTimeStampToDateTime(string timeStamp)
        {
            return DateTime.ParseExact(timeStamp, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Pads each part to two digits, so 9:05:03 becomes "09:05:03". Fractions of a second are
        /// dropped.
        /// </summary>
        public string AttendanceLogDateTimeToTimeString(DateTime time)
        {
            return time.Hour.ToString("D2") + ":" + time.Minute.ToString("D2") + ":" + time.Second.ToString("D2");
        }

        /// <summary>
        /// Finds the employee's most recent booking that is not canceled and lies strictly before
        /// dateTime, compared to the second. Returns null if there is none.
        /// </summary>
        public BxPPSDataSet.AttendanceLogRow AttendanceLogGetByBefore(BxDBConnectionParams session, int employeeID, DateTime dateTime)
        {
            using (var module = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tr = StartADONETReadOnlyTransaction(module, session))
                {
                    try
                    {
                        string whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.AttendanceLog.CanceledColumn, "N")
                            + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.AttendanceLog.EmployeeIDColumn, employeeID)
                            + " AND " + BxCoreUtility.ClauseLT(BxPPSDataSet.Me.AttendanceLog.TimeStampColumn, AttendanceLogDateTimeToTimeStamp(dateTime));
                        // Sorting descending puts the latest earlier booking first, and only that
                        // first row is used.
                        string sortClause = BxPPSDataSet.Me.AttendanceLog.TimeStampColumn.ColumnName + " DESC ";
                        BxPPSDataSet.AttendanceLogDataTable it = tr.QueryDataTable<BxPPSDataSet.AttendanceLogDataTable>(whereClause, sortClause, 1);
                        tr.Commit();
                        if (it.Count == 0)
                            return null;
                        return it[0];
                    }
                    catch (Exception ex)
                    {
                        tr.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of AttendanceLogGetByBefore. It returns the earliest booking that is not canceled
        /// and lies strictly after dateTime, using an ascending sort.
        /// </summary>
        public BxPPSDataSet.AttendanceLogRow AttendanceLogGetByAfter(BxDBConnectionParams session, int employeeID, DateTime dateTime)
        {
            using (var module = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tr = StartADONETReadOnlyTransaction(module, session))
                {
                    try
                    {
                        string whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.AttendanceLog.CanceledColumn, "N")
                            + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.AttendanceLog.EmployeeIDColumn, employeeID)
                            + " AND " + BxCoreUtility.ClauseGT(BxPPSDataSet.Me.AttendanceLog.TimeStampColumn, AttendanceLogDateTimeToTimeStamp(dateTime));
                        string sortClause = BxPPSDataSet.Me.AttendanceLog.TimeStampColumn.ColumnName;
                        BxPPSDataSet.AttendanceLogDataTable it = tr.QueryDataTable<BxPPSDataSet.AttendanceLogDataTable>(whereClause, sortClause, 1);
                        tr.Commit();
                        if (it.Count == 0)
                            return null;
                        return it[0];
                    }
                    catch (Exception ex)
                    {
                        tr.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true with a plan only when an employee is found by badge ID. The plan comes from
        /// the first source that applies: the employee's resource record, then the employee's own
        /// ShiftPlan, then defaultPlan. If none applies, or no employee is found, it returns false
        /// and a null plan.
        /// </summary>
        public bool AttendanceLogIsEmployeeCanBook(BxDBConnectionParams session, int employeeID, string defaultPlan, out string attendancePlan)
        {
            BxPPSDataSet.EmployeesRow emp = EmployeeGetByBadgeID(session, employeeID);
            if (emp != null)
            {
                // An existing resource record wins even when its ShiftModel is empty, because its
                // value is not checked.
                BxPPSDataSet.EmpResourceRow res = EmployeeResourcesGetByEmployee(session, employeeID);
                if (res != null)
                {
                    attendancePlan = res.ShiftModel;
                    return true;
                }
                if (!BxCoreUtility.IsEmpty(emp.ShiftPlan))
                {
                    attendancePlan = emp.ShiftPlan;
                    return true;
                }
                if (!BxCoreUtility.IsEmpty(defaultPlan))
                {
                    attendancePlan = defaultPlan;
                    return true;
                }
            }
            attendancePlan = null;
            return false;
        }

        public BxPPSDataSet.EmpResourceRow EmployeeResourcesGetByEmployee(BxDBConnectionParams session, int employeeID)
        {
            using (var module = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tr = StartADONETReadOnlyTransaction(module, session))
                {
                    try
                    {
                        BxPPSDataSet.EmpResourceDataTable it = tr.QueryDataTable<BxPPSDataSet.EmpResourceDataTable>(
                            BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.EmpResource.EmployeeIDColumn, employeeID), null);
                        tr.Commit();
                        if (it.Count == 0)
                            return null;
                        return it[0];
                    }
                    catch (Exception ex)
                    {
                        tr.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value of the named OHEM column for the employee. When no column name is
        /// given, it returns the employee ID as text without touching the database.
        /// </summary>
        public string EmployeeGetCardCode(BxDBConnectionParams session, int employeeID, string cardCodeField)
        {
            if (BxCoreUtility.IsEmpty(cardCodeField))
                return employeeID.ToString();
            else
            {
                using (var module = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
                {
                    using (var tr = StartADONETReadOnlyTransaction(module, session))
                    {
                        try
                        {
                            // The column name is put into the SQL text, so it must look like an
                            // identifier: a letter or underscore first, then letters, digits or
                            // underscores. Anything else throws an ArgumentException, which the
                            // catch below rewraps with the same message.
                            if (!Regex.IsMatch(cardCodeField, @"^[A-Za-z_][A-Za-z0-9_]*$"))
                                throw new ArgumentException("Invalid card code field name.", "cardCodeField");
                            string ret = "";
                            // The value is read from the recordset as soon as it opens, without an
                            // EoF check. Which row is read when several match depends on the
                            // recordset.
                            using (var rs = tr.GetRecordset(String.Format("SELECT {0} rf FROM OHEM WHERE empID = {1}", cardCodeField, employeeID)))
                            {
                                ret = rs.GetFieldValue("rf").ToString();
                            }
                            tr.Commit();
                            return ret;
                        }
                        catch (Exception ex)
                        {
                            tr.Rollback();
                            throw new Exception(ex.Message, ex);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Numbers the new booking as the current highest Code plus one, sets Code and Name to that
        /// value, and inserts the row. The lookup of the highest code and the insert share one
        /// transaction.
        /// </summary>
        public void AttendanceLogInsert(BxDBConnectionParams session, BxPPSDataSet.AttendanceLogRow row)
        {
            using (BxPPSDALModules.BxPPSDALModule module = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxDALInterfaces.BxIADONETTransaction tr = StartADONETTransaction(module, session))
                {
                    try
                    {
                        string code = "";
                        // Codes are left-padded to 8 characters with zeros, so the string MAX
                        // gives the numeric maximum. For example, "9" and "10" become "00000009"
                        // and "00000010", the maximum is 10, and the new code is "11". HANA uses
                        // lpad, and other databases use RIGHT with REPLICATE.
                        string cmd = BxCoreUtility.DBTYPE_HANA
                            ? "SELECT MAX(lpad(Code, " + 8 + ", '0'))"
                            : "SELECT Max(RIGHT(REPLICATE('0', " + 8 + ") + Code, " + 8 + "))";
                        cmd = cmd + " AS rf FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.AttendanceLog);
                        using (BxDALInterfaces.TxISQLRecordset rs = tr.GetRecordset(cmd))
                        {
                            // If reading the result fails, the exception is discarded and code
                            // stays empty, so numbering falls back to starting at zero.
                            try
                            {
                                code = rs.GetFieldValue("rf").ToString();
                            }
                            catch (Exception)
                            {
                            }
                        }
                        // An empty table gives an empty maximum, and the first code becomes "0".
                        // Otherwise the padded maximum is parsed, which drops the leading zeros,
                        // and then incremented.
                        if (BxCoreUtility.IsEmpty(code))
                            code = "0";
                        else
                            code = String.Format("{0}", int.Parse(code) + 1);
                        row.Code = row.Name = code;
                        tr.InsertDataRow(row);
                        tr.Commit();
                    }
                    catch (Exception ex)
                    {
                        tr.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Returns only the bookings that fail a check, copied into a new table with ErrorKind set.
        /// Canceled bookings are never examined. A row fails if its signature does not match, or if
        /// it has the same Action as the employee's previous booking.
        /// </summary>
        public BxPPSDataSet.AttendanceLogDataTable AttendanceLogQueryForErrorReport(BxDBConnectionParams session, int employeeID, int department, DateTime dateFrom, DateTime dateTo)
        {
            // The outer list is keyed by employee ID and the inner list by TimeStamp plus Code.
            // The output is therefore ordered by employee ascending, and within each employee by
            // time.
            SortedList<int, SortedList<string, BxPPSDataSet.AttendanceLogRow>> toPrint = new SortedList<int, SortedList<string, BxPPSDataSet.AttendanceLogRow>>();
            // Holds the last row seen for each employee during the scan. Because the query sorts
            // by TimeStamp, this is that employee's previous booking in time order.
            Dictionary<int, BxPPSDataSet.AttendanceLogRow> previous = new Dictionary<int, BxPPSDataSet.AttendanceLogRow>();

            BxPPSDataSet.AttendanceLogDataTable it = AttendanceLogQueryByParameters(session, employeeID, department, dateFrom, dateTo, true);
            foreach (BxPPSDataSet.AttendanceLogRow row in it)
            {
                bool hasError = false;
                // A signature mismatch marks the row as corrupted, and the direction check is
                // skipped for that row.
                if (row.IntegritySignature != AttendanceLogGenerateSignature(row))
                {
                    hasError = true;
                    row.ErrorKind = BxPPSLocalization.L.RowIsCorrupted;
                }
                if (!hasError)
                {
                    BxPPSDataSet.AttendanceLogRow prevRow = null;
                    if (previous.ContainsKey(row.EmployeeID))
                    {
                        prevRow = previous[row.EmployeeID];
                    }
                    else
                    {
                        // For an employee's first row in the result, the previous booking is
                        // fetched from the database before that row's time stamp. A booking just
                        // before dateFrom therefore still counts. Its Canceled filter matches the
                        // rows scanned here.
                        prevRow = AttendanceLogGetByBefore(session, row.EmployeeID, AttendanceLogTimeStampToDateTime(row.TimeStamp));
                    }
                    if (prevRow != null)
                    {
                        // Two bookings in a row with the same Action count as a duplicate in the
                        // same direction. For example, two check-ins with no check-out between
                        // them flag the second one.
                        if (prevRow.Action == row.Action)
                        {
                            hasError = true;
                            row.ErrorKind = BxPPSLocalization.L.DuplicatedBookingInIndenticalDirection;
                        }
                    }
                }
                if (hasError)
                {
                    if (!toPrint.ContainsKey(row.EmployeeID))
                        toPrint.Add(row.EmployeeID, new SortedList<string, BxPPSDataSet.AttendanceLogRow>());
                    // Two flagged rows of one employee with the same TimeStamp and Code would
                    // produce the same key, and SortedList.Add throws on a duplicate key.
                    toPrint[row.EmployeeID].Add(row.TimeStamp + row.Code, row);
                }
                // Every row becomes the employee's new previous booking, including flagged ones.
                // After a corrupted row, the next row is therefore compared against the corrupted
                // row.
                if (!previous.ContainsKey(row.EmployeeID))
                    previous.Add(row.EmployeeID, row);
                else
                    previous[row.EmployeeID] = row;
            }
            // ImportRow copies each flagged row into a fresh table, together with ErrorKind and
            // the display fields that the parameter query filled in.
            BxPPSDataSet.AttendanceLogDataTable ret = BxPPSDataSet.Me.NewAttendanceLogDataTable();
            foreach (KeyValuePair<int, SortedList<string, BxPPSDataSet.AttendanceLogRow>> pair in toPrint)
            {
                foreach (KeyValuePair<string, BxPPSDataSet.AttendanceLogRow> pairInt in pair.Value)
                {
                    ret.ImportRow(pairInt.Value);
                }
            }
            return ret;
        }
    }
}
