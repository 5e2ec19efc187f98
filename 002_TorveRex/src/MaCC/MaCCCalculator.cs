/*
 * Calculates the cost and price of items from either a product tree or a production order.
 * AddProductTree and AddProductionOrder each turn their source into one calculated object. Each
 * object holds a flat list of lines, and every line carries a hierarchy level, quantities, times,
 * prices and in-house ratios. CalculateOne or CalculateAll then evaluates the object's cost schema
 * for every line and its price schema once for the object. Cost types are collected for each line
 * from several sources, multiplied into setup, job, teardown, cycle, quantity and FixCostTrans
 * costs, and intermediate costs are summed up into header lines. Schemas, BOMs, operations, items,
 * prices and cost amounts are cached in dictionaries for the life of the instance, so an item that
 * repeats within one batch is read only once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BxDALInterfaces;
using BxDALforSBODIAPI;
using BxLibCore;
using BxPPSDataSets;
using System.Linq;

namespace TorveRex.MaCC
{
  #region MaCCCalculator
  /// <summary>
  /// Holds the objects to calculate, a round-robin cursor and ready/error counters, plus the lookup
  /// caches that line building and calculation share. Objects are added first, CalculationType and
  /// CalculationDate are set as needed, and then CalculateOne or CalculateAll runs until every
  /// object is ready.
  /// </summary>
  public class MaCCCalculator : IDisposable
  {
    /// <summary>
    /// Every database read and every expression evaluation in this class goes through this module.
    /// </summary>
    private BxPPSBLLModule myBLL;
    private BxDBConnectionParams mySession;
    /// <summary>
    /// Collects non-fatal problems such as a zero material price. CalculateAll clears it before a
    /// run. Fatal problems go into the object's ErrorTrans instead.
    /// </summary>
    protected MaCCErrorList myErrorList;
    private BxUnitConversionModule myUnitConverter;
    /// <summary>
    /// The line builders, AddProductTreeSetQuantitiesAndTimes and CalculateLineCostSetBaseFields
    /// all read this value. It decides which branches build operation lines and which quantity
    /// drives quantity costs, so set it before objects are added.
    /// </summary>
    private BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum myCalculationType;
    /// <summary>
    /// SetPriceIfNotPerpetualInventory uses this list for Buy items and myMakePriceList for all
    /// other items. Only the seven-argument constructor sets them.
    /// </summary>
    private BxPPSDataSet.PriceListRow myBuyPriceList;
    private BxPPSDataSet.PriceListRow myMakePriceList;
    private bool myForPriceCalculation;
    /// <summary>
    /// Brings line prices into local currency at CalculationDate and converts new prices into a
    /// price list's currency.
    /// </summary>
    protected BxSBOCurrencyConverter myCurrencyConverter;
    /// <summary>
    /// When true, ClearCalculatedObjects and ClearLastCalculatedObjectLines leave objects and their
    /// lines in place.
    /// </summary>
    private bool myCollectDetails;
    private DateTime myCalculationDate;
    private BxTime myCalculationTime;

    public BxPPSBLLModule BLL { get { return myBLL; } }
    public BxDBConnectionParams Session { get { return mySession; } }
    public MaCCErrorList ErrorList { get { return myErrorList; } }
    public BxUnitConversionModule UnitConverter { get { return myUnitConverter; } }
    public BxPPSDataSet.VVProductionOrderCalculationTypeEnum CalculationType
    {
      get { return myCalculationType; }
      set { myCalculationType = value; }
    }
    public bool ForPriceCalculation { get { return myForPriceCalculation; } }
    public BxSBOCurrencyConverter CurrencyConverter { get { return myCurrencyConverter; } }

    /// <summary>
    /// Read from a boolean configuration value in the constructor. When true, outsourcing cost is
    /// left out of a line's material cost, and so out of its total.
    /// </summary>
    private bool mySeparateOutsourceCostFromMaterialCost = false;
    /// <summary>
    /// Caches manufacturing operations by code so lines can be given a work center and feature.
    /// Misses are stored too, including null results, and Dispose empties this cache.
    /// </summary>
    private BxDictionary<string, BxPPSDataSet.ManufacturingOperationRow> myOperations = new BxDictionary<string, BxPPSDataSet.ManufacturingOperationRow>();
    /// <summary>
    /// Sorted by schema code. A calculator is added only after its schema has passed the formula
    /// check.
    /// </summary>
    protected BxSortedDictionary<string, MaCCCostSchemaCalculator> myCostSchemaCalculators = new BxSortedDictionary<string, MaCCCostSchemaCalculator>();
    protected BxSortedDictionary<string, MaCCPriceSchemaCalculator> myPriceSchemaCalculators = new BxSortedDictionary<string, MaCCPriceSchemaCalculator>();

    /// <summary>
    /// Captures the session's current date and time as the calculation date and time, creates a
    /// currency converter for the session's company and starts with GeneralCalculation. The buy and
    /// make price lists stay unset with this constructor.
    /// </summary>
    public MaCCCalculator(BxPPSBLLModule bll, BxDBConnectionParams session, BxUnitConversionModule unitConverter, bool forPriceCalculation, bool collectDetails)
    {
      myBLL = bll;
      mySession = session;
      myUnitConverter = unitConverter;
      myForPriceCalculation = forPriceCalculation;
      myCurrencyConverter = new BxSBOCurrencyConverter(BxSBODITransactionCache.Me.GetCompany(session.CompanyDB));
      myCalculationType = BxPPSDataSet.VVProductionOrderCalculationTypeEnum.GeneralCalculation;
      myErrorList = new MaCCErrorList();
      myCollectDetails = collectDetails;

      // False applies when the value is not configured.
      mySeparateOutsourceCostFromMaterialCost = bll.GetBXConfigValueBool(session, "BXPMCCSO", false);

      // Every currency conversion below uses CalculationDate. Callers can overwrite it through the
      // property before they calculate.
      BxCoreUtility.SplitDateTimeIntoParts(session.GetDateTimeNow(), out myCalculationDate, out myCalculationTime);
    }

    /// <summary>
    /// Also stores the price lists that production-order lines fall back to when no journal or
    /// perpetual inventory cost applies.
    /// </summary>
    public MaCCCalculator(BxPPSBLLModule bll, BxDBConnectionParams session, BxUnitConversionModule unitConverter, bool forPriceCalculation, BxPPSDataSet.PriceListRow buyPriceList, BxPPSDataSet.PriceListRow makePriceList, bool collectDetails)
      : this(bll, session, unitConverter, forPriceCalculation, collectDetails)
    {
      myBuyPriceList = buyPriceList;
      myMakePriceList = makePriceList;
    }

    /// <summary>
    /// Returns a cached calculator, or loads the schema by code. It throws MaCCError when the
    /// schema is missing or a formula fails CheckAllFormulas. It caches the calculator only after
    /// both checks pass, so a failing code is queried again on every call.
    /// </summary>
    protected MaCCCostSchemaCalculator GetCostSchemaCalculator(string schemaCode)
    {
      MaCCCostSchemaCalculator result = null;
      if (!myCostSchemaCalculators.TryGetValue(schemaCode, out result))
      {
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostSchemaObjectRow costSchemaRow = BLL.MaCCCostSchemaGetByCode(Session, schemaCode);
        if (costSchemaRow == null)
          throw new MaCCError(BxPPSLocalization.L.MaCCCostSchemaDoesntExistFormat(schemaCode));

        result = new MaCCCostSchemaCalculator(BLL, Session, costSchemaRow);
        string error;
        if (!result.CheckAllFormulas(out error))
          throw new MaCCError(error);

        myCostSchemaCalculators.Add(schemaCode, result);
      }
      return result;
    }

    /// <summary>
    /// Same load, check and cache steps as GetCostSchemaCalculator, for price schemas.
    /// </summary>
    protected MaCCPriceSchemaCalculator GetPriceSchemaCalculator(string schemaCode)
    {
      MaCCPriceSchemaCalculator result = null;
      if (!myPriceSchemaCalculators.TryGetValue(schemaCode, out result))
      {
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCPriceSchemaObjectRow priceSchemaRow = BLL.MaCCPriceSchemaGetByCode(Session, schemaCode);
        if (priceSchemaRow == null)
          throw new MaCCError(BxPPSLocalization.L.MaCCPriceSchemaDoesntExistFormat(schemaCode));
        result = new MaCCPriceSchemaCalculator(BLL, Session, priceSchemaRow, true);
        string error;
        if (!result.CheckAllFormulas(out error))
          throw new MaCCError(error);
        myPriceSchemaCalculators.Add(schemaCode, result);
      }
      return result;
    }

    private bool myRecursively = true;
    private bool myRecurseSameSchema = false;

    /// <summary>
    /// Reads true whenever ForPriceCalculation is set, whatever value was assigned.
    /// </summary>
    public bool Recursively
    {
      get { return myRecursively || ForPriceCalculation; }
      set { myRecursively = value; }
    }
    /// <summary>
    /// Reads false whenever ForPriceCalculation is set. When true, AddProductTreeLines gives
    /// sub-trees the parent's cost schema instead of each item's own default schema.
    /// </summary>
    public bool RecurseSameSchema
    {
      get { return myRecurseSameSchema && !ForPriceCalculation; }
      set { myRecurseSameSchema = value; }
    }

    /// <summary>
    /// CalculationDate is used for currency conversion in price setting and in
    /// CalculateObjectPrice.
    /// </summary>
    public DateTime CalculationDate
    {
      get { return myCalculationDate; }
      set { myCalculationDate = value; }
    }
    
    public BxTime CalculationTime
    {
      get { return myCalculationTime; }
      set { myCalculationTime = value; }
    }

    /// <summary>
    /// Objects in insertion order. Its Dictionary maps an item code to the object's index, so the
    /// dictionary must be rebuilt whenever items are removed.
    /// </summary>
    protected BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectList myCalculatedObjects = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectList();
    /// <summary>
    /// Round-robin cursor for CalculateOne. FilterErrors resets it to 0 after removing objects.
    /// </summary>
    protected int myLastCalculated = 0;
    /// <summary>
    /// Counts objects marked ready. IsAllReady compares it with the object count, so every change
    /// to the list must keep the two in step.
    /// </summary>
    protected int myReadyCount = 0;
    protected int myErrorCount = 0;

    public BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectList CalculatedObjects
    {
      get { return myCalculatedObjects; }
    }
    public int ReadyCount { get { return myReadyCount; } }
    /// <summary>
    /// An empty list counts as all ready, because 0 equals 0, so CalculateOne does nothing on it.
    /// </summary>
    public bool IsAllReady { get { return ReadyCount == myCalculatedObjects.Count; } }
    public int ErrorCount { get { return myErrorCount; } }

    /// <summary>
    /// Indexes by item code only the objects that have no production order number. After a rebuild,
    /// production-order objects are not in the dictionary.
    /// </summary>
    protected void RebuildDictionary()
    {
      CalculatedObjects.Dictionary.Clear();
      for (int i = 0; i < myCalculatedObjects.Count; i++)
      {
        if (!BxCoreUtility.IsEmpty(myCalculatedObjects[i].ProductionOrderTrans))
          continue;
        CalculatedObjects.Dictionary.Add(myCalculatedObjects[i].ItemCodeTrans, i);
      }
    }

    /// <summary>
    /// With keepGood true, removes the objects that have an error; with false, removes the objects
    /// without one. Walking backwards keeps the remaining indices valid while RemoveAt shifts later
    /// items. The ready and error counters drop for each removed object so IsAllReady stays
    /// correct. The cursor is reset and the dictionary is rebuilt because indices have changed.
    /// </summary>
    public void FilterErrors(bool keepGood)
    {
      for (int i = myCalculatedObjects.Count - 1; i >= 0; i--)
      {
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow calculatedObject = myCalculatedObjects[i];
        // The object is kept when its error state matches what the caller wants to keep.
        if (keepGood == BxCoreUtility.IsEmpty(calculatedObject.ErrorTrans))
          continue;
        if (calculatedObject.IsReadyTrans)
          myReadyCount--;
        if (!BxCoreUtility.IsEmpty(calculatedObject.ErrorTrans))
          myErrorCount--;
        myCalculatedObjects.RemoveAt(i);
      }
      myLastCalculated = 0;
      RebuildDictionary();
    }

    /// <summary>
    /// Builds one calculated object from a production order. Empty schema codes are replaced by the
    /// item's defaults, and both schemas are validated. The completed quantity is used for Actual
    /// and the planned quantity otherwise. Then lines, prices, quantities and times are built.
    /// Unlike AddProductTree, it does not run AddProductTreeAdjustSubTrees. A MaCCError becomes a
    /// false return with its message, other exceptions reach the caller, and in both cases nothing
    /// is added.
    /// </summary>
    public bool AddProductionOrder(BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectRow productionOrderRow, string priceSchemaCode, string costSchemaCode, BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum calculationType, bool usePerpetualInventory, out string error)
    {
      error = null;
      string itemCode = productionOrderRow.ItemNoSBO;

      if (BxCoreUtility.IsEmpty(priceSchemaCode))
      {
        // When no default is found, the error text from the BLL is returned together with false.
        priceSchemaCode = BLL.MaCCPriceSchemaGetDefaultForItem(Session, itemCode, out error);
        if (BxCoreUtility.IsEmpty(priceSchemaCode))
          return false;
      }

      if (BxCoreUtility.IsEmpty(costSchemaCode))
      {
        costSchemaCode = BLL.MaCCCostSchemaGetDefaultForItem(Session, itemCode, out error);
        if (BxCoreUtility.IsEmpty(costSchemaCode))
          return false;
      }

      try
      {
        // Loading both calculators here checks the schemas up front, so an unknown or broken
        // schema fails before any line is built.
        string priceSchemaName = GetPriceSchemaCalculator(priceSchemaCode).Schema.Name;
        string costSchemaName = GetCostSchemaCalculator(costSchemaCode).Schema.Name;

        var calculatedObject = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow();

        // Every row this class creates gets this call with BLL.TempCode before its fields are set.
        calculatedObject.DoInitializationToWorkAroundTheADONETInsanity(BLL.TempCode);

        calculatedObject.PriceSchemaTrans = priceSchemaCode;
        calculatedObject.SchemaNameTrans = priceSchemaName;
        calculatedObject.CostSchemaTrans = costSchemaCode;
        calculatedObject.ItemCodeTrans = itemCode;
        // For example, an order with a planned quantity of 100 and a completed quantity of 60
        // produces 60 under Actual and 100 under every other type.
        if (calculationType == BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Actual)
          calculatedObject.QuantityProducedTrans = productionOrderRow.CompletedQuantitySBO;
        else
          calculatedObject.QuantityProducedTrans = productionOrderRow.PlannedQuantitySBO;
        calculatedObject.CalculationBaseQuantityTrans = productionOrderRow.BaseQuantity;
        calculatedObject.ProductionOrderTrans = productionOrderRow.DocumentNumberSBO;

        // A missing base quantity becomes 1. Later divisions by CalculationBaseQuantityTrans, such
        // as the cycle count and FixCostTrans, therefore always have a divisor.
        if (BxCoreUtility.IsEmpty(calculatedObject.CalculationBaseQuantityTrans))
            calculatedObject.CalculationBaseQuantityTrans = 1.0m;

        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectList productionOrdersLines = BLL.ProdOrderLinesQueryByDocEntry(Session, productionOrderRow.AbsoluteEntrySBO);
        AddProductionOrderLines(calculatedObject, productionOrderRow, productionOrdersLines, calculatedObject.CostSchemaTrans, usePerpetualInventory);

        // Prices are set before quantities and times because AddProductTreeSetQuantitiesAndTimes
        // copies PriceTrans into the purchased, in-house and by-product price fields.
        AddProductTreeSetPrices(calculatedObject);
        AddProductTreeSetQuantitiesAndTimes(calculatedObject);

        // The object is added and indexed only after every step has succeeded. Its index is its
        // position at the end of the list.
        myCalculatedObjects.Add(calculatedObject);
        myCalculatedObjects.Dictionary.Add(itemCode, myCalculatedObjects.Count - 1);
        error = null;
        return true;
      }
      catch (MaCCError e)
      {
        error = e.Message;
        return false;
      }
    }
    
    /// <summary>
    /// Appends a header line for the ordered item, then one line for each order line. Material-type
    /// rows are added directly. Operation rows depend on the calculation type: Planned adds one
    /// line per operation; Projected and Actual add an operation header followed by one line per
    /// work center one level deeper, built from resource allocations or shop-floor bookings.
    /// GeneralCalculation adds no line for operation rows. A closing backward pass hands each
    /// operation's in-house ratio to its resource lines.
    /// </summary>
    protected void AddProductionOrderLines(BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow calculatedObject, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectRow productionOrderRow, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectList productionOrdersLines, string costSchemaCode, bool usePerpetualInventory)
    {
      // Order lines sit on the same level as the header line. Only the work center lines of
      // Projected and Actual go one level deeper.
      int hierarchy = 1;
      BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow topCalculatedLine = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow();
      topCalculatedLine.DoInitializationToWorkAroundTheADONETInsanity(BLL.TempCode);
      topCalculatedLine.CalculatedObject = calculatedObject;
      topCalculatedLine.CostSchemaTrans = costSchemaCode;
      topCalculatedLine.IsHeaderTrans = true;
      topCalculatedLine.HierarchyTrans = hierarchy;
      topCalculatedLine.ItemCodeTrans = productionOrderRow.ItemNoSBO;
      topCalculatedLine.ProductTreeTrans = productionOrderRow.ItemNoSBO;

      calculatedObject.Lines.Add(topCalculatedLine);
      // The closing in-house pass looks only at lines added after this index, so the header and
      // earlier content are left alone.
      int oldLinesCount = calculatedObject.Lines.Count;

      BxPPSDataSets.BxPPSDataSet.ResourceAllocationDataTable resourceAllocation = null;
      // Allocations are loaded once per order, and only for Projected, filtered by order number
      // and a resource type of 1. The per-operation loop below reads them.
      if (myCalculationType == BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Projected)
        resourceAllocation = BLL.ResourceAllocationQuery(Session,
          BxCoreUtility.ClauseEQ(BxPPSDataSets.BxPPSDataSet.Me.ResourceAllocation.ProductionOrderDocNumColumn, productionOrderRow.DocumentNumberSBO) + " AND " +
          BxCoreUtility.ClauseEQ(BxPPSDataSets.BxPPSDataSet.Me.ResourceAllocation.ResourceTypeColumn, 1),
          null);
      BxPPSDataSets.BxPPSDataSet.PDCBookingDataTable pdcBookings = null;
      // Shop-floor bookings are loaded once per order, and only for Actual.
      if (myCalculationType == BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Actual)
        pdcBookings = BLL.PDCBookingsQueryByProdOrderDocEntry(Session, productionOrderRow.AbsoluteEntrySBO, false);

      // Carries the in-house ratio of the latest operation. SetupProductionOrderOperationLine
      // updates it by ref, and each later line receives it, but only Co_Product lines keep it.
      decimal inHouse = 1.0m;

      BxDictionary<string, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow> linesByBxID = new BxDictionary<string, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow>();

      BxPPSDataSets.BxPPSDataSet.WarehouseJournalDataTable prodOrderWhsJournal = null;
      // The warehouse journal is read only for Actual. A null journal makes
      // InitializeProdOrderLinesCalculatedLine fall back to inventory cost or price list cost.
      if (myCalculationType == BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Actual)
      {
        prodOrderWhsJournal = BLL.WarehouseJournal_QueryByProdOrder(Session, productionOrderRow.AbsoluteEntrySBO);
      }

      foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectRow lineRow in productionOrdersLines)
      {
        if (lineRow.RowType != BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Operation)
        {
          var calculatedLine = InitializeProdOrderLinesCalculatedLine(calculatedObject, productionOrderRow, costSchemaCode, hierarchy, lineRow, inHouse, prodOrderWhsJournal, usePerpetualInventory);

          calculatedObject.Lines.Add(calculatedLine);
          linesByBxID.Add(lineRow.BxID, calculatedLine);

          // For Actual, the issued quantity replaces the planned one. Labor cost lines take it as
          // their quantity, and material lines take it as their produced quantity.
          if (myCalculationType == BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Actual)
          {
            if (calculatedLine.RowTypeTrans == BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.LaborCost)
            {
              calculatedLine.QuantityTrans = lineRow.IssuedQuantitySBO;
            }
            else if (calculatedLine.RowTypeTrans == BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Material)
            {
              calculatedLine.QuantityProducedTrans = lineRow.IssuedQuantitySBO;
            }
          }
        }
        else
        {
          // The operation's code links allocations and bookings to this order line, and its time
          // unit is used for their conversions.
          BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectRow operation = BLL.ProdOrderOperationGetByCode(Session, lineRow.BxID);

          // Planned uses the operation's own planned times on a single line, with no work center
          // breakdown.
          if (myCalculationType == BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Planned)
          {
            var calculatedLine = InitializeProdOrderLinesCalculatedLine(calculatedObject, productionOrderRow, costSchemaCode, hierarchy, lineRow, inHouse, prodOrderWhsJournal, usePerpetualInventory);
            SetupProductionOrderOperationLine(calculatedLine, lineRow, ref inHouse);
            calculatedObject.Lines.Add(calculatedLine);
          }
          else if (myCalculationType == BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Projected)
          {
            // The operation header keeps its quantity and outsourcing data but has zero times, so
            // only the work center lines under it carry times.
            var topOperationLine = InitializeProdOrderLinesCalculatedLine(calculatedObject, productionOrderRow, costSchemaCode, hierarchy, lineRow, inHouse, prodOrderWhsJournal, usePerpetualInventory);
            SetupProductionOrderOperationLine(topOperationLine, lineRow, ref inHouse);
            topOperationLine.IsHeaderTrans = true;
            topOperationLine.SetupTimeTrans = 0.0m;
            topOperationLine.JobTimeTrans = 0.0m;
            topOperationLine.TeardownTimeTrans = 0.0m;
            calculatedObject.Lines.Add(topOperationLine);

            // local dictionary of WC and its lines, since a WC may appear multiple times as allocated for this operation
            BxDictionary<string, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow> wcLines = new BxDictionary<string, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow>(StringComparer.OrdinalIgnoreCase);
            // Only allocations linked to this operation count. Allocations without an operation ID
            // are skipped.
            foreach (BxPPSDataSets.BxPPSDataSet.ResourceAllocationRow resAllocRow in resourceAllocation.Rows)
              if ((!BxCoreUtility.IsEmpty(resAllocRow.ProductionOrderOperationID)) &&
                (resAllocRow.ProductionOrderOperationID == operation.Code))
              {
                BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow wcLine = null;
                // The first allocation on a work center creates that work center's line with
                // zeroed times and quantity, and later allocations add to it. For example, two
                // allocations on one work center sum their converted setup, job and teardown times
                // and their planned quantities, and raise the cycle count by 2.
                if (!wcLines.TryGetValue(resAllocRow.WorkCenterCode, out wcLine))
                {
                  wcLine = InitializeProdOrderLinesCalculatedLine(calculatedObject, productionOrderRow, costSchemaCode, hierarchy + 1, lineRow, inHouse, prodOrderWhsJournal, usePerpetualInventory);
                  wcLines.Add(resAllocRow.WorkCenterCode, wcLine);
                  SetupProductionOrderOperationLine(wcLine, lineRow, ref inHouse);
                  wcLine.WorkCenterTrans = resAllocRow.WorkCenterCode;
                  wcLine.SetupTimeTrans = 0.0m;
                  wcLine.JobTimeTrans = 0.0m;
                  wcLine.TeardownTimeTrans = 0.0m;
                  wcLine.QuantityTrans = 0.0m;
                }
                // Allocation times are converted from base time into the operation's time unit, so
                // all lines of one operation share that unit.
                wcLine.SetupTimeTrans += UnitConverter.ConvertFromBaseTime(resAllocRow.PlannedSetup, operation.OperationTimeUoM);
                wcLine.JobTimeTrans += UnitConverter.ConvertFromBaseTime(resAllocRow.PlannedJob, operation.OperationTimeUoM);
                wcLine.TeardownTimeTrans += UnitConverter.ConvertFromBaseTime(resAllocRow.PlannedTeardown, operation.OperationTimeUoM);
                wcLine.QuantityTrans += resAllocRow.PlannedQuantity;
                wcLine.CycleCountTrans += 1;
              }
            // Work center lines are added after their operation header, so each header sits
            // directly above its own sub-lines, as the header aggregation in
            // CopyCalculatedCostsHierarcyToHeaderLines expects.
            foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow wcLine in wcLines.Values)
              calculatedObject.Lines.Add(wcLine);
          }
          else if (myCalculationType == BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Actual)
          {
            var topOperationLine = InitializeProdOrderLinesCalculatedLine(calculatedObject, productionOrderRow, costSchemaCode, hierarchy, lineRow, inHouse, prodOrderWhsJournal, usePerpetualInventory);
            SetupProductionOrderOperationLine(topOperationLine, lineRow, ref inHouse);
            topOperationLine.IsHeaderTrans = true;
            topOperationLine.SetupTimeTrans = 0.0m;
            topOperationLine.JobTimeTrans = 0.0m;
            topOperationLine.TeardownTimeTrans = 0.0m;
            calculatedObject.Lines.Add(topOperationLine);

            // local dictionary of WC and its lines, since a WC may appear multiple times as allocated for this operation
            BxDictionary<string, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow> wcLines = new BxDictionary<string, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow>();
            // Only bookings for this operation whose inventory processing state is not NotExecuted
            // count.
            foreach (BxPPSDataSets.BxPPSDataSet.PDCBookingRow pdcBookingRow in pdcBookings.Rows)
              if ((pdcBookingRow.ProductionOrderOperationID == operation.Code) &&
                  (pdcBookingRow.InventoryProcessState != BxPPSDataSets.BxPPSDataSet.VVPDCProcessStateEnum.NotExecuted))
              {
                string wcCode = pdcBookingRow.WorkCenter;

                BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow wcLine = null;
                if (!wcLines.TryGetValue(wcCode, out wcLine))
                {
                  wcLine = InitializeProdOrderLinesCalculatedLine(calculatedObject, productionOrderRow, costSchemaCode, hierarchy + 1, lineRow, inHouse, prodOrderWhsJournal, usePerpetualInventory);
                  wcLines.Add(wcCode, wcLine);
                  SetupProductionOrderOperationLine(wcLine, lineRow, ref inHouse);
                  wcLine.WorkCenterTrans = wcCode;
                  wcLine.SetupTimeTrans = 0.0m;
                  wcLine.JobTimeTrans = 0.0m;
                  wcLine.TeardownTimeTrans = 0.0m;
                  wcLine.QuantityTrans = 0.0m;
                }
                // Each posting code adds the booked machine duration to one time field. Setup
                // start also counts a cycle. Setup finish, job start and the two outsourcing job
                // codes add to setup time. Job finish, teardown start and finish, operation finish
                // and scrap add to job time and to the completed quantity. The remaining listed
                // codes add to teardown time and to the completed quantity. Null durations or
                // quantities add nothing, and codes not listed are ignored.
                switch (pdcBookingRow.PostingCode)
                {
                  case BxPPSDataSet.VVPDCPostingCodeEnum.WorkCenterSetupStarted:
                    if (!pdcBookingRow.IsMachineDurationNull())
                      wcLine.SetupTimeTrans += UnitConverter.ConvertFromBaseTime(pdcBookingRow.MachineDuration, operation.OperationTimeUoM);
                    wcLine.CycleCountTrans += 1;
                    break;
                  case BxPPSDataSet.VVPDCPostingCodeEnum.WorkCenterSetupFinished:
                  case BxPPSDataSet.VVPDCPostingCodeEnum.WorkCenterJobStarted:
                  case BxPPSDataSet.VVPDCPostingCodeEnum.OutsourcingJobStarted:
                  case BxPPSDataSet.VVPDCPostingCodeEnum.OutsourcingJobFinished:
                    if (!pdcBookingRow.IsMachineDurationNull())
                      wcLine.SetupTimeTrans += UnitConverter.ConvertFromBaseTime(pdcBookingRow.MachineDuration, operation.OperationTimeUoM);
                    break;
                  case BxPPSDataSet.VVPDCPostingCodeEnum.WorkCenterJobFinished:
                  case BxPPSDataSet.VVPDCPostingCodeEnum.WorkCenterTeardownStarted:
                  case BxPPSDataSet.VVPDCPostingCodeEnum.WorkCenterTeardownFinished:
                  case BxPPSDataSet.VVPDCPostingCodeEnum.OperationFinished:
                  case BxPPSDataSet.VVPDCPostingCodeEnum.ScrapRealized:
                    if (!pdcBookingRow.IsMachineDurationNull())
                      wcLine.JobTimeTrans += UnitConverter.ConvertFromBaseTime(pdcBookingRow.MachineDuration, operation.OperationTimeUoM);
                    if (!pdcBookingRow.IsCompletedQuantityNull())
                      wcLine.QuantityTrans += pdcBookingRow.CompletedQuantity;
                    break;
                  case BxPPSDataSet.VVPDCPostingCodeEnum.OutsourcingTeardownStarted:
                  case BxPPSDataSet.VVPDCPostingCodeEnum.OutsourcingTeardownFinished:
                  case BxPPSDataSet.VVPDCPostingCodeEnum.PreviousProcessFinished:
                  case BxPPSDataSet.VVPDCPostingCodeEnum.OperationReported:
                  case BxPPSDataSet.VVPDCPostingCodeEnum.ReportCorrection:
                    if (!pdcBookingRow.IsMachineDurationNull())
                      wcLine.TeardownTimeTrans += UnitConverter.ConvertFromBaseTime(pdcBookingRow.MachineDuration, operation.OperationTimeUoM);
                    if (!pdcBookingRow.IsCompletedQuantityNull())
                      wcLine.QuantityTrans += pdcBookingRow.CompletedQuantity;
                    break;
                }
              }
            // Without any booking, the operation loses its header flag and no work center lines
            // follow, so the operation line stands alone with zero times.
            if (wcLines.Count == 0)
            {
              topOperationLine.IsHeaderTrans = false;
              continue;
            }
            foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow wcLine in wcLines.Values)
              calculatedObject.Lines.Add(wcLine);
          }
        }
      }
      // Walking backwards, each resource line at this level takes the in-house ratio of the
      // nearest operation line after it. For example, with resource A, then operation X with ratio
      // 0.6, then resource B, B gets 1.0 and A gets 0.6.
      inHouse = 1.0m;
      for (int i = calculatedObject.Lines.Count - 1; i >= oldLinesCount; i--)
      {
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow calculatedLine = calculatedObject.Lines[i];
        if (calculatedLine.HierarchyTrans == hierarchy)
        {
          if (calculatedLine.RowTypeTrans == BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Operation)
            inHouse = calculatedLine.InHouseRatioTrans;
          else if (calculatedLine.RowTypeTrans == BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.OperationRessource)
            calculatedLine.InHouseRatioTrans = inHouse;
        }
      }
    }

    /// <summary>
    /// Fills in the operation code, times converted from the stored base times into the operation's
    /// unit, the time base and the in-house ratio. It returns that ratio through inHouseRatio, so
    /// the caller's running value follows the latest operation.
    /// </summary>
    private void SetupProductionOrderOperationLine(
      BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow calculatedLine,
      BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectRow lineRow,
      ref decimal inHouseRatio)
    {
      BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectRow operationRow = BLL.ProdOrderOperationGetByCode(Session, lineRow.BxID, true);
      // A missing operation is a MaCCError. The message shows the line position counted from 1.
      if (operationRow == null)
        throw new MaCCError(BxPPSLocalization.L.CannotGetOperationDataForLineItemBXIDFormat(lineRow.VisualOrderSBO + 1, lineRow.ItemNoSBO, lineRow.BxID));

      calculatedLine.ProductionOrderOperationTrans = operationRow.Code;
      calculatedLine.SetupTimeTrans = UnitConverter.ConvertFromBaseTime(operationRow.SetupTimeInSeconds, operationRow.OperationTimeUoM);
      calculatedLine.JobTimeTrans = UnitConverter.ConvertFromBaseTime(operationRow.JobTimeInSeconds, operationRow.OperationTimeUoM);
      calculatedLine.TeardownTimeTrans = UnitConverter.ConvertFromBaseTime(operationRow.TeardownTimeInSeconds, operationRow.OperationTimeUoM);
      calculatedLine.TimeBaseTrans = operationRow.TimeBase;
      // An empty time base becomes 1, so the later division of job time by it in
      // AddProductTreeSetQuantitiesAndTimes always has a divisor.
      if (BxCoreUtility.IsEmpty(calculatedLine.TimeBaseTrans))
        calculatedLine.TimeBaseTrans = 1.0m;
      calculatedLine.TimeUnitTrans = operationRow.OperationTimeUoM;
      // Only outsourced operations carry their own in-house ratio. Any other operation counts as
      // fully in-house.
      calculatedLine.InHouseRatioTrans = operationRow.IsOutsourced ? operationRow.InHouseRatio : 1.0m;
      inHouseRatio = calculatedLine.InHouseRatioTrans;
    }

    /// <summary>
    /// Creates a line for a production order line and fills in quantities, procurement method and
    /// cost; the caller adds it to the object. Non-operation rows get a journal, warehouse or price
    /// list cost. Outsourced operations get an outsourcing price and quantity built from their
    /// suppliers. Every non-operation item row is read from the database here.
    /// </summary>
    private BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow
      InitializeProdOrderLinesCalculatedLine(
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow calculatedObject,
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectRow productionOrderRow,
        string costSchemaCode,
        int hierarchy,
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectRow lineRow,
        decimal inHouseRatio,
        BxPPSDataSets.BxPPSDataSet.WarehouseJournalDataTable prodOrderWhsJournal, 
        bool usePerpetualInventory)
    {
      var calculatedLine = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow();
      calculatedLine.DoInitializationToWorkAroundTheADONETInsanity(BLL.TempCode);
      // Operation lines produce the object's quantity; other lines scale it by the line's base
      // quantity. For example, an object producing 100 with a line base quantity of 2 gives 200.
      if (lineRow.RowType == BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Operation) {
        calculatedLine.QuantityProducedTrans = calculatedObject.QuantityProducedTrans;
      } else {
        calculatedLine.QuantityProducedTrans = calculatedObject.QuantityProducedTrans * lineRow.BaseQuantitySBO;
      }
      calculatedLine.CalculationBaseQuantityTrans = calculatedObject.CalculationBaseQuantityTrans;
      calculatedLine.CalculatedObject = calculatedObject;
      calculatedLine.CostSchemaTrans = costSchemaCode;
      calculatedLine.HierarchyTrans = hierarchy;
      calculatedLine.RowTypeTrans = lineRow.RowType;
      calculatedLine.ItemCodeTrans = lineRow.ItemNoSBO;
      // For operations, the planned quantity is divided by the base quantity, so 200 planned at
      // base 2 gives 100. Other rows keep the planned quantity.
      calculatedLine.QuantityTrans = lineRow.RowType == BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Operation ?
                                               lineRow.PlannedQuantitySBO / lineRow.BaseQuantitySBO :
                                               lineRow.PlannedQuantitySBO;
      calculatedLine.PriceListTrans = 0;
      calculatedLine.PriceTrans = 0.0m;
      calculatedLine.ProcurementMethodTrans = BxPPSDataSets.BxPPSDataSet.VVProcurementMethodEnum.Make;
      // Lines without an item code, and items that are not found, keep procurement method Make and
      // a price of 0.
      if (!BxCoreUtility.IsEmpty(calculatedLine.ItemCodeTrans))
      {
        BxPPSDataSet.ItemsRow item = BLL.ItemsGetByItemCode(Session, calculatedLine.ItemCodeTrans);
        if (item != null) {
          calculatedLine.ProcurementMethodTrans = item.ProcurementMethodSBO;

          // if it's anything else than an operation-step, set the cost
          if (calculatedLine.RowTypeTrans != BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Operation) {
            // set the cost: take from WhsJournal if available
            if ((prodOrderWhsJournal != null) &&
                (myCalculationType == BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Actual)) {
              decimal price;
              decimal quantity;

              GetIssuedItemCostFromWhsJournal(
                  item.ItemCodeSBO,
                  lineRow.LineNumberSBO,
                  lineRow.WarehouseSBO,
                  prodOrderWhsJournal,
                  out price,
                  out quantity
                );

              calculatedLine.PriceTrans = price;
              calculatedLine.QuantityTrans = quantity;

              if ((calculatedLine.PriceTrans == 0) && (!usePerpetualInventory)) {
                SetPriceIfNotPerpetualInventory(calculatedLine, item);
              }
            } else if (usePerpetualInventory) {
              // With perpetual inventory, the item's cost in the line's warehouse is used as the
              // price.
              calculatedLine.PriceTrans = BLL.ItemGetCostForWarehouse(Session, item, lineRow.WarehouseSBO);
            } else {
              SetPriceIfNotPerpetualInventory(calculatedLine, item);
            }
          } else {
            // The operation is loaded onto the order line, and its resource requirements and
            // suppliers are loaded when missing, because the supplier loops below read them.
            lineRow.ProductionOrdersOperation = BLL.ProdOrderOperationGetByCode(Session, lineRow.BxID);
            BLL.ProdOrderOperationLoadResReqAndSuppliersIfMissing(Session, lineRow.ProductionOrdersOperation);

            // Operations that are not outsourced get no outsourcing price or quantity here.
            if (lineRow.ProductionOrdersOperation.IsOutsourced)
            {
              decimal priceSum = 0.0m;
              decimal quantitySum = 0.0m;
              // outsourcedRatio is 1 minus the in-house ratio. Supplier prices
              // are divided by it. A fully in-house outsourced operation therefore makes these
              // divisions throw DivideByZeroException.
              decimal outsourcedRatio = 1.0m - lineRow.ProductionOrdersOperation.InHouseRatio;

              // Planned and general calculations price each supplier at its price for the planned
              // quantity and due date, weighted by the supplier ratio and divided by the
              // outsourced ratio. The quantity adds each supplier's planned quantity times items
              // per outsourcing unit.
              switch (myCalculationType)
              {
                case BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.GeneralCalculation:
                case BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Planned:
                default:
                  foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow supplierRow in lineRow.ProductionOrdersOperation.Suppliers)
                  {
                    KeyValuePair<decimal, string> price = BLL.GetItemPriceWithCurrency(
                      supplierRow.SupplierCode,
                      lineRow.ItemNoSBO,
                      supplierRow.PlannedQuantity,
                      lineRow.DueDate);

                    priceSum += price.Key * supplierRow.SupplierRatio / outsourcedRatio;
                    quantitySum += supplierRow.PlannedQuantity * lineRow.ProductionOrdersOperation.ItemsPerOutsourcingUnit;
                  }
                  break;
                // Projected prices the part already on purchase orders at the order price and the
                // rest at the supplier price. For example, planned 100, supplier ratio 1, nothing
                // in-house, 40 ordered at 2 and a supplier price of 2.5 give 2 × 40 / 100 + 2.5 ×
                // 60 / 100 = 2.3.
                case BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Projected:
                  foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow supplierRow in lineRow.ProductionOrdersOperation.Suppliers)
                  {
                    decimal quantityOrdered = 0.0m;
                    BxPPSDataSets.BxPPSDataSet.PurchaseOrderLineExtensionDataTable purchaseOrderLineExtensions =
                        BLL.PurchaseOrderLineExtensionsQueryByOperationBxIdAndSupplierCode(Session, lineRow.BxID, supplierRow.SupplierCode);

                    foreach (BxPPSDataSets.BxPPSDataSet.PurchaseOrderLineExtensionRow purchaseOrderLineExtensionRow in purchaseOrderLineExtensions)
                    {
                      BxPPSDataSets.BxPPSDataSet.PurchaseOrders_LinesRow purchaseOrderLine =
                        BLL.PurchaseOrderLineGetByDocEntryAndLineNum(purchaseOrderLineExtensionRow.PurchaseOrderDocEntry, purchaseOrderLineExtensionRow.PurchaseOrderLineNum);

                      if (purchaseOrderLineExtensionRow != null)
                      {
                        quantityOrdered += purchaseOrderLineExtensionRow.QuantityOnOrder;
                        priceSum += purchaseOrderLine.UnitPriceSBO * purchaseOrderLineExtensionRow.QuantityOnOrder / supplierRow.PlannedQuantity * supplierRow.SupplierRatio / outsourcedRatio;
                      }
                    }

                    KeyValuePair<decimal, string> price = BLL.GetItemPriceWithCurrency(
                      supplierRow.SupplierCode,
                      lineRow.ItemNoSBO,
                      supplierRow.PlannedQuantity,
                      lineRow.DueDate);

                    priceSum += price.Key * (supplierRow.PlannedQuantity - quantityOrdered) / supplierRow.PlannedQuantity * supplierRow.SupplierRatio / outsourcedRatio;
                    quantitySum += supplierRow.PlannedQuantity * lineRow.ProductionOrdersOperation.ItemsPerOutsourcingUnit;
                  }
                  break;
                // Actual uses the delivered quantities on delivery notes linked to this
                // operation's purchase orders. For example, 30 delivered at 3 against a planned
                // 100, supplier ratio 1 and nothing in-house add 0.9 to the price and 30 to the
                // quantity.
                case BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Actual:
                  foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow supplierRow in lineRow.ProductionOrdersOperation.Suppliers)
                  {
                    BxPPSDataSets.BxPPSDataSet.PurchaseOrderLineExtensionDataTable purchaseOrderLineExtensions =
                        BLL.PurchaseOrderLineExtensionsQueryByOperationBxIdAndSupplierCode(Session, lineRow.BxID, supplierRow.SupplierCode);

                    foreach (BxPPSDataSets.BxPPSDataSet.PurchaseOrderLineExtensionRow purchaseOrderLineExtensionRow in purchaseOrderLineExtensions)
                    {
                      BxPPSDataSets.BxPPSDataSet.PurchaseDeliveryNotesLinesDataTable deliveryNoteLines =
                        BLL.PurchaseDeliveryNotesLine_GetByPurchaseOrderDocEntryAndLineNum(purchaseOrderLineExtensionRow.PurchaseOrderDocEntry, purchaseOrderLineExtensionRow.PurchaseOrderLineNum);

                      foreach (BxPPSDataSets.BxPPSDataSet.PurchaseDeliveryNotesLinesRow deliveryNoteLine in deliveryNoteLines.Rows)
                      {
                        priceSum += deliveryNoteLine.PriceSBO * deliveryNoteLine.QuantitySBO / supplierRow.PlannedQuantity * supplierRow.SupplierRatio / outsourcedRatio;
                        quantitySum += deliveryNoteLine.QuantitySBO;
                      }
                    }
                  }
                  break;
              }

              // These values land on the operation line, and CalculateLineCostSetBaseFields
              // multiplies them into the outsourcing cost.
              calculatedLine.OutsourcedQuantityTrans = quantitySum;
              calculatedLine.OutsourcingPriceTrans = priceSum;
              calculatedLine.InHouseQuantityTrans = lineRow.ProductionOrdersOperation.InHouseQuantity;
            }
          }
        }
      }
      // Co-products take the ratio of the preceding operation, and all other lines start at 1.0.
      // SetupProductionOrderOperationLine and the closing pass in AddProductionOrderLines set
      // operation and resource lines afterwards.
      if (calculatedLine.RowTypeTrans == BxPPSDataSet.VVBOMRowTypeEnum.Co_Product)
      {
        calculatedLine.InHouseRatioTrans = inHouseRatio;
      }
      else
        calculatedLine.InHouseRatioTrans = 1.0m;
      return calculatedLine;
    }

    /// <summary>
    /// Sets the line price from the buy price list for Buy items and from the make price list for
    /// all other items. Both lists come from the seven-argument constructor.
    /// </summary>
    private void SetPriceIfNotPerpetualInventory(
      BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow calculatedLine,
      BxPPSDataSet.ItemsRow item)
    {
      int priceListNo;
      decimal price = 0;

      if (item.ProcurementMethodSBO == BxPPSDataSet.VVProcurementMethodEnum.Buy)
      {
        priceListNo = myBuyPriceList.PriceListNoSBO;
      }
      else
      {
        priceListNo = myMakePriceList.PriceListNoSBO;
      }

      string currency;
      BLL.ItemGetPriceAndCurrencyForPriceList(Session, item.ItemCodeSBO, priceListNo, out price, out currency);

      calculatedLine.PriceTrans = price;
    }

    /// <summary>
    /// Sums the journal moves for the item and the order line. Issues add quantity and value,
    /// receipts subtract them, and the price is net value divided by net quantity. For example, 10
    /// issued at 5 and 2 returned at 5 give quantity 8 and price 5. A net quantity of 0 gives price
    /// 0, which the caller treats as no cost found.
    /// </summary>
    protected void GetIssuedItemCostFromWhsJournal(
      string itemCode,
      int lineNum,
      string whsCode,
      BxPPSDataSets.BxPPSDataSet.WarehouseJournalDataTable prodOrderWhsJournal,
      out decimal price,
      out decimal quantity)
    {
      quantity = 0.0m;
      decimal cost = 0.0m;

      foreach (BxPPSDataSets.BxPPSDataSet.WarehouseJournalRow whsStockMove in prodOrderWhsJournal)
      {
        if (whsStockMove.ItemCodeSBO == itemCode && 
            whsStockMove.AppliedObjectLineNumSBO == lineNum)
        {
          if (whsStockMove.OutQtySBO > 0.0m)
          {
            quantity += whsStockMove.OutQtySBO;
            cost += whsStockMove.OutQtySBO * whsStockMove.PriceSBO;
          }

          if (whsStockMove.InQtySBO > 0.0m)
          {
            quantity -= whsStockMove.InQtySBO;
            cost -= whsStockMove.InQtySBO * whsStockMove.PriceSBO;
          }
        }
      }

      if (quantity == 0.0m)
        price = 0.0m;
      else
        price = cost / quantity;
    }

    /// <summary>
    /// Procurement method by item code, ignoring case. It is filled by batch queries in
    /// AddProductTree and AddProductTreeLines and by single lookups inside the transaction.
    /// </summary>
    private BxDictionary<string, BxPPSDataSets.BxPPSDataSet.VVProcurementMethodEnum> myProcurementMethodsByItemCode = new BxDictionary<string, BxPPSDataSets.BxPPSDataSet.VVProcurementMethodEnum>(StringComparer.OrdinalIgnoreCase);
    private int myObjectLineCounter = 0;
    /// <summary>
    /// Default cost schema by item code for sub-trees. It is filled only when RecurseSameSchema is
    /// false.
    /// </summary>
    private BxDictionary<string, string> mySchemaCodesByItemCodes = new BxDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// BOM lines, BOM headers and tree operations by code, kept for the life of the instance. Null
    /// results are stored as well, so an item without a BOM is looked up only once.
    /// </summary>
    private BxDictionary<string, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectList> myBomLinesByProductCode = new BxDictionary<string, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectList>(StringComparer.OrdinalIgnoreCase);
    private BxDictionary<string, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreesObjectRow> myBomsByProductCode = new BxDictionary<string, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreesObjectRow>(StringComparer.OrdinalIgnoreCase);
    private BxDictionary<string, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectRow> myProductTreeOperationsByID = new BxDictionary<string, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectRow>();
    /// <summary>
    /// Price and currency by item and price list. AddProductTreeSetPrices fills it, and only from
    /// successful lookups.
    /// </summary>
    private BxDictionary<string, BxDictionary<int, KeyValuePair<decimal, string>>> myPriceCurrencyListByItemCodePriceList = new BxDictionary<string, BxDictionary<int, KeyValuePair<decimal, string>>>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// When true, every cost and price step records its inputs in debugger objects on the lines and
    /// schema lines.
    /// </summary>
    public bool DebugCalcResult = false;

    /// <summary>
    /// Price lists by number, filled as CalculateObjectPrice needs them.
    /// </summary>
    private BxDictionary<int, BxPPSDataSet.PriceListRow> myPriceLists = new BxDictionary<int, BxPPSDataSet.PriceListRow>();

    /// <summary>
    /// Builds one calculated object from a product tree for a produced quantity of 1. It resolves
    /// and validates the schemas the same way AddProductionOrder does, and batch-loads the
    /// procurement methods of the tree's items. Then it builds the nested lines, moves in-house
    /// quantities into sub-trees, sets prices, and finally sets quantities and times. The order
    /// matters: AddProductTreeAdjustSubTrees needs the finished hierarchy, and
    /// AddProductTreeSetQuantitiesAndTimes copies the prices set just before. A MaCCError gives
    /// false with its message, and other exceptions reach the caller.
    /// </summary>
    public bool AddProductTree(BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreesObjectRow productTree, string priceSchemaCode,
                               string costSchemaCode, out string error)
    {
      error = null;
      string itemCode = productTree.TreeCodeSBO;

      if (BxCoreUtility.IsEmpty(priceSchemaCode))
      {
        priceSchemaCode = BLL.MaCCPriceSchemaGetDefaultForItem(Session, itemCode, out error);
        if (BxCoreUtility.IsEmpty(priceSchemaCode))
          return false;
      }

      if (BxCoreUtility.IsEmpty(costSchemaCode))
      {
        costSchemaCode = BLL.MaCCCostSchemaGetDefaultForItem(Session, itemCode, out error);
        if (BxCoreUtility.IsEmpty(costSchemaCode))
          return false;
      }

      try
      {
        string priceSchemaName = GetPriceSchemaCalculator(priceSchemaCode).Schema.Name;
        string costSchemaName = GetCostSchemaCalculator(costSchemaCode).Schema.Name;

        var calculatedObject = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow();

        calculatedObject.DoInitializationToWorkAroundTheADONETInsanity(BLL.TempCode);

        calculatedObject.PriceSchemaTrans = priceSchemaCode;
        calculatedObject.SchemaNameTrans = priceSchemaName;
        calculatedObject.CostSchemaTrans = costSchemaCode;
        calculatedObject.ItemCodeTrans = itemCode;
        // The tree is always costed for one produced unit, and the BOM quantity scales its lines
        // through the ratio in AddProductTreeLines.
        calculatedObject.QuantityProducedTrans = 1.0m;
        calculatedObject.CalculationBaseQuantityTrans = productTree.CalculationBaseQuantity;

        if (BxCoreUtility.IsEmpty(calculatedObject.CalculationBaseQuantityTrans))
          calculatedObject.CalculationBaseQuantityTrans = 1.0m;

        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectList bomLines = BLL.ProductTreesLineQueryByProductCode(Session, itemCode);

        // Codes that are already cached or already listed are skipped, so the batch queries each
        // item at most once.
        List<string> productCodes = new List<string>();
        foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectRow bomLinesRow in bomLines)
        {
          string linesItemCode = bomLinesRow.ItemCodeSBO;
          if ((!productCodes.Contains(linesItemCode)) && (!myProcurementMethodsByItemCode.ContainsKey(linesItemCode)))
            productCodes.Add(linesItemCode);
        }
        if (productCodes.Count > 0) {
          BxPPSDataSet.ItemsDataTable itemsRows = BLL.ItemsQueryByItemCodes(Session,productCodes);

          foreach (BxPPSDataSet.ItemsRow item in itemsRows) {
            myProcurementMethodsByItemCode.Add(item.ItemCodeSBO, item.ProcurementMethodSBO);
          }
          BxPPSDataSet.ClearDisposeNullDataTable(itemsRows);
        }

        AddProductTreeLines(calculatedObject, productTree, bomLines);
        AddProductTreeAdjustSubTrees(calculatedObject);
        AddProductTreeSetPrices(calculatedObject);
        AddProductTreeSetQuantitiesAndTimes(calculatedObject);

        myCalculatedObjects.Add(calculatedObject);
        myCalculatedObjects.Dictionary.Add(itemCode, myCalculatedObjects.Count - 1);
        error = null;
        return true;
      }
      catch (MaCCError e)
      {
        error = e.Message;
        return false;
      }
    }

    public void ClearCalculatedObjects()
    {
      if (!myCollectDetails)
        myCalculatedObjects.Clear();
    }

    /// <summary>
    /// Starts the recursion at level 1 with the object's own quantities and cost schema, no parent
    /// line, and the produced quantity as the initial ratio. The ratio is recomputed inside at
    /// level 1.
    /// </summary>
    protected void AddProductTreeLines(BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow calculatedObject, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreesObjectRow productTree, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectList productTreeLines)
    {
      AddProductTreeLines(calculatedObject, productTree, productTreeLines, 1, calculatedObject.QuantityProducedTrans, calculatedObject.CalculationBaseQuantityTrans, calculatedObject.CostSchemaTrans, null, calculatedObject.QuantityProducedTrans);
    }

    /// <summary>
    /// Uses the transactional query only when both dal and tx are given, and a session query
    /// otherwise. Either result, including null, is cached by product code.
    /// </summary>
    public BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectList GetBomLinesByProductCode(BxIDALTransaction tx, BxPPSDALModules.BxPPSDALModule dal, string productCode)
    {
      BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectList bomLines = null;

      if (!myBomLinesByProductCode.TryGetValue(productCode, out bomLines))
      {
        if (dal != null && tx != null)
        {
          bomLines = BLL.ProductTreesLineQueryByProductCodeInTransaction(dal, tx, productCode);
        } else
        {
          bomLines = BLL.ProductTreesLineQueryByProductCode(Session, productCode);
        }

        myBomLinesByProductCode.Add(productCode, bomLines);
      }

      return bomLines;
    }

    /// <summary>
    /// Same caching as GetBomLinesByProductCode, for the BOM header. A null header tells
    /// AddProductTreeLines that the item is a leaf.
    /// </summary>
    private BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreesObjectRow GetBomByProductCode(BxIDALTransaction tx, BxPPSDALModules.BxPPSDALModule dal, string productCode)
    {
      BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreesObjectRow bomSub = null;

      if (!myBomsByProductCode.TryGetValue(productCode, out bomSub))
      {
        if (dal != null && tx != null)
        {
          bomSub = BLL.ProductTreeGetByProductCodeInsideTransaction(dal, tx, productCode, false);
        }
        else
        {
          bomSub = BLL.ProductTreeGetByProductCode(Session, productCode, false);
        }

        myBomsByProductCode.Add(productCode, bomSub);
      }

      return bomSub;
    }


    /// <summary>
    /// Adds a header line for productTree one level above its lines, then one line for each BOM
    /// line. A Make item line with its own BOM is not added itself: it is passed down, and a copy
    /// of it becomes the header of a recursive call one level deeper. The lookups for this level
    /// run in one read-only transaction. A closing pass spreads each operation's in-house ratio to
    /// the resource lines at this level.
    /// </summary>
    protected void AddProductTreeLines(BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow calculatedObject, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreesObjectRow productTree, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectList productTreeLines, int hierarchy, decimal quantityProduced, decimal calculationBaseQuantity, string costSchemaCode, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow headerCalculatedLineBase, decimal ratio)
    {
      BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow headerCalculatedLine = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow();
      headerCalculatedLine.DoInitializationToWorkAroundTheADONETInsanity(BLL.TempCode);
      // For a sub-tree, the parent line's fields are copied into the new header through a
      // temporary table row that is then deleted. The header therefore keeps the parent's price,
      // row type and ratios until the fields below overwrite them.
      if (headerCalculatedLineBase != null)
      {
        BxPPSDataSets.BxPPSDataSet.MaCCCalculatedObjectLineRow headerRow = BxPPSDataSet.Me.MaCCCalculatedObjectLine.NewMaCCCalculatedObjectLineRow();
        headerRow.DoInitializationToWorkAroundTheADONETInsanity(BLL.TempCode);
        headerCalculatedLineBase.SaveToDataRowWithAllProperties(headerRow);
        headerCalculatedLine.LoadFromDataRowWithAllProperties(headerRow);
        headerRow.Delete();
        headerRow = null;
      }
      headerCalculatedLine.CalculatedObject = calculatedObject;
      headerCalculatedLine.CostSchemaTrans = costSchemaCode;
      headerCalculatedLine.IsHeaderTrans = true;
      // The header sits one level above its lines, which is the level of the parent line it stands
      // in for.
      headerCalculatedLine.HierarchyTrans = hierarchy - 1;
      headerCalculatedLine.ItemCodeTrans = productTree.TreeCodeSBO;
      headerCalculatedLine.ProductTreeTrans = productTree.TreeCodeSBO;
      headerCalculatedLine.QuantityProducedTrans = quantityProduced;
      // A zero or negative BOM quantity is treated as 1, so the divisions below always have a
      // divisor.
      decimal headerBaseQuantity = productTree.QuantitySBO;
      if (headerBaseQuantity <= 0)
        headerBaseQuantity = 1.0m;
      // At level 1, the ratio is the produced quantity per BOM quantity; deeper levels receive it
      // unchanged. For example, producing 1 from a BOM built for 10 gives 0.1.
      if (hierarchy == 1)
        ratio = quantityProduced / headerBaseQuantity;
      if (headerCalculatedLineBase != null)
      {
        headerCalculatedLine.HasSubTreeTrans = true;
        // A sub-tree header's quantity is the parent line's quantity per BOM quantity.
        // AddProductTreeAdjustSubTrees later moves this quantity into the sub-lines.
        headerCalculatedLine.QuantityTrans = headerCalculatedLineBase.QuantityTrans / headerBaseQuantity;
      }
      else
      {
        headerCalculatedLine.HasSubTreeTrans = false;
        headerCalculatedLine.QuantityTrans = productTree.QuantitySBO;
      }
      calculatedObject.Lines.Add(headerCalculatedLine);
      myObjectLineCounter++;
      // The closing in-house pass reads only lines added after the header, including any deeper
      // sub-tree lines, which its level check then skips.
      int oldLinesCount = calculatedObject.Lines.Count;

      decimal inHouse = 1.0m;

      // All lookups for this level run in one read-only transaction. Any failure rolls it back. A
      // MaCCError is rethrown as is; any other failure is rethrown with the original exception kept
      // as the inner exception. Recursive calls open their own transaction.
      using (var server = BxPPS_DAL.BxPPS_DALModulesManager.Get(Session).GetDALModule())
      {
      using (var tx = BLL.StartADONETReadOnlyTransaction(server, Session ))
      {
        try
        {
      // Loop-building in all products and sub products as LineItems and create them together with the PriceSchema- and CostSchema entries
      foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectRow productTreesLinesRow in productTreeLines)
      {
        // Calculate all cost
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow calculatedLine = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow();
        calculatedLine.DoInitializationToWorkAroundTheADONETInsanity(BLL.TempCode);
        calculatedLine.QuantityProducedTrans = productTreesLinesRow.QuantitySBO;
        calculatedLine.RowTypeTrans = productTreesLinesRow.RowType;
        if (calculatedLine.RowTypeTrans == BxPPSDataSet.VVBOMRowTypeEnum.Operation)
          calculatedLine.QuantityProducedTrans = quantityProduced;
        else
        {
          // Level 1 scales BOM quantities by the ratio. Deeper levels divide by the BOM quantity
          // and multiply by the parent's produced quantity. For example, at level 1 with ratio
          // 0.1, a line of 5 produces 0.5; at level 2 with BOM quantity 4 and a parent producing
          // 0.5, a line of 8 produces 1.
          if (hierarchy > 1)
            calculatedLine.QuantityProducedTrans = (calculatedLine.QuantityProducedTrans / headerBaseQuantity) * quantityProduced;
          else
            calculatedLine.QuantityProducedTrans = calculatedLine.QuantityProducedTrans * ratio;
        }
        // BOM quantities for co-products may be negative. Here the produced quantity is kept
        // positive, and the sign is applied later in AddProductTreeSetQuantitiesAndTimes.
        calculatedLine.QuantityProducedTrans = System.Math.Abs(calculatedLine.QuantityProducedTrans);
        calculatedLine.CalculationBaseQuantityTrans = calculationBaseQuantity;
        calculatedLine.CalculatedObject = calculatedObject;
        calculatedLine.CostSchemaTrans = costSchemaCode;
        calculatedLine.HierarchyTrans = hierarchy;
        calculatedLine.ItemCodeTrans = productTreesLinesRow.ItemCodeSBO;
        // The quantity relative to the BOM quantity, so 5 of 10 gives 0.5. Sub-tree adjustment may
        // multiply it later.
        calculatedLine.QuantityTrans = productTreesLinesRow.QuantitySBO / headerBaseQuantity;
        calculatedLine.PriceListTrans = productTreesLinesRow.PriceListSBO;
        calculatedLine.PriceTrans = productTreesLinesRow.PriceSBO;
        calculatedLine.ProcurementMethodTrans = BxPPSDataSet.VVProcurementMethodEnum.Make;

        if (!BxCoreUtility.IsEmpty(calculatedLine.ItemCodeTrans))
        {
          BxPPSDataSet.VVProcurementMethodEnum procurementMethod = BxPPSDataSet.VVProcurementMethodEnum.Buy;
          // The procurement method cache is filled in batches where possible. A single
          // transactional lookup runs only for a code not yet seen. An unknown item keeps the
          // default Make set above.
          if (myProcurementMethodsByItemCode.TryGetValue(calculatedLine.ItemCodeTrans, out procurementMethod)) {
            calculatedLine.ProcurementMethodTrans = procurementMethod;
          } else {
            BxPPSDataSet.ItemsRow item = BLL.ItemsGetByItemCode_InTX(tx, calculatedLine.ItemCodeTrans, false);
            if (item != null) {
              procurementMethod = item.ProcurementMethodSBO;
              myProcurementMethodsByItemCode.Add(calculatedLine.ItemCodeTrans, procurementMethod);
              calculatedLine.ProcurementMethodTrans = procurementMethod;
              item.Delete();
              item = null;
            }
          }
        }

        if (calculatedLine.RowTypeTrans == BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Operation)
        {
          // A missing BxID raises a plain Exception, not a MaCCError. The catch below wraps it,
          // and AddProductTree does not turn it into a false return.
          if (productTreesLinesRow.BxID == null)
            throw new Exception(BxPPSLocalization.L.BoMWithCodeHasMissingBXIDsPleaseRepairFormat(productTree.TreeCodeSBO));
          BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectRow operation = GetProductTreeOperationByBxID(tx, server, productTreesLinesRow.BxID);
          if (operation == null)
            throw new MaCCError(BxPPSLocalization.L.CannotGetOperationDataForLineItemBXIDFormat(productTreesLinesRow.LineNumberSBO + 1, productTreesLinesRow.ItemCodeSBO, productTreesLinesRow.BxID));
          calculatedLine.ProductTreeOperationTrans = operation.Code;
          calculatedLine.SetupTimeTrans = UnitConverter.ConvertFromBaseTime(operation.SetupTimeInSeconds, operation.OperationTimeUoM);
          calculatedLine.JobTimeTrans = UnitConverter.ConvertFromBaseTime(operation.JobTimeInSeconds, operation.OperationTimeUoM);
          calculatedLine.TeardownTimeTrans = UnitConverter.ConvertFromBaseTime(operation.TeardownTimeInSeconds, operation.OperationTimeUoM);
          calculatedLine.TimeBaseTrans = operation.TimeBase;
          if (BxCoreUtility.IsEmpty(calculatedLine.TimeBaseTrans))
            calculatedLine.TimeBaseTrans = 1.0m;
          calculatedLine.TimeUnitTrans = operation.OperationTimeUoM;
          // Outsourced operations copy their in-house value and items per outsourcing unit from
          // the operation; all other operations use 1.0 for both.
          if (operation.IsOutsourced)
          {
            calculatedLine.InHouseRatioTrans = operation.InHouseQuantity;
            calculatedLine.ItemsPerOutsourcingUnitTrans = operation.ItemsPerOutsourcingUnit;
          }
          else
          {
            calculatedLine.InHouseRatioTrans = 1.0m;
            calculatedLine.ItemsPerOutsourcingUnitTrans = 1.0m;
          }
          // Remembered so that the co-products following this operation get its ratio.
          inHouse = calculatedLine.InHouseRatioTrans;
        }
        else if (calculatedLine.RowTypeTrans == BxPPSDataSet.VVBOMRowTypeEnum.Co_Product)
        {
          calculatedLine.InHouseRatioTrans = inHouse;
        }
        else
          calculatedLine.InHouseRatioTrans = 1.0m;

        // Only Make items that are neither operations nor co-products are checked for a BOM of
        // their own. Buy items always stay leaf lines.
        if (calculatedLine.RowTypeTrans != BxPPSDataSet.VVBOMRowTypeEnum.Operation && calculatedLine.RowTypeTrans != BxPPSDataSet.VVBOMRowTypeEnum.Co_Product &&
           calculatedLine.ProcurementMethodTrans == BxPPSDataSet.VVProcurementMethodEnum.Make)
        {
          BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreesObjectRow bomLineBom = GetBomByProductCode(tx, server, calculatedLine.ItemCodeTrans);

          // Loop through sub-structure
          if (bomLineBom != null)
          {
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectList bomSubLines = GetBomLinesByProductCode(tx, server, calculatedLine.ItemCodeTrans);

            List<string> productCodes = new List<string>();
            foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectRow bomLinesRow in bomSubLines)
            {
              string itemCode = bomLinesRow.ItemCodeSBO;

              if ((!productCodes.Contains(itemCode)) && (!myProcurementMethodsByItemCode.ContainsKey(itemCode)))
                productCodes.Add(itemCode);
            }
            // The procurement methods of the sub-lines are loaded in one batch in the same
            // transaction. Assigning through the indexer overwrites a code instead of failing on
            // it.
            if (productCodes.Count > 0)
            {
              BxPPSDataSets.BxPPSDataSet.ItemsDataTable itemsRows = BLL.ItemsQueryByItemCodes_InTX(tx, productCodes);

              foreach (BxPPSDataSet.ItemsRow item in itemsRows)
              {
                myProcurementMethodsByItemCode[item.ItemCodeSBO] = item.ProcurementMethodSBO;
              }
              BxPPSDataSet.ClearDisposeNullDataTable(itemsRows);
            }

            string subSchemaCode = costSchemaCode;
            // Without same-schema recursion, each sub-tree uses its item's default cost schema,
            // cached by item. A missing default is a MaCCError, and GetCostSchemaCalculator
            // validates the schema right away so a broken schema fails here.
            if (!RecurseSameSchema)
            {
              if (!mySchemaCodesByItemCodes.TryGetValue(calculatedLine.ItemCodeTrans, out subSchemaCode))
              {
                string error;
                subSchemaCode = BLL.MaCCCostSchemaGetDefaultForItemInner(calculatedLine.ItemCodeTrans, server, tx, out error);
                if (subSchemaCode == null)
                  throw new MaCCError(error);
                mySchemaCodesByItemCodes.Add(calculatedLine.ItemCodeTrans, subSchemaCode);
              }
              GetCostSchemaCalculator(subSchemaCode);
            }
            // The sub-tree is built for the quantity this line produces. An empty calculation base
            // quantity becomes 1.
            decimal subQuantityProduced = calculatedLine.QuantityProducedTrans;
            decimal subCalculationBaseQuantity = bomLineBom.CalculationBaseQuantity;
            if (BxCoreUtility.IsEmpty(subCalculationBaseQuantity))
              subCalculationBaseQuantity = 1.0m;
            // This line is passed as the header base, so it appears only once, as the header of
            // its sub-tree.
            AddProductTreeLines(calculatedObject, bomLineBom, bomSubLines, hierarchy + 1, subQuantityProduced, subCalculationBaseQuantity, subSchemaCode, calculatedLine, ratio);
          }
          else
          {
            calculatedObject.Lines.Add(calculatedLine);
            myObjectLineCounter++;
          }
        }
        else
        {
          calculatedObject.Lines.Add(calculatedLine);
          myObjectLineCounter++;
        }
      }
      // Commits the read-only transaction only after every line of this level and all recursive
      // calls have been built.
      tx.Commit();
      }
      catch (Exception ex)
      {
        tx.Rollback();
        if (ex is MaCCError)
          throw;
        throw new Exception(ex.Message,ex);
      }
     }
     }
        
      // Same backward pass as in AddProductionOrderLines, limited to lines on this level. Lines of
      // deeper sub-trees fail the level check and keep their own ratios.
      inHouse = 1.0m;
      for (int i = calculatedObject.Lines.Count - 1; i >= oldLinesCount; i--)
      {
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow calculatedLine = calculatedObject.Lines[i];
        if (calculatedLine.HierarchyTrans == hierarchy)
        {
          if (calculatedLine.RowTypeTrans == BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Operation)
            inHouse = calculatedLine.InHouseRatioTrans;
          else if (calculatedLine.RowTypeTrans == BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.OperationRessource)
            calculatedLine.InHouseRatioTrans = inHouse;
        }
      }
    }

    /// <summary>
    /// Caches tree operations by BxID. CalculateLineCostSetCostAmounts calls it without a
    /// transaction, so a miss there uses the session query.
    /// </summary>
    private BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectRow GetProductTreeOperationByBxID(BxIDALTransaction tx, BxPPSDALModules.BxPPSDALModule dal, string bxID)
    {
      BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectRow pto = null;

      if (!myProductTreeOperationsByID.TryGetValue(bxID, out pto))
      {
        if (dal != null && tx != null)
        {
          pto = BLL.ProductTreeOperationGetByCodeInner(bxID, true, true, dal, tx);
        }
        else
        {
          pto = BLL.ProductTreeOperationGetByCode(Session, bxID, true, true);
        }

        myProductTreeOperationsByID.Add(bxID, pto);
      }

      return pto;
    }

    /// <summary>
    /// For each sub-tree header, the in-house share of its quantity is moved into the lines
    /// directly beneath it. For example, a header quantity of 0.5 with ratio 1 leaves 0 on the
    /// header and turns a sub-line of 2 into 1. Headers are visited in list order, so a nested
    /// header is scaled first and then passes its own scaled quantity down when the loop reaches
    /// it.
    /// </summary>
    protected void AddProductTreeAdjustSubTrees(BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow calculatedObject)
    {
      for (int i = 0; i < calculatedObject.Lines.Count; i++)
      {
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow headerCalculatedLine = calculatedObject.Lines[i];
        if (headerCalculatedLine.HasSubTreeTrans)
        {
          int subHierarchy = headerCalculatedLine.HierarchyTrans + 1;
          // Make lines that become headers keep an in-house ratio of 1.0 from AddProductTreeLines.
          // In that case the whole quantity is inherited and the header quantity drops to 0.
          decimal inheritQuantity = headerCalculatedLine.QuantityTrans * headerCalculatedLine.InHouseRatioTrans;
          headerCalculatedLine.QuantityTrans = headerCalculatedLine.QuantityTrans - inheritQuantity;
          headerCalculatedLine.InHouseRatioTrans = 0.0m;
          for (int j = i + 1; j < calculatedObject.Lines.Count; j++)
          {
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow subCalculatedLine = calculatedObject.Lines[j];
            // A line on a higher level ends this sub-tree. Deeper lines are left to their own
            // header.
            if (subCalculatedLine.HierarchyTrans < subHierarchy)
              break;
            if (subCalculatedLine.HierarchyTrans == subHierarchy)
            {
              subCalculatedLine.QuantityTrans = subCalculatedLine.QuantityTrans * inheritQuantity;
            }
          }
        }
      }
    }

    /// <summary>
    /// Sets prices for non-header lines that name a price list. Price and currency come from a
    /// cache keyed by item and price list, or from the BLL. They are converted to local currency at
    /// CalculationDate and stored on the line. A line without any price throws, a failed conversion
    /// throws, and a zero material price only adds an entry to the error list.
    /// </summary>
    protected void AddProductTreeSetPrices(BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow calculatedObject)
    {
      // The local currency is passed to the price lookup, which takes it into account when it
      // reports a price and currency.
      string localCurrency = BLL.GetLocalCurrencyFromCompanyDetails(Session);

      foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow calculatedLine in calculatedObject.Lines)
      {
        if (!calculatedLine.IsHeaderTrans && !BxCoreUtility.IsEmpty(calculatedLine.PriceListTrans))
        {
          // decimal.MinValue with a null currency marks "no price found", which throws below.
          decimal price = decimal.MinValue;
          string currency = null;
          int priceListNo = calculatedLine.PriceListTrans;

          BxDictionary<int, KeyValuePair<decimal, string>> lineCurrencies;
          KeyValuePair<decimal, string> cached;
          if (myPriceCurrencyListByItemCodePriceList.TryGetValue(calculatedLine.ItemCodeTrans, out lineCurrencies) &&
            lineCurrencies.TryGetValue(priceListNo, out cached))
          {
            price = cached.Key;
            currency = cached.Value;
          }
          else
          {
            bool success = BLL.ItemGetPriceAndCurrencyForPriceList(Session, calculatedLine.ItemCodeTrans, priceListNo, out price, out currency, localCurrency);          
            if (success)
            {
              if(lineCurrencies == null || lineCurrencies.Count == 0)
              {
                lineCurrencies = new BxDictionary<int, KeyValuePair<decimal, string>>();
                myPriceCurrencyListByItemCodePriceList.Add(calculatedLine.ItemCodeTrans, lineCurrencies);
              }
              lineCurrencies[priceListNo] = new KeyValuePair<decimal, string>(price, currency);
              cached = lineCurrencies[priceListNo];
            }
          }

          // Goes on when either a price or a currency was returned. An empty currency counts as
          // local currency.
          if (price != decimal.MinValue || currency != null) {
            if (BxCoreUtility.IsEmpty(currency))
              currency = CurrencyConverter.LocalCurrency;
            decimal convPrice;
            if (!CurrencyConverter.ConvertToLocalCurrency(price, currency, CalculationDate, out convPrice))
            {
              throw new MaCCError(BxPPSLocalization.L.MaCCCouldNotGetPriceOfItemFromPriceListFormat(calculatedLine.ItemCodeTrans,
                BxCoreUtility.ToString(PriceListVV[calculatedLine.PriceListTrans.ToString()]), BxPPSLocalization.L.NoCurrencyConversionFormat(currency, CalculationDate)));
            }
            calculatedLine.PriceTrans = convPrice;
            // Zero material prices are reported with the object's item code, but the calculation
            // goes on.
            if ((calculatedLine.PriceTrans == 0.0m) && (calculatedLine.RowTypeTrans == BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Material))
            {
              myErrorList.Add(new MaCCErrorItem(BxPPSDataSets.BxPPSDataSet.VVMRPErrorEntryTypeEnum.Material,
              BxPPSLocalization.L.PriceIs0ForItemPriceListFormat(calculatedLine.ItemCodeTrans, BxCoreUtility.ToString(PriceListVV[calculatedLine.PriceListTrans.ToString()])),
              calculatedObject.ItemCodeTrans, 0));
            }
          }
          else
          {
            throw new MaCCError(BxPPSLocalization.L.NoPriceForItemInPriceListFormat(calculatedLine.ItemCodeTrans, BxCoreUtility.ToString(calculatedLine.PriceListTrans)));
          }
        }
      }
    }

    /// <summary>
    /// Spreads each line's quantity and price into the purchased, in-house, outsourced or
    /// by-product fields according to row type, and turns operation times into totals. It runs
    /// after prices are set because it copies PriceTrans.
    /// </summary>
    protected void AddProductTreeSetQuantitiesAndTimes(BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow calculatedObject)
    {
      foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow calculatedLine in calculatedObject.Lines)
      {
        switch (calculatedLine.RowTypeTrans)
        {
          case BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.LaborCost:
          case BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.IndirectCost:
          case BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Material:
            // Buy lines are costed on the produced quantity, and other lines on the per-unit
            // quantity.
            if (calculatedLine.ProcurementMethodTrans == BxPPSDataSets.BxPPSDataSet.VVProcurementMethodEnum.Buy)
            {
              calculatedLine.PurchasedQuantityTrans = calculatedLine.QuantityProducedTrans;
              calculatedLine.PurchasingPriceTrans = calculatedLine.PriceTrans;
            }
            else
            {
              calculatedLine.InHouseQuantityTrans = calculatedLine.QuantityTrans;
              calculatedLine.InHousePriceTrans = calculatedLine.PriceTrans;
            }
            break;
          case BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.OperationRessource:
            // Resource lines are scaled by the in-house ratio, so under an operation with ratio
            // 0.6 only 60 % of the resource quantity is charged.
            if (calculatedLine.ProcurementMethodTrans == BxPPSDataSets.BxPPSDataSet.VVProcurementMethodEnum.Buy)
            {
              calculatedLine.PurchasedQuantityTrans = calculatedLine.QuantityProducedTrans * calculatedLine.InHouseRatioTrans;
              calculatedLine.PurchasingPriceTrans = calculatedLine.PriceTrans;
            }
            else
            {
              calculatedLine.InHouseQuantityTrans = calculatedLine.QuantityTrans * calculatedLine.InHouseRatioTrans;
              calculatedLine.InHousePriceTrans = calculatedLine.PriceTrans;
            }
            break;
          case BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Operation:
            switch (myCalculationType)
            {
              case BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.GeneralCalculation:
              case BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Planned:
              default:
                // Only general calculations derive an outsourced quantity from the operation's
                // outsourced share. For example, producing 50 with ratio 0.6 and 1 item per unit
                // gives 20.
                if (CalculationType == BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.GeneralCalculation)
                {
                  calculatedLine.OutsourcedQuantityTrans = calculatedLine.QuantityProducedTrans * (1.0m - calculatedLine.InHouseRatioTrans) * calculatedLine.ItemsPerOutsourcingUnitTrans;
                  calculatedLine.OutsourcingPriceTrans = calculatedLine.PriceTrans;
                }
                // Planned orders count one cycle. Otherwise the cycle count is the produced
                // quantity over the calculation base, so 50 over 10 gives 5, and setup and
                // teardown times are multiplied by it and by the in-house ratio.
                calculatedLine.CycleCountTrans = myCalculationType == BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Planned ?
                  1 :
                  calculatedLine.QuantityProducedTrans / calculatedLine.CalculationBaseQuantityTrans;
                calculatedLine.SetupTimeTrans = calculatedLine.SetupTimeTrans * calculatedLine.InHouseRatioTrans * calculatedLine.CycleCountTrans;
                // Job time is per time base. For example, a job time of 0.1 with time base 1,
                // ratio 1 and 50 produced gives 5 under GeneralCalculation.
                calculatedLine.JobTimeTrans = calculatedLine.JobTimeTrans * calculatedLine.InHouseRatioTrans * (CalculationType == BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.GeneralCalculation ? calculatedLine.QuantityProducedTrans : calculatedLine.QuantityTrans) / calculatedLine.TimeBaseTrans;
                calculatedLine.TeardownTimeTrans = calculatedLine.TeardownTimeTrans * calculatedLine.InHouseRatioTrans * calculatedLine.CycleCountTrans;
                break;
              case BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Projected:
              case BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Actual:
                // Operation headers of Projected and Actual orders carry no quantity and no
                // cycles; their work center lines hold those.
                if (calculatedLine.IsHeaderTrans)
                {
                  calculatedLine.QuantityTrans = 0;
                  if (CalculationType == BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum.GeneralCalculation)
                  {
                    calculatedLine.OutsourcingPriceTrans = calculatedLine.PriceTrans;
                  }
                  calculatedLine.CycleCountTrans = 0;
                }
                break;
            }
            // Operations never carry in-house material quantity or price.
            calculatedLine.InHouseQuantityTrans = 0.0m;
            calculatedLine.InHousePriceTrans = 0.0m;
            break;
          case BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Co_Product:
            // The by-product quantity is negated, so the by-product cost reduces the line's
            // material cost.
            calculatedLine.ByProductQuantityTrans = -calculatedLine.QuantityProducedTrans;
            calculatedLine.ByProductPriceTrans = calculatedLine.PriceTrans;
            break;
        }
      }
    }

    /// <summary>
    /// True only in price-calculation mode, and only for finished objects without errors that did
    /// not come from a production order.
    /// </summary>
    protected bool IsPriceCalculatedForObject(BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow calculatedObject)
    {
      return ForPriceCalculation &&
             calculatedObject.IsReadyTrans &&
             BxCoreUtility.IsEmpty(calculatedObject.ProductionOrderTrans) &&
             BxCoreUtility.IsEmpty(calculatedObject.ErrorTrans);
    }

    /// <summary>
    /// Clears the error list once, then calculates objects one at a time until all are ready.
    /// </summary>
    public void CalculateAll()
    {
      myErrorList.Clear();
      while (CalculateOne()) ;
    }

    /// <summary>
    /// Frees the lines of the object at the cursor unless details are collected. CalculateObject
    /// calls it after an error on that object.
    /// </summary>
    public void ClearLastCalculatedObjectLines()
    {
      if (!myCollectDetails)
      {
        if(myLastCalculated >= 0 && myLastCalculated < myCalculatedObjects.Count)
          myCalculatedObjects[myLastCalculated].Lines.Clear();
      }
    }

    /// <summary>
    /// Moves the cursor past ready objects, wrapping to 0, and calculates the first object that is
    /// not ready. While ReadyCount matches the number of ready objects, such an object exists and
    /// the loop ends. Returns whether any objects remain.
    /// </summary>
    public bool CalculateOne()
    {
      if (IsAllReady)
        return false;
      while (myCalculatedObjects[myLastCalculated].IsReadyTrans)
      {
        if (++myLastCalculated >= myCalculatedObjects.Count)
          myLastCalculated = 0;
      }
      CalculateObject(myLastCalculated);
      return !IsAllReady;
    }

    /// <summary>
    /// Runs cost first, then price. A MaCCError stores its message on the object, counts an error
    /// and clears its lines. The object is marked ready either way, so CalculateOne moves on. Other
    /// exceptions leave the object not ready.
    /// </summary>
    protected void CalculateObject(int objectIndex)
    {
      BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow calculatedObject = myCalculatedObjects[objectIndex];
      if (!calculatedObject.IsReadyTrans)
      {
        try
        {
          CalculateObjectCost(calculatedObject);
          CalculateObjectPrice(calculatedObject);
        }
        catch (MaCCError e)
        {
          calculatedObject.ErrorTrans = e.Message;
          myErrorCount++;
          ClearLastCalculatedObjectLines();
        }
        calculatedObject.IsReadyTrans = true;
        myReadyCount++;
      }
    }

    /// <summary>
    /// Writes the object's summed intermediate costs into the matching cost schema lines of the
    /// first line, when that line is a header.
    /// </summary>
    protected void CopyCalculatedIntermediateCostsToFirstHeaderLineAsDebug(BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow calculatedObject)
    {
      if (calculatedObject.Lines != null && calculatedObject.Lines.Count > 0 && calculatedObject.Lines[0].IsHeaderTrans)
      {
        foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedCostSchemaLineObjectRow lineRow in calculatedObject.Lines[0].CostSchemaLines)
        {
          decimal calculatedIntermediateCosts;
          if (!BxCoreUtility.IsEmpty(lineRow.IntermediateCostTrans) && 
						calculatedObject.CalculatedIntermediateCosts.TryGetValue(lineRow.IntermediateCostTrans, out calculatedIntermediateCosts))
            lineRow.ResultTrans = calculatedIntermediateCosts;
        }
      }
    }

    /// <summary>
    /// Sums the cost schema results of all non-header lines in partList for each intermediate cost,
    /// and writes the sums into the first line's schema lines with the same intermediate cost.
    /// Header schema lines without an intermediate cost are removed, so a header keeps only
    /// aggregated values. Nested headers in the range are not used as sources, so their sums are
    /// not counted twice.
    /// </summary>
    protected void CopyCalculatedIntermediateCostsToFirstHeaderLine(BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow[] partList)
    {
      if (!partList[0].IsHeaderTrans)
        return;

      BxDictionary<string, decimal> calculatedIntermediateCosts = new BxDictionary<string, decimal>();

      foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow lineRow in partList)
      {
        if (!lineRow.IsHeaderTrans)
        {
          foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedCostSchemaLineObjectRow lineItemRow in lineRow.CostSchemaLines)
          {
            if (!BxCoreUtility.IsEmpty(lineItemRow.IntermediateCostTrans))
            {
              decimal ic;
              ic = 0;
              // TryGetValue leaves 0 on a miss, so the first contribution starts the sum.
              calculatedIntermediateCosts.TryGetValue(lineItemRow.IntermediateCostTrans, out ic);
              calculatedIntermediateCosts[lineItemRow.IntermediateCostTrans] = ic + lineItemRow.ResultTrans;
            }
          }
        }
      }
      // Rows are collected first and removed afterwards, because removing them while enumerating
      // CostSchemaLines would change the collection inside the loop.
      List<BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedCostSchemaLineObjectRow> lineRowsCopy =
        new List<BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedCostSchemaLineObjectRow>();

      foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedCostSchemaLineObjectRow lineRow in partList[0].CostSchemaLines)
      {
        if (!BxCoreUtility.IsEmpty(lineRow.IntermediateCostTrans))
        {
          decimal calcCost = 0;
          if (calculatedIntermediateCosts.TryGetValue(lineRow.IntermediateCostTrans, out calcCost))
            lineRow.ResultTrans = calcCost;
        }
        else
          lineRowsCopy.Add(lineRow);
      }

      foreach (var row in lineRowsCopy)
        partList[0].CostSchemaLines.Remove(row);
    }

    /// <summary>
    /// Copies the calculated cost hierarcy to the direct header lines.
    /// </summary>
    /// <param name="calculatedObject">The calculated object.</param>
    protected void CopyCalculatedCostsHierarcyToHeaderLines(BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow calculatedObject)
    {
      var partList = new List<BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow>();
      foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow line in calculatedObject.Lines)
        partList.Add(line);
      if (partList.Count < 2)
        return;

      // Walking from the end, each header except the last line gets the range up to the last line
      // of its sub-tree, which is the line before the first later line on its own level or higher.
      // The first line takes the whole list. For example, in H0 at level 0, H1 at level 1, A at
      // level 2 and B at level 1, H1 gets H1 and A, and H0 gets all four lines.
      for (int i = partList.Count - 1; i >= 0; i--)
      {
        if (partList[i].IsHeaderTrans && i <= partList.Count - 2)
        {
          int j = i;
          if (i == 0)
          {
            j = partList.Count - 1;
          }
          else
          {
            j = i + 1;
            for (; j < partList.Count; j++)
              if (partList[j].HierarchyTrans <= partList[i].HierarchyTrans)
              {
                j--;
                break;
              }
          }
          if (j >= partList.Count)
            j = partList.Count - 1;

          if (i < j)
          {
            var sourceArray = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow[j - i + 1];
            partList.CopyTo(i, sourceArray, 0, j - i + 1);
            CopyCalculatedIntermediateCostsToFirstHeaderLine(sourceArray);
          }
        }
      }
    }

    /// <summary>
    /// Cuts strings longer than maxLength to maxLength minus 4 characters and adds three dots. For
    /// example, a 10-character string with a maxLength of 8 becomes 4 characters plus dots, 7 in
    /// all. A maxLength below 4 throws.
    /// </summary>
    protected string TrimStringLengthWithDots(string str, int maxLength)
    {
      if (maxLength < 4)
        throw (new Exception("MaxLength must be >= 4"));
      if (str.Length > maxLength)
        str = str.Substring(0, maxLength - 4) + "...";
      return str;
    }

    /// <summary>
    /// Leaves a margin of 5 below the column's maximum length. A 50-character column allows 45, so
    /// longer strings become 41 characters plus dots.
    /// </summary>
    protected string TrimStringToDataColumnWithDots(string str, DataColumn col)
    {
      int maxLength = BxCoreUtility.GetDataColumnMaxLength(col);
      str = TrimStringLengthWithDots(str, maxLength - 5);
      return str;
    }

    /// <summary>
    /// For each line, collects cost types and computes the base cost fields, then evaluates every
    /// cost schema line in order as an expression through the BLL and stores the result in a new
    /// calculated schema line. Results with an intermediate cost are also summed for the whole
    /// object. The first failure records its message on the schema line and on the line, then stops
    /// the object. Afterwards intermediate costs are copied up to the header lines.
    /// </summary>
    protected void CalculateObjectCost(BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow calculatedObject)
    {
      foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow calculatedLine in calculatedObject.Lines)
      {
        try
        {
          calculatedLine.CostDebug = DebugCalcResult ? new CalcCostDebugger() : null;
          // Cost types must be collected before the base fields, because the base fields multiply
          // their amounts.
          CalculateLineCostSetCostAmounts(calculatedLine);
          CalculateLineCostSetBaseFields(calculatedLine);
          MaCCCostSchemaCalculator costSchemaCalculator = GetCostSchemaCalculator(calculatedLine.CostSchemaTrans);
          List<string> costSchemaFormulas = new List<string>();
          int noOfCostSchemaLines = costSchemaCalculator.Schema.Lines.Count;
          for (int i = 0; i < noOfCostSchemaLines; i++)
          {
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostSchemaLineObjectRow schemaLine = costSchemaCalculator.Schema.Lines[i];
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedCostSchemaLineObjectRow calcSchemaLine = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedCostSchemaLineObjectRow();
            calcSchemaLine.Code = calcSchemaLine.Name = BLL.TempCode;
            calcSchemaLine.LineNoTrans = i + 1;
            calcSchemaLine.LineIDTrans = schemaLine.LineID;
            calcSchemaLine.DescriptionTrans = schemaLine.Description;
            calcSchemaLine.IntermediateCostTrans = schemaLine.IntermediateCost;
            calcSchemaLine.ResultTrans = 0.0m;
            // The schema line is attached before evaluation, so a failure can still be recorded on
            // it.
            calculatedLine.CostSchemaLines.Add(calcSchemaLine);
            try
            {
              CalcExpressionDebugger calcDebugger = DebugCalcResult ? new CalcExpressionDebugger() : null;
              string expression = costSchemaCalculator.BuildExpression(i, calculatedLine, calcDebugger);
              if (DebugCalcResult)
                calcSchemaLine.ExpressionDebugger = calcDebugger;
              string error;
              decimal result = BLL.MaCCCalculateExpression(Session, expression, out error);
              costSchemaFormulas.Add(expression);
              if (!BxCoreUtility.IsEmpty(error))
                throw new MaCCError(error);
              calcSchemaLine.ResultTrans = result;
              if (!BxCoreUtility.IsEmpty(schemaLine.IntermediateCost))
              {
                decimal oldIntermediateCost;
                oldIntermediateCost = 0;
                // Sums each intermediate cost across all lines of the object.
                // CopyCalculatedIntermediateCostsToFirstHeaderLineAsDebug reads these totals.
                calculatedObject.CalculatedIntermediateCosts.TryGetValue(schemaLine.IntermediateCost, out oldIntermediateCost);
                calculatedObject.CalculatedIntermediateCosts[schemaLine.IntermediateCost] = oldIntermediateCost + result;
              }
            }
            catch (MaCCError e)
            {
              calcSchemaLine.ErrorTrans = e.Message;
              throw e;
            }
          }
        }
        catch (MaCCError e)
        {
          calculatedLine.ErrorTrans = e.Message;
          throw e;
        }
      }
      CopyCalculatedCostsHierarcyToHeaderLines(calculatedObject);
    }

    /// <summary>
    /// Rounds a unit price by the price list's method and rule: Down floors, Up ceils, and any
    /// other rule uses BxCoreUtility.Round. Digits rounds to one decimal place, so 12.34 rounded up
    /// gives 12.4. UnitaryDigit rounds to whole units, and Decimals rounds to tens, so 123 rounded
    /// down gives 120. An unknown method returns the price unchanged.
    /// </summary>
    public decimal GetRoundedPriceForPriceList(decimal originalPrice, BxPPSDataSet.PriceListRow priceList)
    {
      decimal newResultPerUnit;
      switch (priceList.RoundingMethodSBO)
      {
        case BxPPSDataSet.VVRoundingMethodEnum.Digits:
          switch (priceList.RoundingRule)
          {
            case BxPPSDataSets.BxPPSDataSet.VVRoundingRuleEnum.Down:
              newResultPerUnit = Math.Floor(originalPrice * 10) / 10;
              break;
            case BxPPSDataSets.BxPPSDataSet.VVRoundingRuleEnum.Up:
              newResultPerUnit = Math.Ceiling(originalPrice * 10) / 10;
              break;
            default:
              newResultPerUnit = BxCoreUtility.Round(originalPrice, 1);
              break;
          }
          break;
        case BxPPSDataSet.VVRoundingMethodEnum.UnitaryDigit:
          switch (priceList.RoundingRule)
          {
            case BxPPSDataSets.BxPPSDataSet.VVRoundingRuleEnum.Down:
              newResultPerUnit = Math.Floor(originalPrice);
              break;
            case BxPPSDataSets.BxPPSDataSet.VVRoundingRuleEnum.Up:
              newResultPerUnit = Math.Ceiling(originalPrice);
              break;
            default:
              newResultPerUnit = BxCoreUtility.Round(originalPrice);
              break;
          }
          break;
        case BxPPSDataSet.VVRoundingMethodEnum.Decimals:
          switch (priceList.RoundingRule)
          {
            case BxPPSDataSets.BxPPSDataSet.VVRoundingRuleEnum.Down:
              newResultPerUnit = Math.Floor(originalPrice / 10) * 10;
              break;
            case BxPPSDataSets.BxPPSDataSet.VVRoundingRuleEnum.Up:
              newResultPerUnit = Math.Ceiling(originalPrice / 10) * 10;
              break;
            default:
              newResultPerUnit = BxCoreUtility.Round(originalPrice / 10) * 10;
              break;
          }
          break;
        case BxPPSDataSet.VVRoundingMethodEnum.Specified:
          // Rounds to the next power of ten above RoundFormat and then adds RoundFormat back. For
          // example, with a RoundFormat of 9 the factor is 10, and 123.45 minus 9 is 114.45. Down
          // gives 110 + 9 = 119, and Up gives 120 + 9 = 129. A RoundFormat of 0 leaves the price
          // unchanged.
          if (priceList.RoundFormat == 0)
            newResultPerUnit = originalPrice;
          else
          {
            int digits = (int)Math.Floor(Math.Log10((double)priceList.RoundFormat)) + 1;
            decimal digitsFactor = (decimal)Math.Pow(10, digits);
            newResultPerUnit = originalPrice - priceList.RoundFormat;
            switch (priceList.RoundingRule)
            {
              case BxPPSDataSets.BxPPSDataSet.VVRoundingRuleEnum.Down:
                newResultPerUnit = Math.Floor(newResultPerUnit / digitsFactor) * digitsFactor;
                break;
              case BxPPSDataSets.BxPPSDataSet.VVRoundingRuleEnum.Up:
                newResultPerUnit = Math.Ceiling(newResultPerUnit / digitsFactor) * digitsFactor;
                break;
              default:
                newResultPerUnit = BxCoreUtility.Round(newResultPerUnit / digitsFactor) * digitsFactor;
                break;
            }
            newResultPerUnit = newResultPerUnit + priceList.RoundFormat;
          }
          break;
        case BxPPSDataSet.VVRoundingMethodEnum.Gauge:
          // Rounds to a multiple of RoundFormat. With 0.05, a price of 1.23 becomes 1.20 rounded
          // down and 1.25 rounded up. A RoundFormat of 0 leaves the price unchanged.
          if (priceList.RoundFormat == 0)
            newResultPerUnit = originalPrice;
          else
          {
            switch (priceList.RoundingRule)
            {
              case BxPPSDataSets.BxPPSDataSet.VVRoundingRuleEnum.Down:
                newResultPerUnit = Math.Floor(originalPrice / priceList.RoundFormat) * priceList.RoundFormat;
                break;
              case BxPPSDataSets.BxPPSDataSet.VVRoundingRuleEnum.Up:
                newResultPerUnit = Math.Ceiling(originalPrice / priceList.RoundFormat) * priceList.RoundFormat;
                break;
              default:
                newResultPerUnit = BxCoreUtility.Round(originalPrice / priceList.RoundFormat) * priceList.RoundFormat;
                break;
            }
          }
          break;
        default:
          newResultPerUnit = originalPrice;
          break;
      }
      return newResultPerUnit;
    }

    /// <summary>
    /// Evaluates every price schema line of the object. For lines that name a price list, it rounds
    /// the new unit price, reads the item's current price and converts the results into the price
    /// list's currency. The first failure records its message on the schema line and stops the
    /// object. GetCalculatedPrices later reads these lines.
    /// </summary>
    protected void CalculateObjectPrice(BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow calculatedObject)
    {
      MaCCPriceSchemaCalculator priceSchemaCalculator = GetPriceSchemaCalculator(calculatedObject.PriceSchemaTrans);
      for (int i = 0; i < priceSchemaCalculator.Schema.Lines.Count; i++)
      {
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCPriceSchemaLineObjectRow schemaLine = priceSchemaCalculator.Schema.Lines[i];
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedPriceSchemaLineObjectRow calcSchemaLine = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedPriceSchemaLineObjectRow();
        calcSchemaLine.Code = calcSchemaLine.Name = BLL.TempCode;
        calcSchemaLine.LineNoTrans = i + 1;
        calcSchemaLine.LineIDTrans = schemaLine.LineID;
        calcSchemaLine.DescriptionTrans = schemaLine.Description;
        calcSchemaLine.ResultTrans = 0.0m;
        calcSchemaLine.ResultPerUnitTrans = 0.0m;
        calcSchemaLine.LocalCurrencyTrans = CurrencyConverter.LocalCurrency;
        calcSchemaLine.IntermediateCostTrans = schemaLine.IntermediateCost;
        calcSchemaLine.PriceListTrans = schemaLine.PriceList;
        calcSchemaLine.IsManualTrans = false;
        calcSchemaLine.OldPriceTrans = 0.0m;
        calcSchemaLine.NewPricePerUnitTrans = 0.0m;
        calcSchemaLine.NewPriceTotalTrans = 0.0m;
        calcSchemaLine.DifferenceTrans = 0.0m;
        calculatedObject.PriceSchemaLines.Add(calcSchemaLine);
        try
        {
          CalcExpressionDebugger calcDebugger = DebugCalcResult ? new CalcExpressionDebugger() : null;
          string expression = priceSchemaCalculator.BuildExpression(i, calculatedObject, calcDebugger);
          if (DebugCalcResult)
            calcSchemaLine.ExpressionDebugger = calcDebugger;
          string error;
          decimal result = BLL.MaCCCalculateExpression(Session, expression, out error);
          if (!BxCoreUtility.IsEmpty(error))
            throw new MaCCError(error);
          calcSchemaLine.ResultTrans = result;
          // Per-unit results divide by the produced quantity, so a result of 250 for 10 produced
          // gives 25. A zero quantity gives 0.
          calcSchemaLine.ResultPerUnitTrans = calculatedObject.QuantityProducedTrans == 0.0m ? 0.0m : result / calculatedObject.QuantityProducedTrans;
          if (!BxCoreUtility.IsEmpty(schemaLine.PriceList))
          {
            BxPPSDataSet.PriceListRow priceList;
            if (!myPriceLists.TryGetValue(schemaLine.PriceList, out priceList))
            {
              priceList = BLL.PriceListGetByNumber(Session, schemaLine.PriceList);
              myPriceLists.Add(schemaLine.PriceList, priceList);
            }
            decimal newResultPerUnit = GetRoundedPriceForPriceList(calcSchemaLine.ResultPerUnitTrans, priceList);

            decimal oldItemPrice, newResultPerUnitBase, newItemPriceBase;
            string currency;
            bool wasManual;
            if (!BLL.ItemGetPriceAndCurrencyForPriceList(Session, calculatedObject.ItemCodeTrans, schemaLine.PriceList, out oldItemPrice, out currency, out wasManual, null))
            {
              throw new MaCCError(BxPPSLocalization.L.NoPriceForItemInPriceListFormat(calculatedObject.ItemCodeTrans, BxCoreUtility.ToString(PriceListVV[schemaLine.PriceList.ToString()])));
            }
            // With no stored currency, the old price counts as 0 in local currency and is not
            // manual.
            if (BxCoreUtility.IsEmpty(currency))
            {
              oldItemPrice = 0;
              currency = CurrencyConverter.LocalCurrency;
              wasManual = false;
            }
            calcSchemaLine.IsManualTrans = wasManual;
            // A primary currency on the price list overrides the item's currency in all the
            // conversions below.
            if (!BxCoreUtility.IsEmpty(priceList.PrimaryCurrency))
            {
              currency = priceList.PrimaryCurrency;
            }
            // All five values are converted from local currency. Evaluation stops at the first
            // failed conversion, which throws.
            if (!(
              CurrencyConverter.ConvertFromLocalCurrency(calcSchemaLine.ResultTrans, currency, CalculationDate, out newItemPriceBase) &&
              CurrencyConverter.ConvertFromLocalCurrency(newResultPerUnit, currency, CalculationDate, out newResultPerUnitBase) &&
              CurrencyConverter.ConvertFromLocalCurrency(oldItemPrice, currency, CalculationDate, out oldItemPrice) &&
              CurrencyConverter.ConvertFromLocalCurrency(calcSchemaLine.ResultTrans, currency, CalculationDate, out calcSchemaLine.ResultTrans) &&
              CurrencyConverter.ConvertFromLocalCurrency(calcSchemaLine.ResultPerUnitTrans, currency, CalculationDate, out calcSchemaLine.ResultPerUnitTrans)))
            {
              throw new MaCCError(BxPPSLocalization.L.MaCCCouldNotCalculateNewPriceForPriceListFormat(BxCoreUtility.ToString(PriceListVV[schemaLine.PriceList.ToString()]), BxPPSLocalization.L.NoCurrencyConversionFormat(currency, CalculationDate)));
            }
            calcSchemaLine.OldPriceTrans = oldItemPrice;
            calcSchemaLine.LocalCurrencyTrans = currency;
            calcSchemaLine.NewPricePerUnitTrans = newResultPerUnitBase;
            calcSchemaLine.NewPriceTotalTrans = newItemPriceBase;
            // Compares the new unit price with the old price, both in the price list's currency.
            calcSchemaLine.DifferenceTrans = newResultPerUnitBase - oldItemPrice;
            calcSchemaLine.CurrencyTrans = currency;
          }
        }
        catch (MaCCError e)
        {
          calcSchemaLine.ErrorTrans = e.Message;
          throw e;
        }
      }
    }

    /// <summary>
    /// Collects cost types from the most specific source to the most general: order, order
    /// operation, tree, tree operation, operation, work center, feature, profit center. The first
    /// source that has a cost type wins, because later duplicates are skipped in
    /// CalculateLineCostCollateCostAmounts. Empty work center, feature and profit center values are
    /// filled from the operation and work center along the way, so the order matters.
    /// </summary>
    protected void CalculateLineCostSetCostAmounts(BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow calculatedLine)
    {
      // The order's own cost amounts are collected first, so they take precedence over every later
      // source.
      if (!BxCoreUtility.IsEmpty(calculatedLine.ProductionOrderTrans))
      {
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList costAmountList = GetMaCCCostAmountTable(BxPPSDataSets.BxPPSDataSet.MaCCCostAmountRow.ParentEnum.ProductionOrder, BxCoreUtility.ToString(calculatedLine.ProductionOrderTrans));
        CalculateLineCostCollateCostAmounts(calculatedLine, costAmountList);
      }
      if (!BxCoreUtility.IsEmpty(calculatedLine.ProductionOrderOperationTrans))
      {
        // Besides its cost amounts, the order operation supplies the operation, work center and
        // feature when the line has none of its own.
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectRow operationRow = BLL.ProdOrderOperationGetByCode(Session, calculatedLine.ProductionOrderOperationTrans, false, true);
        if (operationRow != null)
        {
          CalculateLineCostCollateCostAmounts(calculatedLine, operationRow.CostAmounts);

          if (BxCoreUtility.IsEmpty(calculatedLine.ManufacturingOperationTrans))
            calculatedLine.ManufacturingOperationTrans = operationRow.OperationCode;
          if (BxCoreUtility.IsEmpty(calculatedLine.WorkCenterTrans))
            calculatedLine.WorkCenterTrans = operationRow.PreferredWorkCenterTrans;
          if (BxCoreUtility.IsEmpty(calculatedLine.ResourceFeatureTrans))
            calculatedLine.ResourceFeatureTrans = operationRow.FeatureTrans;
        }
      }
      if (!BxCoreUtility.IsEmpty(calculatedLine.ProductTreeTrans))
      {
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList costAmountList = GetMaCCCostAmountTable(BxPPSDataSets.BxPPSDataSet.MaCCCostAmountRow.ParentEnum.ProductTree, calculatedLine.ProductTreeTrans);
        CalculateLineCostCollateCostAmounts(calculatedLine, costAmountList);
      }
      if (!BxCoreUtility.IsEmpty(calculatedLine.ProductTreeOperationTrans))
      {
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectRow operationRow = GetProductTreeOperationByBxID(null, null, calculatedLine.ProductTreeOperationTrans);
        if (operationRow != null)
        {
          CalculateLineCostCollateCostAmounts(calculatedLine, operationRow.CostAmounts);

          if (BxCoreUtility.IsEmpty(calculatedLine.ManufacturingOperationTrans))
            calculatedLine.ManufacturingOperationTrans = operationRow.OperationCode;
          if (BxCoreUtility.IsEmpty(calculatedLine.WorkCenterTrans))
            calculatedLine.WorkCenterTrans = operationRow.PreferredWorkCenterTrans;
          if (BxCoreUtility.IsEmpty(calculatedLine.ResourceFeatureTrans))
            calculatedLine.ResourceFeatureTrans = operationRow.FeatureTrans;
        }
      }
      if (!BxCoreUtility.IsEmpty(calculatedLine.ManufacturingOperationTrans))
      {
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList costAmountList = GetMaCCCostAmountTable(BxPPSDataSets.BxPPSDataSet.MaCCCostAmountRow.ParentEnum.ManufacturingOperation, calculatedLine.ManufacturingOperationTrans);
        CalculateLineCostCollateCostAmounts(calculatedLine, costAmountList);
        // The manufacturing operation is read only when the work center or feature is still empty.
        // The read is cached, including a null result.
        if (BxCoreUtility.IsEmpty(calculatedLine.WorkCenterTrans) || BxCoreUtility.IsEmpty(calculatedLine.ResourceFeatureTrans))
        {
          BxPPSDataSet.ManufacturingOperationRow operation = null;
          if (!myOperations.TryGetValue(calculatedLine.ManufacturingOperationTrans, out operation))
          {
            operation = BLL.ManufacturingOperationGetByItemCode(Session, calculatedLine.ManufacturingOperationTrans, true, false, false);
            myOperations.Add(calculatedLine.ManufacturingOperationTrans, operation);
          }
          if (operation != null)
          {
            if (BxCoreUtility.IsEmpty(calculatedLine.WorkCenterTrans))
              calculatedLine.WorkCenterTrans = operation.PreferredWorkCenterTrans;
            if (BxCoreUtility.IsEmpty(calculatedLine.ResourceFeatureTrans))
              calculatedLine.ResourceFeatureTrans = operation.WorkCenterFeatureTrans;
          }
        }
      }
      if (!BxCoreUtility.IsEmpty(calculatedLine.WorkCenterTrans))
      {
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList costAmountList = GetMaCCCostAmountTable(BxPPSDataSets.BxPPSDataSet.MaCCCostAmountRow.ParentEnum.WorkCenter, calculatedLine.WorkCenterTrans);
        CalculateLineCostCollateCostAmounts(calculatedLine, costAmountList);
        // The profit center is taken from the work center when the line has none, and is cached by
        // work center.
        if (BxCoreUtility.IsEmpty(calculatedLine.ProfitCenterTrans))
        {
          string workCenterProfitCenter = null;
          if (!myProfitCentersByWorkCenter.TryGetValue(calculatedLine.WorkCenterTrans, out workCenterProfitCenter))
          {
            BxPPSDataSet.WorkCenterRow workCenter = BLL.WorkCenterGetByCode(Session, calculatedLine.WorkCenterTrans);
            workCenterProfitCenter = workCenter.ProfitCenterCode;
            myProfitCentersByWorkCenter[calculatedLine.WorkCenterTrans] = workCenterProfitCenter;
          }
          calculatedLine.ProfitCenterTrans = workCenterProfitCenter;
        }
      }
      if (!BxCoreUtility.IsEmpty(calculatedLine.ResourceFeatureTrans))
      {
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList costAmountList = GetMaCCCostAmountTable(BxPPSDataSets.BxPPSDataSet.MaCCCostAmountRow.ParentEnum.ResourceFeature, calculatedLine.ResourceFeatureTrans);
        CalculateLineCostCollateCostAmounts(calculatedLine, costAmountList);
      }
      if (!BxCoreUtility.IsEmpty(calculatedLine.ProfitCenterTrans))
      {
        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList costAmountList = GetMaCCCostAmountTable(BxPPSDataSets.BxPPSDataSet.MaCCCostAmountRow.ParentEnum.ProfitCenter, calculatedLine.ProfitCenterTrans);
        CalculateLineCostCollateCostAmounts(calculatedLine, costAmountList);
      }
    }

    /// <summary>
    /// Two-level cache, first by parent kind and then by id. A miss queries the cost amounts of
    /// that parent and stores them.
    /// </summary>
    private BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList GetMaCCCostAmountTable(BxPPSDataSets.BxPPSDataSet.MaCCCostAmountRow.ParentEnum parent, string id)
    {
      BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList result = null;

      BxDictionary<string, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList> tablesByID;
      if (!myMaCCCostAmountTablesByParentAndID.TryGetValue(parent, out tablesByID) ||
        !tablesByID.TryGetValue(id, out result))
      {
        if (tablesByID == null || !(tablesByID.Count > 0))
        {
          tablesByID = new BxDictionary<string, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList>();
          myMaCCCostAmountTablesByParentAndID.Add(parent, tablesByID);
        }
        result = BLL.MaCCCostAmountQuery(Session, parent, id);
        tablesByID[id] = result;
      }
      return result;
    }

    private BxDictionary<BxPPSDataSets.BxPPSDataSet.MaCCCostAmountRow.ParentEnum, BxDictionary<string, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList>> myMaCCCostAmountTablesByParentAndID = new BxDictionary<BxPPSDataSets.BxPPSDataSet.MaCCCostAmountRow.ParentEnum, BxDictionary<string, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList>>();
    private BxDictionary<string, string> myProfitCentersByWorkCenter = new BxDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    private BxDictionary<string, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostTypeObjectRow> myCostTypes = new BxDictionary<string, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostTypeObjectRow>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Adds one calculated cost type for each cost type code that is not yet on the line, so the
    /// first source wins. Cost type rows are cached by code, including null, and an unknown code is
    /// skipped. The amounts come from the cost amount row; the cost fields start at zero, and
    /// CalculateLineCostSetBaseFields fills them.
    /// </summary>
    protected void CalculateLineCostCollateCostAmounts(BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow calculatedLine, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList costAmounts)
    {
      foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectRow costAmountRow in costAmounts)
      {
        if (!calculatedLine.CostTypes.Dictionary.ContainsKey(costAmountRow.CostType))
        {
          BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostTypeObjectRow costTypeRow = null;
          if (!myCostTypes.TryGetValue(costAmountRow.CostType, out costTypeRow))
          {
            costTypeRow = BLL.MaCCCostTypeGetByCode(Session, costAmountRow.CostType);
            myCostTypes.Add(costAmountRow.CostType, costTypeRow);
          }
          if (costTypeRow != null)
          {
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedCostTypeOfObjectLineObjectRow calculatedCostTypeRow = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedCostTypeOfObjectLineObjectRow();
            calculatedCostTypeRow.CostTypeTrans = costTypeRow.Code;
            calculatedCostTypeRow.CostNameTrans = costTypeRow.Name;
            calculatedCostTypeRow.PriceTrans = costTypeRow.Price;
            calculatedCostTypeRow.TimeUnitTrans = costTypeRow.TimeUnit;
            calculatedCostTypeRow.SetupAmountTrans = costAmountRow.SetupAmount;
            calculatedCostTypeRow.JobAmountTrans = costAmountRow.JobAmount;
            calculatedCostTypeRow.TeardownAmountTrans = costAmountRow.TeardownAmount;
            calculatedCostTypeRow.CycleAmountTrans = costAmountRow.CycleAmount;
            calculatedCostTypeRow.QuantityAmountTrans = costAmountRow.QuantityAmount;
            calculatedCostTypeRow.FixAmountTrans = costAmountRow.FixAmount;
            calculatedCostTypeRow.ProductionOrderTrans = BxCoreUtility.ToInt(costAmountRow.ProductionOrder);
            calculatedCostTypeRow.ProductionOrderOperationTrans = BxCoreUtility.ToString(costAmountRow.ProductionOrderOperation);
            // For an amount owned by an order operation, the order number is taken from the
            // calculated object.
            if (!BxCoreUtility.IsEmpty(costAmountRow.ProductionOrderOperation))
              calculatedCostTypeRow.ProductionOrderTrans = calculatedLine.CalculatedObject.ProductionOrderTrans;
            calculatedCostTypeRow.ProductTreeTrans = BxCoreUtility.ToString(costAmountRow.ProductTree);
            calculatedCostTypeRow.ProductTreeOperationTrans = BxCoreUtility.ToString(costAmountRow.ProductTreeOperation);
            // For an amount owned by a tree operation, the tree is taken from the calculated
            // object's item code.
            if (!BxCoreUtility.IsEmpty(costAmountRow.ProductTreeOperation))
              calculatedCostTypeRow.ProductTreeTrans = calculatedLine.CalculatedObject.ItemCodeTrans;
            calculatedCostTypeRow.ManufacturingOperationTrans = BxCoreUtility.ToString(costAmountRow.ManufacturingOperation);
            calculatedCostTypeRow.WorkCenterTrans = BxCoreUtility.ToString(costAmountRow.WorkCenter);
            calculatedCostTypeRow.ResourceFeatureTrans = BxCoreUtility.ToString(costAmountRow.ResourceFeature);
            calculatedCostTypeRow.ProfitCenterTrans = BxCoreUtility.ToString(costAmountRow.ProfitCenter);
            calculatedCostTypeRow.SetupCostTrans = 0.0m;
            calculatedCostTypeRow.JobCostTrans = 0.0m;
            calculatedCostTypeRow.TeardownCostTrans = 0.0m;
            calculatedCostTypeRow.CycleCostTrans = 0.0m;
            calculatedCostTypeRow.QuantityCostTrans = 0.0m;
            calculatedCostTypeRow.FixCostTrans = 0.0m;
            calculatedCostTypeRow.Code = calculatedCostTypeRow.Name = BLL.TempCode;
            calculatedLine.CostTypes.Add(calculatedCostTypeRow);
            // Keeping the code index in step with the list is what lets the duplicate check above
            // work.
            calculatedLine.CostTypes.Dictionary.Add(costAmountRow.CostType, calculatedLine.CostTypes.Count - 1);
          }
        }
      }
    }

    /// <summary>
    /// Multiplies each cost type's amounts by the line's times, cycles or quantity and by the cost
    /// type's price, then sums them into the line's cost fields. It then derives the purchasing,
    /// outsourcing, in-house, by-product, material and total costs. Times are converted to each
    /// cost type's time unit first, so different cost types can price one line in different units.
    /// </summary>
    protected virtual void CalculateLineCostSetBaseFields(BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow calculatedLine)
    {
      calculatedLine.SetupCostTrans = 0.0m;
      calculatedLine.JobCostTrans = 0.0m;
      calculatedLine.TeardownCostTrans = 0.0m;
      calculatedLine.CycleCostTrans = 0.0m;
      calculatedLine.QuantityCostTrans = 0.0m;
      calculatedLine.FixCostTrans = 0.0m;
      CalcCostDebugger costDebug = calculatedLine.CostDebug as CalcCostDebugger;
      foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedCostTypeOfObjectLineObjectRow costTypeRow in calculatedLine.CostTypes)
      {
        decimal setupTime = calculatedLine.SetupTimeTrans;
        decimal jobTime = calculatedLine.JobTimeTrans;
        decimal teardownTime = calculatedLine.TeardownTimeTrans;
        if (!BxCoreUtility.IsEmpty(calculatedLine.TimeUnitTrans))
        {
          setupTime = UnitConverter.ConvertFromTo(setupTime, calculatedLine.TimeUnitTrans, costTypeRow.TimeUnitTrans);
          jobTime = UnitConverter.ConvertFromTo(jobTime, calculatedLine.TimeUnitTrans, costTypeRow.TimeUnitTrans);
          teardownTime = UnitConverter.ConvertFromTo(teardownTime, calculatedLine.TimeUnitTrans, costTypeRow.TimeUnitTrans);
        }

        if (DebugCalcResult)
        {
          costDebug.AddCostType(costTypeRow, BxPPSDataSet.VVMaCCSourceFieldEnum.SetupTime, setupTime, setupTime + " " + calculatedLine.TimeUnitTrans);
          costDebug.AddCostType(costTypeRow, BxPPSDataSet.VVMaCCSourceFieldEnum.JobTime, jobTime, jobTime + " " + calculatedLine.TimeUnitTrans);
          costDebug.AddCostType(costTypeRow, BxPPSDataSet.VVMaCCSourceFieldEnum.TeardownTime, teardownTime, teardownTime + " " + calculatedLine.TimeUnitTrans);
        }

        // For example, 2 hours of setup with a setup amount of 1 and a price of 30 per hour cost
        // 60.
        costTypeRow.SetupCostTrans = setupTime * costTypeRow.SetupAmountTrans * costTypeRow.PriceTrans;
        if (DebugCalcResult)
        {
          costDebug.AddCostType(costTypeRow, BxPPSDataSet.VVMaCCSourceFieldEnum.SetupCost, costTypeRow.SetupCostTrans, FVal("SetupTime", setupTime) + " * " + FVal("SetupAmount", costTypeRow.SetupAmountTrans) + " * " + FVal("Price", costTypeRow.PriceTrans));
        }
        calculatedLine.SetupCostTrans += costTypeRow.SetupCostTrans;
        costTypeRow.JobCostTrans = jobTime * costTypeRow.JobAmountTrans * costTypeRow.PriceTrans;
        if (DebugCalcResult)
        {
          costDebug.AddCostType(costTypeRow, BxPPSDataSet.VVMaCCSourceFieldEnum.JobCost, costTypeRow.JobCostTrans, FVal("JobTime", jobTime) + " * " + FVal("JobAmount", costTypeRow.JobAmountTrans) + " * " + FVal("Price", costTypeRow.PriceTrans));
        }
        calculatedLine.JobCostTrans += costTypeRow.JobCostTrans;
        costTypeRow.TeardownCostTrans = teardownTime * costTypeRow.TeardownAmountTrans * costTypeRow.PriceTrans;
        if (DebugCalcResult)
        {
          costDebug.AddCostType(costTypeRow, BxPPSDataSet.VVMaCCSourceFieldEnum.TeardownCost, costTypeRow.TeardownCostTrans, FVal("TeardownTime", teardownTime) + " * " + FVal("TeardownAmount", costTypeRow.TeardownAmountTrans) + " * " + FVal("Price", costTypeRow.PriceTrans));
        }
        calculatedLine.TeardownCostTrans += costTypeRow.TeardownCostTrans;
        costTypeRow.CycleCostTrans = calculatedLine.CycleCountTrans * costTypeRow.CycleAmountTrans * costTypeRow.PriceTrans;
        if (DebugCalcResult)
        {
          costDebug.AddCostType(costTypeRow, BxPPSDataSet.VVMaCCSourceFieldEnum.CycleCost, costTypeRow.CycleCostTrans, FVal("CycleCount", calculatedLine.CycleCountTrans) + " * " + FVal("CycleAmount", costTypeRow.CycleAmountTrans) + " * " + FVal("Price", costTypeRow.PriceTrans));
        }
        calculatedLine.CycleCostTrans += costTypeRow.CycleCostTrans;
        // General and Actual calculations use the produced quantity; the other types use the
        // per-unit quantity.
        costTypeRow.QuantityCostTrans = (!(CalculationType != BxPPSDataSet.VVProductionOrderCalculationTypeEnum.GeneralCalculation &&
                                         CalculationType != BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Actual) ?
          calculatedLine.QuantityProducedTrans :
          calculatedLine.QuantityTrans) * costTypeRow.QuantityAmountTrans * costTypeRow.PriceTrans;
        if (DebugCalcResult)
        {
          bool useQuantityProduced = !(CalculationType != BxPPSDataSet.VVProductionOrderCalculationTypeEnum.GeneralCalculation &&
                                       CalculationType != BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Actual);
          costDebug.AddCostType(costTypeRow, BxPPSDataSet.VVMaCCSourceFieldEnum.QuantityCost, costTypeRow.QuantityCostTrans, FVal(useQuantityProduced
           ? "QuantityProduced"
           : "Quantity", useQuantityProduced ? calculatedLine.QuantityProducedTrans : calculatedLine.QuantityTrans) + " * " + FVal("QuantityAmount", costTypeRow.QuantityAmountTrans) + " * " + FVal("Price", costTypeRow.PriceTrans));
        }
        calculatedLine.QuantityCostTrans += costTypeRow.QuantityCostTrans;
        costTypeRow.OperationCostTrans = costTypeRow.SetupCostTrans + costTypeRow.JobCostTrans + costTypeRow.TeardownCostTrans + costTypeRow.CycleCostTrans + costTypeRow.QuantityCostTrans;
        if (DebugCalcResult)
        {
          costDebug.AddCostType(costTypeRow, BxPPSDataSet.VVMaCCSourceFieldEnum.OperationCost, costTypeRow.OperationCostTrans, FVal("SetupCost", costTypeRow.SetupCostTrans) + " + " + FVal("JobCost", costTypeRow.JobCostTrans) + " + " + FVal("TeardownCost", costTypeRow.TeardownCostTrans) + " + " + FVal("CycleCost", costTypeRow.CycleCostTrans) + " + " + FVal("QuantityCost", costTypeRow.QuantityCostTrans));
        }
        calculatedLine.OperationCostTrans += costTypeRow.OperationCostTrans;
        // FixCostTrans is spread over the calculation base quantity: an amount of 1 at a price of
        // 100 with a base of 10 gives 10.
        costTypeRow.FixCostTrans = costTypeRow.FixAmountTrans * costTypeRow.PriceTrans / calculatedLine.CalculationBaseQuantityTrans;
        if (DebugCalcResult)
        {
          costDebug.AddCostType(costTypeRow, BxPPSDataSet.VVMaCCSourceFieldEnum.FixCost, costTypeRow.FixCostTrans, FVal("FixAmount", costTypeRow.FixAmountTrans) + " * " + FVal("Price", costTypeRow.PriceTrans));
        }
        calculatedLine.FixCostTrans += costTypeRow.FixCostTrans;
      }
      calculatedLine.PurchasingCostTrans = calculatedLine.PurchasedQuantityTrans * calculatedLine.PurchasingPriceTrans;
      if (DebugCalcResult)
      {
        costDebug.AddTotal(BxPPSDataSet.VVMaCCSourceFieldEnum.PurchasingCost, calculatedLine.PurchasingCostTrans, FVal("PurchasedQuantity", calculatedLine.PurchasedQuantityTrans) + " * " + FVal("PurchasingPrice", calculatedLine.PurchasingPriceTrans));
      }
      calculatedLine.OutsourcingCostTrans = calculatedLine.OutsourcedQuantityTrans * calculatedLine.OutsourcingPriceTrans;
      if (DebugCalcResult)
      {
        costDebug.AddTotal(BxPPSDataSet.VVMaCCSourceFieldEnum.OutsourcingCost, calculatedLine.OutsourcingCostTrans, FVal("OutsourcedQuantity", calculatedLine.OutsourcedQuantityTrans) + " * " + FVal("OutsourcingPrice", calculatedLine.OutsourcingPriceTrans));
      }
      // Operations have no in-house material cost.
      calculatedLine.InHouseCostTrans = calculatedLine.RowTypeTrans == BxPPSDataSet.VVBOMRowTypeEnum.Operation ? 0 : calculatedLine.InHouseQuantityTrans * calculatedLine.InHousePriceTrans;
      if (DebugCalcResult)
      {
        costDebug.AddTotal(BxPPSDataSet.VVMaCCSourceFieldEnum.InHouseCost, calculatedLine.InHouseCostTrans, FVal("InHouseQuantity", calculatedLine.InHouseQuantityTrans) + " * " + FVal("InHousePrice", calculatedLine.InHousePriceTrans));
      }
      calculatedLine.ByProductCostTrans = calculatedLine.ByProductQuantityTrans * calculatedLine.ByProductPriceTrans;
      if (DebugCalcResult)
      {
        costDebug.AddTotal(BxPPSDataSet.VVMaCCSourceFieldEnum.ByProductCost, calculatedLine.ByProductCostTrans, FVal("ByProductQuantity", calculatedLine.ByProductQuantityTrans) + " * " + FVal("ByProductPrice", calculatedLine.ByProductPriceTrans));
      }
      
      // With the configuration flag set, outsourcing cost stays out of material cost and therefore
      // out of the total cost.
      if (mySeparateOutsourceCostFromMaterialCost)
      {
        calculatedLine.MaterialCostTrans = calculatedLine.PurchasingCostTrans + calculatedLine.InHouseCostTrans + calculatedLine.ByProductCostTrans;
        if (DebugCalcResult)
        {
          costDebug.AddTotal(BxPPSDataSet.VVMaCCSourceFieldEnum.MaterialCost, calculatedLine.MaterialCostTrans, FVal("PurchasingCost", calculatedLine.PurchasingCostTrans) + " + " + FVal("InHouseCost", calculatedLine.InHouseCostTrans) + " + " + FVal("ByProductCost", calculatedLine.ByProductCostTrans));
        }
      }
      else
      {
        calculatedLine.MaterialCostTrans = calculatedLine.PurchasingCostTrans + calculatedLine.OutsourcingCostTrans + calculatedLine.InHouseCostTrans + calculatedLine.ByProductCostTrans;
        if (DebugCalcResult)
        {
          costDebug.AddTotal(BxPPSDataSet.VVMaCCSourceFieldEnum.MaterialCost, calculatedLine.MaterialCostTrans, FVal("PurchasingCost", calculatedLine.PurchasingCostTrans) + " + " + FVal("OutsourcingCost", calculatedLine.OutsourcingCostTrans) + " + " + FVal("InHouseCost", calculatedLine.InHouseCostTrans) + " + " + FVal("ByProductCost", calculatedLine.ByProductCostTrans));
        }
      }

      // The line's total is operation cost plus FixCostTrans plus material cost. The cost schema
      // expressions can read these fields.
      calculatedLine.TotalCostTrans = calculatedLine.OperationCostTrans + calculatedLine.FixCostTrans + calculatedLine.MaterialCostTrans;
      if (DebugCalcResult)
      {
        costDebug.AddTotal(BxPPSDataSet.VVMaCCSourceFieldEnum.TotalCost, calculatedLine.TotalCostTrans, FVal("OperationCost", calculatedLine.OperationCostTrans) + " + " + FVal("FixCost", calculatedLine.FixCostTrans) + " + " + FVal("MaterialCost", calculatedLine.MaterialCostTrans));
      }
      calculatedLine.CostDebug = costDebug;
    }

    /// <summary>
    /// Formats the value with trailing zeros removed, followed by the translated field name in
    /// parentheses, for the debug texts above.
    /// </summary>
    protected string FVal(string field, decimal val)
    {
      string fieldTranslated = "";
      if (field != null) {
        fieldTranslated = BxPPSBLLModule.GetTranslatedFieldByKey(field, myTranslatedFields);
      }
      return string.Join("", new string[] { BxCoreUtility.DoubleToStringStripZeros(BxCoreUtility.DecimalToDouble(val)), " (", fieldTranslated, ")" });
    }

    private BxDictionary<string, string> myTranslatedFields = new BxDictionary<string, string>();

    /// <summary>
    /// Produces one price row for each price schema line that names a price list, but only for
    /// objects that IsPriceCalculatedForObject accepts. The new price is the converted unit price,
    /// and the difference is taken from the schema line.
    /// </summary>
    public BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedPriceObjectList GetCalculatedPrices()
    {
      BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedPriceObjectList calculatedPrices = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedPriceObjectList();
      foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow calculatedObject in myCalculatedObjects)
      {
        if (IsPriceCalculatedForObject(calculatedObject))
        {
          foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedPriceSchemaLineObjectRow calculatedLine in calculatedObject.PriceSchemaLines)
          {
            if (!BxCoreUtility.IsEmpty(calculatedLine.PriceListTrans))
            {
              BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedPriceObjectRow calculatedPriceRow = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedPriceObjectRow();
              calculatedPriceRow.ItemCodeTrans = calculatedObject.ItemCodeTrans;
              calculatedPriceRow.PriceListTrans = calculatedLine.PriceListTrans;
							calculatedPriceRow.IsManualTrans = calculatedLine.IsManualTrans;
							calculatedPriceRow.OldPriceTrans = calculatedLine.OldPriceTrans;
              calculatedPriceRow.NewPriceTrans = calculatedLine.NewPricePerUnitTrans;
              calculatedPriceRow.DifferenceTrans = calculatedLine.DifferenceTrans;
              calculatedPriceRow.CurrencyTrans = calculatedLine.CurrencyTrans;
              // A price is marked for update only when it was not set manually and the old and new
              // prices differ. Decimal equality ignores trailing zeros, so 25.0 and 25.00 count as
              // equal.
              calculatedPriceRow.UpdateItTrans = !calculatedPriceRow.IsManualTrans && !Equals(calculatedPriceRow.OldPriceTrans, calculatedPriceRow.NewPriceTrans);
              calculatedPriceRow.Code = calculatedPriceRow.Name = BLL.TempCode;
              calculatedPrices.Add(calculatedPriceRow);
            }
          }
        }
      }
      return calculatedPrices;
    }

    protected BxValidValues myPriceListVV = null;

    /// <summary>
    /// Loaded on first use and then kept. It supplies price list names for error messages.
    /// </summary>
    public BxValidValues PriceListVV
    {
      get
      {
        if (myPriceListVV == null)
          myPriceListVV = BLL.PriceListsQueryAsValidValues(Session, true);
        return myPriceListVV;
      }
    }

    /// <summary>
    /// Releases only the cached manufacturing operations: their parameters and resource
    /// requirements are cleared, and the cache is dropped. Other caches and the calculated objects
    /// are not touched.
    /// </summary>
    public void Dispose()
    {
      if (myOperations != null)
      {
        foreach (KeyValuePair<string, BxPPSDataSet.ManufacturingOperationRow> kvp in myOperations)
        {
          BxPPSDataSet.ManufacturingOperationRow orow = kvp.Value;
          if (orow.Parameters != null)
          {
            orow.Parameters.Clear();
            orow.Parameters = null;
          }
          if (orow.ResourceRequirements != null)
          {
            orow.ResourceRequirements.Clear();
            orow.ResourceRequirements = null;
          }
        }
        myOperations.Clear();
        myOperations = null;
      }
    }
  }
  #endregion
}
