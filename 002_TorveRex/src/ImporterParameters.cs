/*
 * Holds the inputs and outputs of one import run. ImporterParameters carries the connection, a
 * status callback, the file and its parsing settings, and the mode flags, together with three
 * result lists. ImportResultItem records the outcome for a single CSV row, and its LineRef text is
 * derived from the line number when it is constructed. ImporterUtility.AddResultToList appends
 * items to these lists after logging them.
 */
using System;
using System.Collections.Generic;
using BxDALInterfaces;
using TorveRex;
using SAPbobsCOM;

public class ImportResultItem
{
    #region Public Variables
    public string LineRef;
    public Int64 LineNumber;
    public string ItemId;
    public string DocEntry;
    public int DocNumber;
    public string ResultCode;
    public string ResultMsg;
    #endregion

    // constructors
    public ImportResultItem(Int64 lineNumber, string itemId, string docEntry, int docNumber, string resultCode, string resultMessage)
    {
        // LineRef is computed once here; changing LineNumber later does not update it. A negative
        // number gives the last-row text and 0 gives an empty reference.
        LineRef = ImporterUtility.CreateLineReference(lineNumber);
        LineNumber = lineNumber;
        DocEntry = docEntry;
        DocNumber = docNumber;
        ItemId = itemId;
        ResultCode = resultCode;
        ResultMsg = resultMessage;
    }

    /// <summary>
    /// For rows that produced no document: DocEntry is null and DocNumber is 0.
    /// </summary>
    public ImportResultItem(Int64 lineNumber, string itemId, string resultCode, string resultMessage)
    {
        LineRef = ImporterUtility.CreateLineReference(lineNumber);
        LineNumber = lineNumber;
        DocEntry = null;
        DocNumber = 0;
        ItemId = itemId;
        ResultCode = resultCode;
        ResultMsg = resultMessage;
    }
}

public class ImporterParameters
{
    #region Public Variables
    public BxDALInterfaces.BxDBConnectionParams connectionParameters;
    public TorveRex.BxPPSBLLModule.BxPPSStatusDisplayDelegate statusDisplay;
    public string fileName;
    public string delimiter;
    public string commentToken;
    /// <summary>
    /// Filled from the constructor's isOverride argument.
    /// </summary>
    public bool isOverrideExisting;
    public bool isOnlyValidation;
    /// <summary>
    /// The lists start empty and are not null after construction, which matters because
    /// AddResultToList throws when given a null list.
    /// </summary>
    public List<ImportResultItem> successList; 
    public List<ImportResultItem> formatErrorList;
    public List<ImportResultItem> contentErrorList;
    #endregion

    // constructors
    public ImporterParameters(BxDBConnectionParams connectionParameters, TorveRex.BxPPSBLLModule.BxPPSStatusDisplayDelegate statusDisplay, string fileName, string delimiter, string commentToken, bool isOverride, bool isOnlyValidation)
    {
        this.connectionParameters = connectionParameters;
        this.statusDisplay = statusDisplay;
        this.fileName = fileName;
        this.delimiter = delimiter;
        this.commentToken = commentToken;
        this.isOverrideExisting = isOverride;
        this.isOnlyValidation = isOnlyValidation;
        successList = new List<ImportResultItem>();
        formatErrorList = new List<ImportResultItem>();
        contentErrorList = new List<ImportResultItem>();
    }
}
