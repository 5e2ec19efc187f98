/*
 * Builds production schedules either from live stored data at a given moment or from planned
 * main-product requirements per day. The live path fills a ProductionLandscape with a fixed
 * display configuration and the stored situation. ScheduleDay then gathers assembly lines, their
 * states, breaks, work centers, items, chained production orders, allocations, statistics and
 * messages into one ProductionScheduleResults. The planning path expands each day's requirement
 * entries into production orders built from a lazily cached BOM data set, sorts them and allocates
 * them from the configured planning start. GroupDailyProductionOrderPlans regroups such day
 * results and counts each group's allocations for the two shift fields.
 */
using System;
using System.Collections.Generic;

using BxPPSDataSets;
using ObneTecDataSet = BxPPSDataSets.BxPPSDataSet;
using ObneTecDataObjectSet = BxPPSDataSets.DataObjects.BxPPSDataObjectSet;
using BxLibCore;
using BxPPSDALModules;
using BxDALInterfaces;
using BxDALforADONET;
using BxDALforSBODIAPI;
using ObneTec_DALModulesManager = BxPPS_DAL.BxPPS_DALModulesManager;

namespace TorveRex
{
    public partial class FlexProd
    {
        private BxPPSBLLModule myBLL;
        private BxPPSDALModule myDAL;
        private FlexProd_Custom myFlexProdCustom;

        /// <summary>
        /// Reset to -1 at the start of ScheduleDayForMainProducts and decremented once per created
        /// order, so the orders of one planned day get entry numbers -1, -2, -3 and so on.
        /// </summary>
        protected int myTempDocEntry;

        /// <summary>
        /// Loaded once by InitializeBOMDataSetIfEmpty and then reused by every later planning call
        /// on this instance. CreateProdOrder_AddOperation and GetWorkCenterFeatureForOperationLine
        /// read it without a null check, so it must be loaded before orders are built, as
        /// ScheduleDayForMainProducts does.
        /// </summary>
        private BxMRPDataSet myBOMDataSet;

        private BxSortedDictionary<string, FPProducedItem> myProdData;
        public const string SHIFT_AM = "DE";
        public const string SHIFT_PM = "DU";
        protected const int PREVSHIFT_MAXDAYS = 5;
        public const int DAYSOFWEEK = 7;

        public BxPPSBLLModule BLL { get { return myBLL; } }
        public BxPPSDALModule DAL { get { return myDAL; } }
        /// <summary>
        /// Every transaction this class opens uses these connection parameters, which are read
        /// through BLL on each access.
        /// </summary>
        public BxDBConnectionParams Session { get { return BLL.DBConnectionParams; } }
        protected FlexProd_Custom FlexProdCustom { get { return myFlexProdCustom; } }

        // USED FOR CALCULATING USED MATERIAL (SHOULD BE CLEARED WHEN PROCESS IS DONE)
        private List<FPMaterialAccount> myMaterialAccountList;
        public const int FPRoundingDecimals = 3;

        private Dictionary<string, ObneTecDataSet.ItemsRow> myItemsCache = new Dictionary<string, ObneTecDataSet.ItemsRow>();
        private Dictionary<string, Dictionary<string, string>> myItemCustomFieldCache = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// myBLL must be assigned first, because the Session property used on the next line reads
        /// BLL.DBConnectionParams.
        /// </summary>
        public FlexProd(BxPPSBLLModule bll)
        {
            myBLL = bll;
            myDAL = ObneTec_DALModulesManager.Get(Session).GetDALModule();
            myFlexProdCustom = new FlexProd_Custom(this);
        }


        /// <summary>
        /// Virtual so a derived class can supply its own transaction; it differs from
        /// StartADONETTransaction only in passing true rather than false as the second constructor
        /// argument.
        /// </summary>
        public virtual BxIADONETTransaction StartADONETReadOnlyTransaction()
        {
            return new BxADONETTransaction(Session, true);
        }

        public virtual BxIADONETTransaction StartADONETTransaction()
        {
            return new BxADONETTransaction(Session, false);
        }

        /// <summary>
        /// Transactions come from the shared BxSBODITransactionCache.Me instance instead of being
        /// constructed here.
        /// </summary>
        public virtual BxISBODITransaction StartSBODITransaction(bool readOnly)
        {
            return BxSBODITransactionCache.Me.StartTransaction(this.Session, readOnly);
        }

        /// <summary>
        /// Reads the database server's clock with a one-row GETDATE() query, so scheduling uses the
        /// server's time rather than the local machine's. The value stays DateTime.MinValue only if
        /// the field read leaves it unchanged.
        /// </summary>
        public DateTime GetCurrentServerTime()
        {
            DateTime t = DateTime.MinValue;
            using (var tr = StartADONETReadOnlyTransaction())
            {
                using (TxISQLRecordset rs = tr.GetRecordset("SELECT GETDATE() as 'Now'"))
                {
                    t = rs.GetFieldDate("NOW");
                }                
            }

            return t;
        }

        /// <summary>
        /// Writes the current database date, as yyyyMMdd, and its time part into two configuration
        /// values inside one writable transaction, so both are committed together or not at all.
        /// </summary>
        public void RealTimeScheduler_UpdateHeartbeat()
        {
            using (var tr = StartADONETTransaction())
            {
                try
                {
                    DateTime now = tr.DBConnectionParams.GetDateTimeNow();
                    BLL.SetBXConfigValue(tr, "OBNETEC010", BxCoreUtility.DateToString(now, "yyyyMMdd"));
                    BLL.SetBXConfigValue(tr, "OBNETEC011", BxCoreUtility.SplitDateTimeIntoTimePart(tr.DBConnectionParams.GetDateTimeNow()).SBOInternalFormat);

                    tr.Commit();
                }
                catch (Exception ex)
                {
                    // Rolls back before rethrowing; the new exception keeps the original message
                    // and carries the original as its inner exception.
                    tr.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Schedules for the database server's current time, then hands the result and the sequence
        /// service to the custom part for storing statistics.
        /// </summary>
        public ProductionScheduleResults Schedule_Realtime()
        {
            ProductionScheduleResults result = ScheduleForTime(GetCurrentServerTime());

            myFlexProdCustom.SaveStatisticsData(result, this.GetSequenceService());

            return result;
        }

        /// <summary>
        /// Takes the moment as a parameter, so the same pipeline can run for a time other than now.
        /// The landscape gets its time and configuration before UpdateLandscape fills it with the
        /// stored situation, and ScheduleDay then turns it into results.
        /// </summary>
        public ProductionScheduleResults ScheduleForTime(DateTime currentTime)
        {
            ProductionLandscape landscape = new ProductionLandscape();
            landscape.ServerTime = currentTime;
            landscape.Configuration = GetDisplayConfigurationTest();
            
            #region EXPECTED SITUATION FROM STORED DATA
            UpdateLandscape(landscape);
            #endregion

            ProductionScheduleResults result = ScheduleDay(landscape);

            return result;
        }

        /// <summary>
        /// Starts from the custom base configuration and overwrites a fixed set of values: a
        /// 12-hour window with 1 past hour, quantities shown with no decimals, 60 and 120 minute
        /// line-quantity thresholds, a 60 minute preparing-grid lookup, and the names of the user
        /// queries ScheduleDay and its helpers run.
        /// </summary>
        public ProductionDisplayConfiguration GetDisplayConfigurationTest()
        {
            ProductionDisplayConfiguration config = FlexProdCustom.GetCustomConfigurationBase();

            config.TotalHoursToShow = 12;
            config.PastHoursToShow = 1;
            config.AssemblyLineMaterialQuantityQueryName = "AssemblyLineMaterialQuantities";
            config.QuantityDecimalPlaces = 0;

            config.CriticalAssemblyLineQuantityInMinutes = 60;
            config.WarningAssemblyLineQuantityInMinutes = 120;
            config.MessageQueryName = "GetMessages";
            config.AssemblyLineStateQueryName = "GetAssemblyLineStates";
            config.GetCompletedQuantityQueryName = "GetCompletedQuantity";
            config.AssemblyLineBreaksQueryName = "AssemblyLineBreaks";
            config.LookUpTimeInPreparingGridInMinutes = 60;
            return config;
        }

        /// <summary>
        /// Loads the BOM data only when nothing has been loaded yet; later changes to BOMs are not
        /// picked up by this instance unless ReinitializeBOMDataSet runs again.
        /// </summary>
        private void InitializeBOMDataSetIfEmpty()
        {
            if (myBOMDataSet == null)
                ReinitializeBOMDataSet();
        }

        private void ReinitializeBOMDataSet()
        {
            myBOMDataSet = BLL.BoMQuery(Session);
        }

        /// <summary>
        /// Schedules each distinct Day value once and returns the results sorted by that key.
        /// Duplicates are detected on the full DateTime value, while ScheduleDayForMainProducts
        /// selects entries by date only, so two entries with the same date but different times both
        /// cause that whole date to be scheduled.
        /// </summary>
        public virtual SortedDictionary<DateTime, ProductionScheduleResults> ScheduleDaysForMainProducts(MaterialPlanningParameters mpp)
        {
            SortedDictionary<DateTime, ProductionScheduleResults> result = new SortedDictionary<DateTime, ProductionScheduleResults>();
            BxDictionary<DateTime, bool> processedDates = new BxDictionary<DateTime, bool>();

            foreach (ProductionRequirementEntry ent in mpp.MainProducts)
            {
                if (!processedDates.ContainsKey(ent.Day))
                {
                    processedDates.Add(ent.Day, true);

                    ProductionScheduleResults dayResult = ScheduleDayForMainProducts(mpp, ent.Day);
                    result.Add(ent.Day, dayResult);
                }
            }

            return result;
        }

        public virtual ProductionScheduleResults ScheduleDayForMainProducts(MaterialPlanningParameters mpp, DateTime day)
        {
            ProductionLandscape landscape = new ProductionLandscape();
            // The landscape time for a planned day is fixed at 04:00 of that day.
            landscape.ServerTime = day.Date.AddHours(4);
            landscape.Configuration = GetDisplayConfigurationTest();

            // Restarts the entry numbering so each planned day's orders are numbered from -1
            // again.
            myTempDocEntry = -1;

            // READ BOMS
            InitializeBOMDataSetIfEmpty();

            Dictionary<string, string> workCentersByFeatures = this.GetWorkCenterFeatures(landscape.Configuration, true);

            foreach (ProductionRequirementEntry ent in mpp.MainProducts)
            {
                if (ent.Day.Date != day.Date)
                {
                    continue;
                }
                // A positive quantity produces one order per unit, each of one portion with a
                // running index; for example a quantity of 3 gives three orders with indexes 1, 2
                // and 3. Zero or a negative quantity produces a single order of zero portions with
                // index 0.
                if (ent.Quantity > 0)
                {
                    for (int i = 1; i <= ent.Quantity; i++)
                    {
                        FPProductionOrder o = CreateProductionOrderFromRequirementEntrySinglePortion(ent, 1, i, workCentersByFeatures);
                        landscape.ProductionOrders.Add(o);
                    }
                }
                else
                {
                    FPProductionOrder o = CreateProductionOrderFromRequirementEntrySinglePortion(ent, 0, 0, workCentersByFeatures);
                    landscape.ProductionOrders.Add(o);
                }
            }

            // Orders are sorted with FPPRoductionOrderComparer before allocation, so allocation
            // receives them in that order rather than in entry order.
            landscape.ProductionOrders.Sort(new FPPRoductionOrderComparer());

            // The allocation start is the planned day at the configured planning start hour and
            // minute, for example 06:30 on that day; seconds of the start time are ignored.
            DateTime dt = day.Date;
            dt = dt.AddHours(landscape.Configuration.PlanningStartTime.Hour);
            dt = dt.AddMinutes(landscape.Configuration.PlanningStartTime.Minute);

            ProductionScheduleResults result = new ProductionScheduleResults();
            result.ProductionOrders = landscape.ProductionOrders;
            this.CreateAllocationsForProductionOrders(result.ProductionOrders, landscape, dt, false);

            return result;
        }

        /// <summary>
        /// Builds one order for a requirement entry from the item's BOM and item data, throwing if
        /// either is missing. The planned quantity is portions times items per production unit; for
        /// example 1 portion with 24 items per unit plans 24. An ItemsPerProductionUnit of 0 is
        /// written back to the item row as 1 before this product is taken.
        /// </summary>
        public FPProductionOrder CreateProductionOrderFromRequirementEntrySinglePortion(ProductionRequirementEntry pent, decimal prodQuantityProdUoM, int idx, Dictionary<string, string> workCentersByFeatures)
        {
            FPProductionOrder prodOrder = new FPProductionOrder();

            ObneTecDataObjectSet.ProductTreesObjectRow bom = this.GetBOM(pent.ItemCode);
            if (bom == null) throw new Exception("BOM not found for item=" + pent.ItemCode);

            ObneTecDataSet.ItemsRow item = this.GetItem(pent.ItemCode);
            if (item == null) throw new Exception("Item not found for item=" + pent.ItemCode);

            if (item.ItemsPerProductionUnit == 0) item.ItemsPerProductionUnit = 1;

            prodOrder.QuantityInPortions = prodQuantityProdUoM;
            prodOrder.PlannedQuantity = prodQuantityProdUoM * item.ItemsPerProductionUnit;
            prodOrder.OrderingSequence = pent.OrderingSequence;
            prodOrder.TeamIdentifier = pent.TeamIdentifier;


            prodOrder.MainProductCode = pent.ItemCode;
            prodOrder.ProductCode = pent.ItemCode;
            // DocEntry and DocNumber get the same current counter value, after which the counter
            // moves down by one for the next order.
            prodOrder.DocEntry = prodOrder.DocNumber = myTempDocEntry--;

            prodOrder.Lines = new List<FPProductionOrderLine>();
            prodOrder.AssemblyLineCode = pent.SignificantWorkCenter;

            prodOrder.OperationLines = new List<FPProductionOrderLine>();
            
            // Direct Operation rows become order lines planned at the order's quantity. Material
            // rows add lines only when the custom part asks for recursion; then only the Operation
            // rows of that material's own BOM are added, planned at the material line's
            // QuantitySBO, and materials inside that BOM are not followed further. Material rows
            // without recursion add nothing.
            foreach (ObneTecDataObjectSet.ProductTrees_LinesObjectRow line in bom.ProductTrees_Lines)
            {
                if (line.RowType == ObneTecDataSet.VVBOMRowTypeEnum.Material)
                {
                    if (FlexProdCustom.BOMLine_IsRecurseIntoMaterial(line))
                    {
                        // Need recursion
                        ObneTecDataObjectSet.ProductTreesObjectRow bomRec = this.GetBOM(line.ItemCodeSBO);
                        if (bomRec == null) throw new Exception("BOM 2 not found for item=" + line.ItemCodeSBO);

                        foreach (ObneTecDataObjectSet.ProductTrees_LinesObjectRow recLine in bomRec.ProductTrees_Lines)
                        {
                            if (recLine.RowType == ObneTecDataSet.VVBOMRowTypeEnum.Operation)
                            {
                                this.CreateProdOrder_AddOperation(pent, prodOrder, recLine, idx, workCentersByFeatures, line.QuantitySBO);

                            }
                        }
                    }
                }
                if (line.RowType == ObneTecDataSet.VVBOMRowTypeEnum.Operation)
                {
                    this.CreateProdOrder_AddOperation(pent, prodOrder, line, idx, workCentersByFeatures, prodOrder.PlannedQuantity);
                }
            }

            // Starts with no allocations; the allocation step fills this list later.
            prodOrder.Allocations = new List<FPAllocation>();

            return prodOrder;
        }

        /// <summary>
        /// Returns the Feature of the first resource requirement of type WorkCenter on the line's
        /// operation, or null when there is none.
        /// </summary>
        protected string GetWorkCenterFeatureForOperationLine(ObneTecDataObjectSet.ProductTrees_LinesObjectRow line)
        {
            ObneTecDataObjectSet.ProductTreeOperationObjectRow oper = myBOMDataSet.GetProductTreeOperationRowByProductTreesLine(line);

            ObneTecDataObjectSet.ProductTreeOperationResourceRequirementsObjectList opResReq = myBOMDataSet.GetProductTreeOperationResourceRequirementsRowsByProductTreeOperation(oper);

            foreach (ObneTecDataObjectSet.ProductTreeOperationResourceRequirementsObjectRow row in opResReq)
            {
                if (row.ResourceType == ObneTecDataSet.VVOperationResourceTypeEnum.WorkCenter)
                {
                    return row.Feature;
                }
            }
            return null;
        }

        private void CreateProdOrder_AddOperation(ProductionRequirementEntry pent, FPProductionOrder prodOrder, ObneTecDataObjectSet.ProductTrees_LinesObjectRow line, int idx, Dictionary<string, string> workCentersByFeatures, decimal plannedQuantity)
        {
            // Stores the looked-up operation on the BOM line row itself, so the cached BOM data is
            // changed by this call.
            line.Operation = myBOMDataSet.GetProductTreeOperationRowByProductTreesLine(line);

            FPProductionOrderLine prodOrderLine = new FPProductionOrderLine();

            prodOrderLine.ItemCode = line.ItemCodeSBO;
            prodOrderLine.DocEntry = prodOrder.DocEntry;

            // ProdOrderQuantity receives the quantity passed in, which for lines from a recursed
            // material is that material line's quantity, while Quantity below is always the whole
            // order's planned quantity.
            prodOrderLine.ProdOrderQuantity = plannedQuantity;

            // Job time is stored per unit of the operation's time base; for example 600 seconds
            // for a time base of 10 gives 60 seconds.
            prodOrderLine.JobTimeSeconds = line.Operation.JobTimeInSeconds / line.Operation.TimeBase;
            prodOrderLine.SetupTimeSeconds = line.Operation.SetupTimeInSeconds;
            prodOrderLine.TeardownTimeSeconds = line.Operation.TeardownTimeInSeconds;
            prodOrderLine.BeforeTimeSeconds = line.Operation.BeforeTimeInSeconds;
            prodOrderLine.AfterTimeSeconds = line.Operation.AfterTimeInSeconds;

            prodOrderLine.IsOperation = true;
            prodOrderLine.Quantity = prodOrder.PlannedQuantity;

            // The custom hook runs first and may already choose a work center; only when it leaves
            // PreferredWorkCenter empty is the operation's work-center feature mapped through
            // workCentersByFeatures. If the feature is missing or has no mapping, the field stays
            // as the hook left it.
            FlexProdCustom.ProdOrderMain_AddOperationCustom(pent, idx, prodOrderLine);

            if (BxCoreUtility.IsEmpty(prodOrderLine.PreferredWorkCenter))
            {
                string feature = GetWorkCenterFeatureForOperationLine(line);
                string workCenterCode = null;
                if (!String.IsNullOrEmpty(feature) &&
                    workCentersByFeatures.TryGetValue(feature, out workCenterCode))
                {
                    prodOrderLine.PreferredWorkCenter = workCenterCode;
                }
            }

            // The same line object goes into both lists, so a change made through one list is
            // visible through the other.
            prodOrder.Lines.Add(prodOrderLine);
            prodOrder.OperationLines.Add(prodOrderLine);
        }

        /// <summary>
        /// Builds the complete result for one landscape; the steps run in this order because later
        /// ones use what earlier ones produced, such as the items for statistics and the
        /// allocations for visibility.
        /// </summary>
        public virtual ProductionScheduleResults ScheduleDay(ProductionLandscape landscape)
        {
            ProductionScheduleResults result = new ProductionScheduleResults();
            result.ServerTime = landscape.ServerTime;

            // SET CONFIGURATION (display)
            result.DisplayConfiguration = landscape.Configuration;

            // create assembly lines
            Dictionary<string, FPAssemblyLine> assemblyLinesByCode = GetAssemblyLines(landscape, result);

            // add assembly line 
            GetAssemblyLineStates(landscape.Configuration.AssemblyLineStateQueryName, assemblyLinesByCode, landscape.ServerTime);

            // GET BREAKS
            result.AssemblyLineBreakes = GetAssemblyLineBreaks(landscape.Configuration.AssemblyLineBreaksQueryName, landscape.ServerTime);

            // get work center data for production orders
            result.WorkCenters = GetWorkCenters(landscape);

            // get item data for production 

            result.Items = new List<FPItem>();
            Dictionary<string, FPItem> itemsByItemCode = GetItemsByItemCode(landscape.Configuration);

            foreach (FPItem i in itemsByItemCode.Values)
            {
                result.Items.Add(i);
            }

            // Main products are allocated from the planning start time on the landscape's date,
            // while the second pass for supporting production starts from the landscape time
            // itself; both passes work on the same order list.
            result.ProductionOrders = ChainMainAndComponentProductionOrders(landscape, itemsByItemCode, landscape.ServerTime, true);

            // schedule main products for assembly lines
            CreateAllocationsForProductionOrders(result.ProductionOrders, landscape, landscape.ServerTime.Date.AddHours(landscape.Configuration.PlanningStartTime.Hour).AddMinutes(landscape.Configuration.PlanningStartTime.Minute), true);

            // schedule supporting production for assembly lines
            CreateAllocationsForProductionOrders(result.ProductionOrders, landscape, landscape.ServerTime, false);

            // Lines start hidden in GetAssemblyLines and become visible only when some order
            // references them; codes not in the configuration are ignored. An order whose
            // AssemblyLineCode is null makes TryGetValue throw ArgumentNullException.
            foreach (FPProductionOrder o in result.ProductionOrders)
            {
                FPAssemblyLine asmLine;
                if (assemblyLinesByCode.TryGetValue(o.AssemblyLineCode, out asmLine))
                    asmLine.Visible = true;
            }


            // Runs after both allocation passes because the statistics read each order's
            // allocations.
            GetStatistics(landscape, result, itemsByItemCode);

            // Get messages
            result.Messages = GetMessages(landscape.Configuration.MessageQueryName, landscape.ServerTime);

            return result;
        }

        /// <summary>
        /// Pairs opening and closing rows per assembly line into break intervals and expects the
        /// query rows grouped by line code in time order. For example an opening row for a line at
        /// 10:00 followed by a closing row at 10:15 gives one break from 10:00 to 10:15. A closing
        /// row without an open break is ignored, a second opening replaces an unclosed one, and an
        /// opening still unclosed at a change of line code or at the end is dropped.
        /// </summary>
        private List<FPAssemblyLineBreak> GetAssemblyLineBreaks(string queryName, DateTime currentDay)
        {
            Dictionary<string, string> reasons = GetReasons();

            using (BxIADONETTransaction tr = StartADONETReadOnlyTransaction())
            {
                try
                {
                    List<string> fields = new List<string>();
                    fields.Add("AsmCode");
                    fields.Add("AsmDate");
                    fields.Add("AsmTime");
                    fields.Add("AsmState");
                    fields.Add("AsmReasonCode");

                    Dictionary<string, string> mappings = new Dictionary<string, string>();
                    // The query text's [%0] token is replaced with the date quoted as 'yyyyMMdd'.
                    mappings.Add("[%0]", "'" + currentDay.ToString("yyyyMMdd") + "'");

                    List<Dictionary<string, object>> records = BLL.UserQueryExecute(tr, queryName, null, fields, mappings);

                    List<FPAssemblyLineBreak> result = new List<FPAssemblyLineBreak>();

                    // A null record list yields an empty break list rather than an error.
                    if (records != null)
                    {
                        string prevCode = "";
                        FPAssemblyLineBreak currentBreak = null;

                        foreach (Dictionary<string, object> row in records)
                        {
                            string code = row["AsmCode"].ToString();
                            DateTime date = Convert.ToDateTime(row["AsmDate"]);
                            BxTime time = new BxTime(Convert.ToInt32(row["AsmTime"]));
                            // Only a state of 2 counts as an opening row.
                            bool opening = Convert.ToInt32(row["AsmState"]) == 2; // 2='S' ->Başla; tarif kapandı etc. : OPEN, 1='F' -> Bit : CLOSE

                            if (prevCode != code)
                            {
                                prevCode = code;
                                currentBreak = null;
                            }

                            if (opening)
                            {
                                currentBreak = new FPAssemblyLineBreak();
                                currentBreak.AssemblyLineCode = code;
                                currentBreak.From = BxCoreUtility.JoinDateTimeComposite(date, time);

                                string reasonCode = row["AsmReasonCode"] == null ? "" : row["AsmReasonCode"].ToString();
                                string reasonText;

                                // The reason code and text are set only when the code exists in
                                // the reason table; an unknown code leaves both fields unset.
                                if (reasons.TryGetValue(reasonCode, out reasonText))
                                {
                                    currentBreak.ReasonCode = reasonCode;
                                    currentBreak.ReasonText = reasonText;
                                }
                            }
                            else
                            {
                                if (currentBreak != null)
                                {
                                    currentBreak.To = BxCoreUtility.JoinDateTimeComposite(date, time);
                                    result.Add(currentBreak);
                                    currentBreak = null;
                                }
                            }
                        }
                    }

                    tr.Commit();

                    return result;
                }
                catch (Exception ex)
                {
                    tr.Rollback();
                    // Any failure, including a missing column in a row, rolls back and is rethrown
                    // with the generic message "Error" and the original as inner exception.
                    throw new Exception("Error", ex);
                }
            }
        }

        /// <summary>
        /// Maps reason code to name; a duplicate code in the query result makes Dictionary.Add
        /// throw ArgumentException.
        /// </summary>
        private Dictionary<string, string> GetReasons()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            ObneTecDataSet.ReasonCodesDataTable reasons = BLL.ReasonCodesQuery(Session, null, null);
            foreach (ObneTecDataSet.ReasonCodesRow row in reasons.Rows)
            {
                result.Add(row.Code, row.Name);
            }

            return result;
        }

        /// <summary>
        /// For each allocation on the order's own assembly line, finds or creates that line's
        /// statistics entry and widens its ranges, with DateTime.MinValue meaning not yet set. For
        /// example allocations 08:00 to 09:00 and 09:30 to 10:00 give RealStart 08:00 and RealEnd
        /// 10:00; the planned range is widened with the order's PlannedFrom and PlannedTo.
        /// </summary>
        private void UpdateAssemblyLineStatistics(ProductionScheduleResults result, FPProductionOrder prodOrder)
        {
            foreach (FPAllocation alloc in prodOrder.Allocations)
            {
                if (alloc.WorkCenterCode == prodOrder.AssemblyLineCode)
                {
                    FPAssemblyLineStatistics s = result.AssemblyLineStatistics.Find(x => x.AssemblyLineCode == prodOrder.AssemblyLineCode);

                    if (s == null)
                    {
                        s = new FPAssemblyLineStatistics();
                        s.AssemblyLineCode = prodOrder.AssemblyLineCode;
                        s.RealStart = s.RealEnd = s.PlannedStart = s.PlannedEnd = DateTime.MinValue;

                        result.AssemblyLineStatistics.Add(s);
                    }

                    if (s.RealStart == DateTime.MinValue || s.RealStart > alloc.From)
                        s.RealStart = alloc.From;
                    if (s.RealEnd == DateTime.MinValue || s.RealEnd < alloc.To)
                        s.RealEnd = alloc.To;
                    if (s.PlannedStart == DateTime.MinValue || s.PlannedStart > prodOrder.PlannedFrom)
                        s.PlannedStart = prodOrder.PlannedFrom;
                    if (s.PlannedEnd == DateTime.MinValue || s.PlannedEnd < prodOrder.PlannedTo)
                        s.PlannedEnd = prodOrder.PlannedTo;
                }
            }
        }

        /// <summary>
        /// Groups orders by assembly line, ordering sequence and product, for example the key
        /// "L1-3-ITEM". The item lookup throws KeyNotFoundException when an order's product is
        /// missing from itemsByItemCode. DailySequence is taken from the first order of each group.
        /// </summary>
        private void GetStatistics(ProductionLandscape landscape, ProductionScheduleResults result, Dictionary<string, FPItem> itemsByItemCode)
        {
            Dictionary<string, FPDailyProductionStatistics> stats = new Dictionary<string, FPDailyProductionStatistics>();
            result.ProductionStatistics = new List<FPDailyProductionStatistics>();
            result.AssemblyLineStatistics = new List<FPAssemblyLineStatistics>();

            foreach (FPProductionOrder prodOrder in result.ProductionOrders)
            {
                string statkey = prodOrder.AssemblyLineCode + "-" + prodOrder.OrderingSequence.ToString() + "-" + prodOrder.ProductCode;

                FPItem item = itemsByItemCode[prodOrder.ProductCode];

                FPDailyProductionStatistics prodStat;
                if (!stats.TryGetValue(statkey, out prodStat))
                {
                    prodStat = new FPDailyProductionStatistics();
                    stats.Add(statkey, prodStat);
                    result.ProductionStatistics.Add(prodStat);
                    prodStat.ItemCode = prodOrder.ProductCode;
                    prodStat.DailySequence = prodOrder.DailySequence;
                    prodStat.PlannedQuantity = prodStat.CompletedQuantity = prodStat.AssemblyLineQuantity = decimal.Zero;
                    prodStat.AssemblyLineCode = prodOrder.AssemblyLineCode;
                    prodStat.State = FPAllocationStatus.Planned;
                    prodStat.InventoryUoM = item.InventoryUoM;
                    prodStat.ItemsPerProductionUnit = item.ItemsPerProductionUnit;
                }

                // Quantities count only for orders that have an allocation on their own assembly
                // line. Started outranks every other state; Paused or Finished sets the group to
                // Paused unless it is already Started; Planned leaves the state unchanged.
                if (prodOrder.Allocations.Count > 0)
                {
                    UpdateAssemblyLineStatistics(result, prodOrder);

                    FPAllocation assLineAlloc = null;
                    foreach (FPAllocation alloc in prodOrder.Allocations)
                    {
                        if (alloc.WorkCenterCode == prodOrder.AssemblyLineCode)
                        {
                            assLineAlloc = alloc;
                            break;
                        }
                    }

                    if (assLineAlloc != null)
                    {
                        prodStat.PlannedQuantity += prodOrder.PlannedQuantity;

                        switch (assLineAlloc.AllocationStatus)
                        {
                            case FPAllocationStatus.Planned:
                                prodStat.AssemblyLineQuantity += prodOrder.PlannedQuantity;
                                break;
                            case FPAllocationStatus.Started:
                                prodStat.AssemblyLineQuantity += prodOrder.PlannedQuantity;
                                prodStat.State = FPAllocationStatus.Started;
                                break;
                            case FPAllocationStatus.Paused:
                            case FPAllocationStatus.Finished:
                                if (prodStat.State != FPAllocationStatus.Started)
                                    prodStat.State = FPAllocationStatus.Paused;
                                break;
                        }
                    }
                }
            }

            // query completed quantity
            foreach (FPDailyProductionStatistics stat in result.ProductionStatistics)
            {
                if (stat.State != FPAllocationStatus.Paused)
                    stat.CompletedQuantity = GetCompletedQuantityForProduct(landscape.Configuration.GetCompletedQuantityQueryName, stat.ItemCode, stat.DailySequence, landscape.ServerTime);
            }

            // Orders the per-line statistics by assembly line code using string comparison.
            result.AssemblyLineStatistics.Sort(new Comparison<FPAssemblyLineStatistics>(delegate(FPAssemblyLineStatistics p1, FPAssemblyLineStatistics p2)
            {
                return p1.AssemblyLineCode.CompareTo(p2.AssemblyLineCode);
            }));
        }

        /// <summary>
        /// Fetches names for the configured assembly lines and preparation work centers together;
        /// only codes the query returns appear in the result.
        /// </summary>
        private List<FPWorkCenter> GetWorkCenters(ProductionLandscape landscape)
        {
            List<FPWorkCenter> workCenters = new List<FPWorkCenter>();
            List<string> filterList = new List<string>();
            filterList.AddRange(landscape.Configuration.AssemblyLines);
            filterList.AddRange(landscape.Configuration.PreparationWorkCenters);
            ObneTecDataSet.WorkCenterDataTable dt = BLL.WorkCentersQueryByWorkCenterCodes(Session, filterList);

            foreach (ObneTecDataSet.WorkCenterRow row in dt.Rows)
            {
                FPWorkCenter wc = new FPWorkCenter();
                wc.WorkCenterCode = row.Code;
                wc.WorkCenterName = row.Name;
                workCenters.Add(wc);
            }
            return workCenters;
        }

        /// <summary>
        /// Creates one hidden line per configured code with normal status, a number from the custom
        /// part and the material quantities for the landscape's date. A duplicate code in the
        /// configuration makes the dictionary Add throw.
        /// </summary>
        private Dictionary<string, FPAssemblyLine> GetAssemblyLines(ProductionLandscape landscape, ProductionScheduleResults result)
        {
            result.AssemblyLines = new List<FPAssemblyLine>();
            Dictionary<string, FPAssemblyLine> assemblyLinesByCode = new Dictionary<string, FPAssemblyLine>();

            foreach (string assemblyLine in result.DisplayConfiguration.AssemblyLines)
            {
                FPAssemblyLine fpAsmLine = new FPAssemblyLine();
                result.AssemblyLines.Add(fpAsmLine);
                fpAsmLine.WorkCenterCode = assemblyLine;
                fpAsmLine.AssemblyLineStatus = FPAssemblyLineStatus.Normal;
                fpAsmLine.Visible = false;
                fpAsmLine.Number = FlexProdCustom.GetAssemblyLineNumber(assemblyLine);

                // GET MATERIAL QUANTITIES FOR CURRENT DAY FOR ASSEMBLY LINE MATERIAL REQUIREMENT GRAPH
                fpAsmLine.MaterialQuantities = GetAssemblyLineMaterialQuantities(landscape.Configuration.AssemblyLineMaterialQuantityQueryName, assemblyLine, landscape.ServerTime.Date);

                assemblyLinesByCode.Add(fpAsmLine.WorkCenterCode, fpAsmLine);
            }

            return assemblyLinesByCode;
        }

        /// <summary>
        /// Groups orders from all days by product, assembly line, ordering sequence and day, and
        /// writes the day into each order's PlanDay. Each group then gets its start and finish on
        /// its assembly line, and only groups with a positive total quantity get their two shift
        /// counts, computed relative to afternoonShiftStartTime with the flag true for
        /// ShiftQuantityAM and false for ShiftQuantityPM.
        /// </summary>
        public List<FPProductionOrderGroup> GroupDailyProductionOrderPlans(SortedDictionary<DateTime, ProductionScheduleResults> dayResults, BxTime afternoonShiftStartTime)
        {
            List<FPProductionOrderGroup> groups = new List<FPProductionOrderGroup>();
            Dictionary<string, FPProductionOrderGroup> index = new Dictionary<string, FPProductionOrderGroup>();

            foreach (DateTime day in dayResults.Keys)
            {
                foreach (FPProductionOrder prod in dayResults[day].ProductionOrders)
                {
                    prod.PlanDay = day;

                    string grp_key = prod.ProductCode + " " + prod.AssemblyLineCode + " " + prod.OrderingSequence.ToString() + " " + day.ToString();

                    FPProductionOrderGroup grp;
                    if (!index.TryGetValue(grp_key, out grp))
                    {
                        grp = new FPProductionOrderGroup();
                        index.Add(grp_key, grp);
                        groups.Add(grp);
                    }

                    grp.AddProductionOrder(prod);
                }
            }

            foreach (FPProductionOrderGroup grp in groups)
            {
                grp.AssemblyStartDateTime = grp.GetStartTimeForWorkCenter(grp.AssemblyLineCode);
                grp.AssemblyEndDateTime = grp.GetFinishTimeForWorkCenter(grp.AssemblyLineCode);

                decimal planned = grp.TotalQuantity;

                if (planned > 0)
                {
                    grp.ShiftQuantityAM = grp.GetNumberOfAllocationsForWorkCenterAndTime(grp.AssemblyLineCode, afternoonShiftStartTime, true);
                    grp.ShiftQuantityPM = grp.GetNumberOfAllocationsForWorkCenterAndTime(grp.AssemblyLineCode, afternoonShiftStartTime, false);
                }
            }

            return groups;
        }

        #region Logger
        public const string IDForLogging = "FlexProd";
        private GeneratorLoggerCls myGenLogger;
        #endregion
    }
}
