// The Mobile PDC enums of the client contract (sent as numbers).
namespace BXPPSMobilePDCData
{
    /// <summary>
    /// Posting code of a PDC booking. The numbers are the stored booking codes (U_BXPPstCd, read into this
    /// enum and passed to the user queries as numbers), e.g. 6 = job start as the planning reads it.
    /// The data converter maps the first 18 names onto the stored codes; the business layer's names
    /// below are other names for 6 of them, so its filters see the codes the converter gives
    /// (a job completion is the join of a worker to the job, clocked on without quantities).
    /// </summary>
    public enum PDCPostingCodes
    {
        None = 0,
        ClockOn = 1,
        Adjustment = 2,
        MaterialUsage = 3,
        Partial = 4,
        Closing = 5,
        OperationStart = 6,
        Receipt = 7,
        Pause = 8,
        Resume = 9,
        GoodsRejection = 14,
        ClockOff = 18,
        Reject = 20,
        Undone = 21,
        Issue = 22,
        AppStart = 23,
        AppEnd = 24,
        SchedulingError = 25,

        // The business layer's names
        JobStart = OperationStart,
        JobCompletion = ClockOn,
        FinishedTimeStamp = AppEnd,
        ByProductReceptionIn = Receipt,
        ManualJobDuration = Adjustment,
        ManualJobDurationCompleted = ClockOff
    }

    public enum QCResult
    {
        Okay,
        Rejected,
        Error,
        Approve,
        Future_Rework
    }

    public enum OperationParameterType
    {
        Alphanumeric,
        Date,
        Numeric,
        Time,
        True_or_False,
        Yes_or_No,
        ValidValue
    }

    public enum MaterialSource
    {
        Backflush
    }

    public enum MaterialOrigin
    {
        Normal
    }
}
