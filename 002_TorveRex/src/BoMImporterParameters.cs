/*
 * Bundles the settings for one bill-of-materials import with the lists that collect its results.
 * The constructor copies each argument into a public field and starts the three output lists
 * empty, so a single object carries both the inputs and the gathered outcomes.
 */
using System.Collections.Generic;

using BxDALInterfaces;
using BxDALforADONET;
using BxPPSDataSets;
using TorveRex;

using Microsoft.VisualBasic.FileIO;
using TxDataSets;

public class BoMImporterParameters
{
    // Input Parameters
    public BxDBConnectionParams connectionParameters;
    public BxPPSBLLModule.BxPPSStatusDisplayDelegate statusDisplay;
    public string fileName;
    public string delimiter;
    public string commentToken;
    public bool isOverrideExisting;

    // Output Parameters
    public List<string> successList;
    public List<string> formatErrorList;
    public List<string> contentErrorList;

    public BoMImporterParameters(BxDBConnectionParams connectionParameters, BxPPSBLLModule.BxPPSStatusDisplayDelegate statusDisplay, string fileName, string delimiter, string commentToken, bool isOverride)
    {
        this.connectionParameters = connectionParameters;
        this.statusDisplay = statusDisplay;
        this.fileName = fileName;
        this.delimiter = delimiter;
        this.commentToken = commentToken;
        this.isOverrideExisting = isOverride;
        // The output lists start empty rather than null, so code that fills them can add entries
        // without checking first.
        successList = new List<string>();
        formatErrorList = new List<string>();
        contentErrorList = new List<string>();
    }
}
