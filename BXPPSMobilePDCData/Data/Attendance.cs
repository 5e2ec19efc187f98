// The Mobile PDC DTOs of attendance (PTM), quality control, suppliers and the work-center journal and tickets.
using System;
using System.Collections.Generic;

namespace BXPPSMobilePDCData
{
    #region Attendance (PTM)
    /// <summary>
    /// Sent as the PUT body of PerfomLoginOrLogout and returned by GetEmployeeLastPTMRecord, so one
    /// shape serves both the booking and the lookup of the last record.
    /// </summary>
    public class PTMRecord
    {
        /// <summary>
        /// The attendance log action (login or logout).
        /// </summary>
        public bool Action { get; set; }
        /// <summary>
        /// Date and Time arrive as two fields, a DateTime and a TimeSpan, the same split the
        /// booking, journal and ticket types use.
        /// </summary>
        public DateTime Date { get; set; }
        public TimeSpan Time { get; set; }
        public int EmployeeID { get; set; }
        public string ReasonCode { get; set; }
        public string ReasonName { get; set; }
    }

    /// <summary>
    /// One entry of the list that QueryPTMLog returns for an employee; both the start and the end
    /// are split into a date and a TimeSpan.
    /// </summary>
    public class PTMLog
    {
        public DateTime Date { get; set; }
        public DateTime StartDate { get; set; }
        public TimeSpan StartTime { get; set; }
        public DateTime EndDate { get; set; }
        public TimeSpan EndTime { get; set; }
        public decimal BreakTime { get; set; }
        public decimal JobTime { get; set; }
        public decimal WorkingTime { get; set; }
        public bool IsWorkingDay { get; set; }
        public string InfoText1 { get; set; }
        public string InfoText2 { get; set; }
    }

    /// <summary>
    /// The shape returned by GetReason and, as a list, by QueryAllReasons.
    /// </summary>
    public class Reason
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
    #endregion

    #region Quality control
    /// <summary>
    /// Returned as a list by QueryOperationsToQC; it holds the in-house fields (employee, work
    /// center) and the delivery and supplier fields next to the IsInhouse flag, matching the two
    /// kinds of check that QCJournalHead describes.
    /// </summary>
    public class OperationToQC
    {
        /// <summary>
        /// Production order numbers are ints here, whereas Operation and PDCBooking carry them as
        /// strings.
        /// </summary>
        public int ProductionOrderDocEntry { get; set; }
        public int ProductionOrderDocNum { get; set; }
        public int ProductionOrderOperationLineNum { get; set; }
        public string OperationCode { get; set; }
        public string OperationName { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string WorkCenterCode { get; set; }
        public string WorkCenterName { get; set; }
        public bool IsInhouse { get; set; }
        public decimal PlannedQuantity { get; set; }
        public decimal OpenQuantity { get; set; }
        public PDCPostingCodes PostingCode { get; set; }
        public DateTime DocDate { get; set; }
        public TimeSpan DocTime { get; set; }
        /// <summary>
        /// Serialized as EmployeeId, unlike the EmployeeID of the other types; this matters to
        /// clients that match JSON names case-sensitively.
        /// </summary>
        public int EmployeeId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int DeliveryDocEntry { get; set; }
        public int DeliveryDocNum { get; set; }
        public string SupplierCode { get; set; }
        public string SupplierName { get; set; }
    }

    /// <summary>
    /// Returned by QueryOperationParameters and also the element type of QCJournalHead.Parameters,
    /// so the same shape goes out to the terminal and comes back in a QC journal.
    /// </summary>
    public class OperationParameter
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Line { get; set; }
        public OperationParameterType Type { get; set; }
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
        public decimal Value { get; set; }
        public List<OperationParameterValidValue> ValidValues { get; set; }
    }

    public class OperationParameterValidValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// A QC check: in-house (employee and work center) or of a supplier delivery, with its parameter values.
    /// </summary>
    public class QCJournalHead
    {
        /// <summary>
        /// This is the PUT body of PostQCParameterJournals, which returns nothing, so errors reach
        /// the client only as failed requests.
        /// </summary>
        public bool IsInhouse { get; set; }
        public int EmployeeID { get; set; }
        public string WorkCenterCode { get; set; }
        public int DeliveryDocEntry { get; set; }
        public int InspectorID { get; set; }
        public string OperationID { get; set; }
        public string OperationCode { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// Uses the same QCResult enum that GetCheckedQuantityOfOperation takes from the query
        /// string.
        /// </summary>
        public QCResult Result { get; set; }
        public List<OperationParameter> Parameters { get; set; }
    }

    public class BusinessPartner
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// DocDate and DueDate are full DateTime values with no separate TimeSpan field, unlike the PTM
    /// and booking types.
    /// </summary>
    public class Delivery
    {
        public int DocEntry { get; set; }
        public int DocNumber { get; set; }
        public DateTime DocDate { get; set; }
        public DateTime DueDate { get; set; }
        public string CardCode { get; set; }
        public decimal Quantity { get; set; }
    }
    #endregion

    #region Work-center journal and tickets
    /// <summary>
    /// Read as a list by QueryWCJItems and written through a single POST to CreateOrUpdateWCJItem,
    /// which returns nothing.
    /// </summary>
    public class WCJItem
    {
        public string Code { get; set; }
        public DateTime Date { get; set; }
        public TimeSpan Time { get; set; }
        public int EmployeeID { get; set; }
        public string EmployeeFirstName { get; set; }
        public string EmployeeLastName { get; set; }
        public string EntryTypeCode { get; set; }
        public string EntryTypeDescription { get; set; }
        public string ReasonCode { get; set; }
        public string ReasonDescription { get; set; }
        public string WorkCenterCode { get; set; }
        public string WorkCenterName { get; set; }
        public string Comment { get; set; }
        public bool IsClosed { get; set; }
    }

    /// <summary>
    /// Has the same fields as WCJItem minus the reason pair; it is read by QueryWCTItems and
    /// written by a POST to CreateOrUpdateWCTItem.
    /// </summary>
    public class WCTItem
    {
        public string Code { get; set; }
        public DateTime Date { get; set; }
        public TimeSpan Time { get; set; }
        public int EmployeeID { get; set; }
        public string EmployeeFirstName { get; set; }
        public string EmployeeLastName { get; set; }
        public string EntryTypeCode { get; set; }
        public string EntryTypeDescription { get; set; }
        public string WorkCenterCode { get; set; }
        public string WorkCenterName { get; set; }
        public string Comment { get; set; }
        public bool IsClosed { get; set; }
    }

    /// <summary>
    /// Returned by QueryWCJReasons, which forwards its string argument to the business layer.
    /// </summary>
    public class WCJReason
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// The element type of the list that QueryWCTTickets returns.
    /// </summary>
    public class WCTTicketType
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
    #endregion
}
