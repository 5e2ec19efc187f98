/*
 * Collects a cost total for each source field, together with the parts that made it up, and hands
 * a field's entry to an expression debugger on request. Add and AddCostType append parts, while
 * AddTotal sets the entry's own field, value and source. All three create the entry on first use,
 * so parts and total may arrive in any order.
 */
using System.Collections.Generic;

namespace TorveRex.MaCC
{
    public class CalcCostDebugger
    {
        public class CostEntryDetailLine
        {
            public string Field;
            public string Value;
            public string Source;

            public CostEntryDetailLine(string field, string value, string source)
            {
                Field = field;
                Value = value;
                Source = source;
            }

        }

        public class CostEntry
        {
            public string Field;
            public string Value;
            public string Source;

            public List<CostEntryDetailLine> Parts = new List<CostEntryDetailLine>();
        }

        /// <summary>
        /// Holds at most one entry per source field; AddSourceIfNeeded creates it.
        /// </summary>
        protected BxLibCore.BxDictionary<BxPPSDataSets.BxPPSDataSet.VVMaCCSourceFieldEnum, CostEntry> mySources;

        public BxLibCore.BxDictionary<BxPPSDataSets.BxPPSDataSet.VVMaCCSourceFieldEnum, CostEntry> Sources { get { return mySources; } }

        public CalcCostDebugger()
        {
            mySources = new BxLibCore.BxDictionary<BxPPSDataSets.BxPPSDataSet.VVMaCCSourceFieldEnum, CostEntry>();
        }

        internal void Add(BxPPSDataSets.BxPPSDataSet.VVMaCCSourceFieldEnum sourceField, decimal value, string sourceOperator, string source)
        {
            AddSourceIfNeeded(sourceField);

            // The value keeps decimal.ToString formatting, and the source joins operator and
            // source with "; ", so operator "+" and source "Setup" give "+; Setup".
            mySources[sourceField].Parts.Add(new CostEntryDetailLine( sourceField.ToString(), value.ToString(), sourceOperator + "; " + source ) );
        }


        internal void AddTotal(BxPPSDataSets.BxPPSDataSet.VVMaCCSourceFieldEnum sourceField, decimal value, string source)
        {
            AddSourceIfNeeded(sourceField);

            var s = mySources[sourceField];
            s.Field = sourceField.ToString();
            // Totals are converted to double and formatted with DoubleToStringStripZeros, unlike
            // parts added through Add.
            s.Value = BxLibCore.BxCoreUtility.DoubleToStringStripZeros(BxLibCore.BxCoreUtility.DecimalToDouble(value));
            s.Source = source;
        }

        protected void AddSourceIfNeeded(BxPPSDataSets.BxPPSDataSet.VVMaCCSourceFieldEnum sourceField)
        {
            if (mySources.ContainsKey(sourceField)) return;

            mySources.Add(sourceField, new CostEntry());
        }

        /// <summary>
        /// A known field becomes an expression line linked to its entry and to this debugger. An
        /// unknown field becomes a "???" line with value 0.
        /// </summary>
        protected void AddField(BxPPSDataSets.BxPPSDataSet.VVMaCCSourceFieldEnum sourceField, CalcExpressionDebugger exprDebug )
        {
            CostEntry myDebug = null;
            if (mySources.TryGetValue(sourceField, out myDebug))
                exprDebug.Add(sourceField.ToString(), myDebug.Value, myDebug, this);
            else if (exprDebug != null)
                exprDebug.Add("???", 0m, "???");
        }


        internal void GetDebug(BxPPSDataSets.BxPPSDataSet.VVMaCCSourceFieldEnum sourceField, CalcExpressionDebugger exprDebug )
        {
            AddField(sourceField, exprDebug);
        }

        internal void AddCostType(BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCalculatedCostTypeOfObjectLineObjectRow costType, BxPPSDataSets.BxPPSDataSet.VVMaCCSourceFieldEnum sourceField, decimal value, string source)
        {
            AddSourceIfNeeded(sourceField);

            // The part is labelled with the cost type's name rather than the source field.
            mySources[sourceField].Parts.Add(new CostEntryDetailLine( costType.CostNameTrans, BxLibCore.BxCoreUtility.DoubleToStringStripZeros(BxLibCore.BxCoreUtility.DecimalToDouble(value)), source ) );
        }
    }
}
