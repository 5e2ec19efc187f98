/*
 * Turns a calculator's calculated objects into five related result tables, or loads those tables
 * for an existing calculation ID. Building runs top down. CreateCalculationResults adds one result
 * row per object, and for each one CreateCalculationResultLines and
 * CreateCalculationResultStructures fill the child tables; the structure builder then calls the
 * cost schema and cost type builders for every structure row. Each level reserves a block of
 * sequence numbers sized to the rows it will create and takes row codes from it, and every child
 * row carries its parent's code as CalculationID or StructureID. The building constructor writes
 * all five tables through CalculationSetInsert, and GetCostSchemaFor and GetCostTypeFor later
 * slice the child tables per structure, with a cache.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlTypes;
using BxDALInterfaces;
using BxLibCore;
using BxDALforADONET;
using BxPPSLocalization;
using BxPPSDataSets;
using BxPPS_BLL;
using BxLib;
using BxPPSDataSets.DataObjects;
using BxPPSDALModules;

namespace TorveRex.MaCC
{
    public class BxPPSCalculationSet
    {
        /// <summary>
        /// One row per calculated object. Its Code also serves as the calculation ID that is copied
        /// into every child row's CalculationID.
        /// </summary>
        public BxPPSDataSet.CalcResultsDataTable CalculationResults;
        public BxPPSDataSet.CalcResLinesDataTable CalculationResultLines;
        /// <summary>
        /// One row per calculated object line. Its Code is the StructureID that cost schema and
        /// cost type rows point back to.
        /// </summary>
        public BxPPSDataSet.CalcResStructureDataTable CalculationResultStructures;
        public BxPPSDataSet.CalcResStructCostSchemaDataTable CalculationResultStructureCostSchemas;
        public BxPPSDataSet.CalcResStructCostTypeDataTable CalculationResultStructureCostTypes;

        /// <summary>
        /// Valid-values lists that turn intermediate cost and price list keys into stored strings.
        /// Only the building constructor sets them, so after the loading constructor they stay
        /// null, and the Create methods then throw on any non-empty key.
        /// </summary>
        protected BxValidValues myIntermediateCostVV;
        protected BxValidValues myPriceListVV;

        /// <summary>
        /// Per-structure caches keyed by StructureID, filled lazily by GetCostSchemaFor and
        /// GetCostTypeFor.
        /// </summary>
        protected BxDictionary<string, BxPPSDataSet.CalcResStructCostSchemaDataTable> myCostSchemas;
        protected BxDictionary<string, BxPPSDataSet.CalcResStructCostTypeDataTable> myCostTypes;

        /// <summary>
        /// The cost schema and cost type builders take no session parameter, so they read this
        /// connection through Session.
        /// </summary>
        private BxDBConnectionParams mySession;
                
        /// <summary>
        /// Loads an existing calculation: CalculationSetQuery fills all five public tables through
        /// its ref arguments, and the valid-values lists stay null.
        /// </summary>
        public BxPPSCalculationSet( BxDBConnectionParams session, string calculationID )
        {
            mySession = session;

            myCostSchemas = new BxDictionary<string, BxPPSDataSet.CalcResStructCostSchemaDataTable>();
            myCostTypes = new BxDictionary<string, BxPPSDataSet.CalcResStructCostTypeDataTable>();

            BxPPS_BLLModulesManager.Get( session ).GetBLLModule().CalculationSetQuery( session, calculationID, ref CalculationResults, ref CalculationResultLines, ref CalculationResultStructures, ref CalculationResultStructureCostSchemas, ref CalculationResultStructureCostTypes );                                            
        }

        public BxDBConnectionParams Session
        {
            get
            {
                return mySession;
            }
        }

        /// <summary>
        /// Builds a new calculation from the calculator's output and stores it. The valid-values
        /// lists must be assigned before CreateCalculationResults runs, because it reads them.
        /// </summary>
        public BxPPSCalculationSet( BxDBConnectionParams session, MaCCCalculator calculator, BxPPSDataObjectSet.MaCCCalculatedObjectObjectList calculatedObjects, BxValidValues intermediateCostVV, BxValidValues priceListVV )
        {

            mySession = session;

            myCostSchemas = new BxDictionary<string, BxPPSDataSet.CalcResStructCostSchemaDataTable>();
            myCostTypes = new BxDictionary<string, BxPPSDataSet.CalcResStructCostTypeDataTable>();

            myIntermediateCostVV = intermediateCostVV;
            myPriceListVV = priceListVV;
            
            CreateCalculationResults(session, calculator, calculatedObjects);


            // Persists the five tables in a single call once every row has been created; if
            // building throws, this call is never reached.
            BxPPS_BLLModulesManager.Get( Session ).GetBLLModule().CalculationSetInsert(Session, CalculationResults, CalculationResultLines, CalculationResultStructures, CalculationResultStructureCostSchemas, CalculationResultStructureCostTypes);
                        
        }

        /// <summary>
        /// Fits an error text to a column. Null becomes an empty string, and a text at least
        /// MaxLength long is cut to MaxLength - 1 characters. With MaxLength 10, a 12-character
        /// error and a 10-character error both come back as their first 9 characters, while a
        /// 9-character error is kept whole.
        /// </summary>
        protected virtual string TrimError( string error, DataColumn column )
        {
            return
                error == null ? "" :
                error.Length >= column.MaxLength ? error.Substring(0, column.MaxLength - 1 ) :
                error;
        }

        public void CreateCalculationResults(BxDBConnectionParams session, MaCCCalculator calculator, BxPPSDataObjectSet.MaCCCalculatedObjectObjectList calculatedObjects)
        {
            // Starts from fresh empty tables, so calling this again discards any rows built
            // before.
            CalculationResults = BxPPSDataSet.Me.NewCalcResultsDataTable();
            CalculationResultLines = BxPPSDataSet.Me.NewCalcResLinesDataTable();
            CalculationResultStructures = BxPPSDataSet.Me.NewCalcResStructureDataTable();
            CalculationResultStructureCostSchemas = BxPPSDataSet.Me.NewCalcResStructCostSchemaDataTable();
            CalculationResultStructureCostTypes = BxPPSDataSet.Me.NewCalcResStructCostTypeDataTable();

            string nextSequenceNumber;
            string lastSequenceNumber;

            // Reserves one sequence number per calculated object, matching the one code taken for
            // each result row below.
            BxPPS_BLLModulesManager.Get( session ).GetSequenceService().GetBlock( calculatedObjects.Count, out nextSequenceNumber, out lastSequenceNumber );

            foreach ( BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow cObj in calculatedObjects )
            {
                var cr = CalculationResults.NewCalcResultsRow();


                // IncrementSequence yields the row code and advances nextSequenceNumber through
                // ref. Code and Name get the same value.
                cr.Code = cr.Name = BxPPS_BLLModulesManager.Get( session ).IncrementSequence( ref nextSequenceNumber );
                cr.CalculationBaseQuantity = cObj.CalculationBaseQuantityTrans;
                cr.CalculationType  = calculator.CalculationType;
                cr.CostSchema = cObj.CostSchemaTrans;
                // Only the date part is kept here; the time of day goes into Time, taken from
                // CalculationTime.
                cr.Date = calculator.CalculationDate.Date;
                cr.Error = this.TrimError( cObj.ErrorTrans, BxPPSDataSet.Me.CalcResults.ErrorColumn );
                cr.ItemCode = cObj.ItemCodeTrans;
                // Looks up the item's name and writes it both onto the result row and back onto
                // the calculated object.
                cObj.ItemNameTrans = cr.ItemNameTrans = BxPPS_BLLModulesManager.Get( session ).GetBLLModule().ItemsGetByItemCode(session, cObj.ItemCodeTrans).ItemNameSBO;
                cr.PriceSchema = cObj.PriceSchemaTrans;
                cr.ProductionOrderDocNum = cObj.ProductionOrderTrans;
                cr.QuantityProduced = cObj.QuantityProducedTrans;
                cr.Time = calculator.CalculationTime;

                // The child builders run after Code is set but before the row is added, because
                // their rows copy cr.Code as CalculationID.
                this.CreateCalculationResultLines( session, cObj, cr );
                this.CreateCalculationResultStructures( session, cObj, cr );
                
                CalculationResults.AddCalcResultsRow( cr );
            }
        }

        public void CreateCalculationResultLines(BxDBConnectionParams session, BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow calculatedObject, BxPPSDataSet.CalcResultsRow calculationResult)
        {
            string nextSequenceNumber;
            string lastSequenceNumber;

            // Reserves exactly as many numbers as there are price schema lines, since each result
            // line takes one.
            BxPPS_BLLModulesManager.Get( session ).GetSequenceService().GetBlock( calculatedObject.PriceSchemaLines.Count, out nextSequenceNumber, out lastSequenceNumber );

            foreach ( BxPPSDataObjectSet.MaCCCalculatedPriceSchemaLineObjectRow pl in calculatedObject.PriceSchemaLines )
            {
                var r = CalculationResultLines.NewCalcResLinesRow();

                r.CalculationID = calculationResult.Code;
                r.Code = r.Name = BxPPS_BLLModulesManager.Get( session ).IncrementSequence( ref nextSequenceNumber );
                r.Currency = pl.CurrencyTrans;
                r.Description = pl.DescriptionTrans;

                r.Error = this.TrimError( pl.ErrorTrans, BxPPSDataSet.Me.CalcResLines.ErrorColumn );

                r.LineID = pl.LineIDTrans;
                r.LineNo = pl.LineNoTrans;
                // A non-empty key is replaced by the string form of its entry in the intermediate
                // cost list. An empty key leaves IntermediateCost unset.
                if ( !BxCoreUtility.IsEmpty(pl.IntermediateCostTrans) ) r.IntermediateCost = myIntermediateCostVV[ pl.IntermediateCostTrans ].ToString();
                r.LocalCurrency = pl.LocalCurrencyTrans;
                r.NewPrice = pl.NewPricePerUnitTrans;
                r.OldPrice = pl.OldPriceTrans;
                r.Result = pl.ResultTrans;
                // Same lookup for the price list, except the key is converted to a string before
                // indexing.
                if ( !BxCoreUtility.IsEmpty( pl.PriceListTrans ) ) r.PriceList = myPriceListVV[ pl.PriceListTrans.ToString() ].ToString();

                CalculationResultLines.AddCalcResLinesRow(r);
            }
        }

        public void CreateCalculationResultStructures(BxDBConnectionParams session, BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow calculatedObject, BxPPSDataSet.CalcResultsRow calculationResult)
        {
            string nextSequenceNumber;
            string lastSequenceNumber;

            // Counts every code this method and its two helpers will take: one per line, plus each
            // line's cost schema lines and cost types. For example, two lines with three cost
            // schema lines and one cost type each need 2 + 6 + 2 = 10 numbers.
            var itemCount = calculatedObject.Lines.Count;
            foreach ( BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow line in calculatedObject.Lines )
            {
                itemCount += line.CostSchemaLines.Count;
                itemCount += line.CostTypes.Count;
            }

            // One block covers the whole structure. nextSequenceNumber is passed by ref to the
            // helpers, so their rows continue the same run instead of reserving a new block.
            BxPPS_BLLModulesManager.Get( session ).GetSequenceService().GetBlock( itemCount, out nextSequenceNumber, out lastSequenceNumber );

            foreach ( BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow line in calculatedObject.Lines )
            {
                var r = CalculationResultStructures.NewCalcResStructureRow();

                r.CalculationID = calculationResult.Code;
                r.Code = r.Name = BxPPS_BLLModulesManager.Get( session ).IncrementSequence( ref nextSequenceNumber );
                r.ByProductCost = line.ByProductCostTrans;
                r.ByProductQuantity = line.ByProductQuantityTrans;
                r.CostSchema = line.CostSchemaTrans;
                r.CycleCost = line.CycleCostTrans;
                r.CycleCount = line.CycleCountTrans;
                r.Error = this.TrimError( line.ErrorTrans, BxPPSDataSet.Me.CalcResStructure.ErrorColumn );
                r.FixCost = line.FixCostTrans;
                r.Hierarchy = line.HierarchyTrans;
                r.InhouseCost = line.InHouseCostTrans;
                r.InhousePrice = line.InHousePriceTrans;
                r.InhouseQuantity = line.InHouseQuantityTrans;
                r.IsHeader = line.IsHeaderTrans;
                r.ItemCode = line.ItemCodeTrans;
                r.JobCost = line.JobCostTrans;
                r.MaterialCost = line.MaterialCostTrans;
                r.OperationCost = line.OperationCostTrans;
                r.OutsourcedQuantity = line.OutsourcedQuantityTrans;
                r.OutsourcingPrice = line.OutsourcingPriceTrans;
                r.PurchasedQuantity = line.PurchasedQuantityTrans;
                r.PurchasingPrice = line.PurchasingPriceTrans;
                r.QuantityCosts = line.QuantityCostTrans;
                r.QuantityProduced = line.QuantityProducedTrans;
                r.RowType = line.RowTypeTrans;
                r.SetupCost = line.SetupCostTrans;
                r.SetupTime = line.SetupTimeTrans;
                r.TeardownCost = line.TeardownCostTrans;
                r.TeardownTime = line.TeardownTimeTrans;
                r.TimeUnit = line.TimeUnitTrans;
                r.TotalCost = line.TotalCostTrans;
                r.WorkCenterCode = line.WorkCenterTrans;
                r.JobTime = line.JobTimeTrans;
                r.PurchasingCost = line.PurchasingCostTrans;
                r.OutsourcingCost = line.OutsourcingCostTrans;
                r.ByProductPrice = line.ByProductPriceTrans;

                // The structure row is added, with its Code already set, before the helpers run,
                // because each cost schema and cost type row copies its Code as StructureID and
                // its CalculationID.
                CalculationResultStructures.AddCalcResStructureRow( r );

                this.CreateCalculationResultStructureCostSchemas( line, r, ref nextSequenceNumber );
                this.CreateCalculationResultStructureCostTypes( line, r, ref nextSequenceNumber );
            }
        }

        /// <summary>
        /// Adds one cost schema row per cost schema line of the structure line. Codes come from the
        /// caller's block through firstNumber, which is left advanced for the next helper.
        /// </summary>
        public void CreateCalculationResultStructureCostSchemas( BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow calculatedObjectLine, BxPPSDataSet.CalcResStructureRow structureLine, ref string firstNumber )
        {
            foreach ( BxPPSDataObjectSet.MaCCCalculatedCostSchemaLineObjectRow cl in calculatedObjectLine.CostSchemaLines )
            {
                var r = CalculationResultStructureCostSchemas.NewCalcResStructCostSchemaRow();

                r.CalculatonID = structureLine.CalculationID;
                r.StructureID = structureLine.Code;
                r.Code = r.Name = BxPPS_BLLModulesManager.Get( Session ).IncrementSequence( ref firstNumber );
                r.Description = cl.DescriptionTrans;
                r.Error = this.TrimError( cl.ErrorTrans, BxPPSDataSet.Me.CalcResStructCostSchema.ErrorColumn );
                // An empty intermediate cost key leaves the field unset; any other key is mapped
                // through the intermediate cost list, as in the result lines.
                if ( !BxCoreUtility.IsEmpty( cl.IntermediateCostTrans ) ) r.IntermadiateCost = myIntermediateCostVV[cl.IntermediateCostTrans].ToString();
                r.LineID = cl.LineIDTrans;
                r.LineNo = cl.LineNoTrans;
                r.Result = cl.ResultTrans;

                CalculationResultStructureCostSchemas.AddCalcResStructCostSchemaRow(r);
            }
        }

        /// <summary>
        /// Adds one cost type row per cost type of the structure line, continuing the caller's
        /// sequence through firstNumber.
        /// </summary>
        public void CreateCalculationResultStructureCostTypes( BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow calculatedObjectLine, BxPPSDataSet.CalcResStructureRow structureLine, ref string firstNumber )
        {
            foreach ( BxPPSDataObjectSet.MaCCCalculatedCostTypeOfObjectLineObjectRow cl in calculatedObjectLine.CostTypes )
            {
                var r = CalculationResultStructureCostTypes.NewCalcResStructCostTypeRow();

                r.CalculationID = structureLine.CalculationID;
                r.StructureID = structureLine.Code;
                r.Code = r.Name = BxPPS_BLLModulesManager.Get( Session ).IncrementSequence( ref firstNumber );
                r.CostName = cl.CostNameTrans;
                r.CostType = cl.CostTypeTrans;
                r.CycleAmount = cl.CycleAmountTrans;
                r.CycleCost = cl.CycleCostTrans;
                r.FixAmount = cl.FixAmountTrans;
                r.FixCost = cl.FixCostTrans;
                r.JobAmount = cl.JobAmountTrans;
                r.JobCost = cl.JobCostTrans;
                r.ManufacturingOperation = cl.ManufacturingOperationTrans;
                r.PriceUoM = cl.UoMTrans;
                r.ProfitCenter = cl.ProfitCenterTrans;
                r.QuantityAmount = cl.QuantityAmountTrans;
                r.QuantityCost = cl.QuantityCostTrans;
                r.SetupAmount = cl.SetupAmountTrans;
                r.SetupCost = cl.SetupCostTrans;
                r.TeardownAmount = cl.TeardownAmountTrans;
                r.TeardownCost = cl.TeardownCostTrans;
                r.WorkCenter = cl.WorkCenterTrans;
                r.ResourceFeature = cl.ResourceFeatureTrans;
                r.ProductTree = cl.ProductTreeTrans;
                r.ProductTreeOperation = cl.ProductTreeOperationTrans;
                r.ProductionOrder = cl.ProductionOrderTrans;
                r.ProductionOrderOperation = cl.ProductTreeOperationTrans;
                r.Price = cl.PriceTrans;


                CalculationResultStructureCostTypes.AddCalcResStructCostTypeRow(r);
            }
        }

        /// <summary>
        /// Returns the cost schema rows of one structure as a separate table. The first call for a
        /// structureID scans all rows and imports copies of the matches; the table is then cached.
        /// As a result, rows added later are not seen, and a structure with no rows caches an empty
        /// table.
        /// </summary>
        public BxPPSDataSet.CalcResStructCostSchemaDataTable GetCostSchemaFor( string structureID )
        {
            if ( myCostSchemas.ContainsKey( structureID ) ) return myCostSchemas[ structureID ];

            var t = new BxPPSDataSet.CalcResStructCostSchemaDataTable();

            foreach ( BxPPSDataSet.CalcResStructCostSchemaRow r in CalculationResultStructureCostSchemas.Rows )
            {
                if ( r.StructureID == structureID )
                {
                    t.ImportRow( r );
                }
            }

            myCostSchemas.Add( structureID, t );
            return t;
        }

        /// <summary>
        /// Works the same way as GetCostSchemaFor, but over the cost type rows.
        /// </summary>
        public BxPPSDataSet.CalcResStructCostTypeDataTable GetCostTypeFor( string structureID )
        {
            if ( myCostTypes.ContainsKey( structureID ) ) return myCostTypes[ structureID ];

            var t = new BxPPSDataSet.CalcResStructCostTypeDataTable();

            foreach ( BxPPSDataSet.CalcResStructCostTypeRow r in CalculationResultStructureCostTypes.Rows )
            {
                if ( r.StructureID == structureID )
                {
                    t.ImportRow( r );
                }
            }

            myCostTypes.Add( structureID, t );
            return t;
        }
    }
}
