/*
 * Records an ordered list of lines explaining a calculated expression, each with a field, a value
 * and a source. Lines added from a CalcCostDebugger also keep the cost entry and its debugger,
 * through which the entry's parts can be reached.
 */
using System.Collections.Generic;

namespace TorveRex.MaCC
{
    public class CalcExpressionDebugger
    {
        public class DebugLine
        {
            public string Field;
            public string Value;
            public string Source;

            public CalcCostDebugger.CostEntry CostEntry;
            public CalcCostDebugger CostDebugger;

            public DebugLine(string field, string value, string source)
            {
                Field = field;
                Value = value;
                Source = source;
            }

            public DebugLine(string field, string value, string source, CalcCostDebugger.CostEntry costEntry, CalcCostDebugger costDebugger)
            {
                Field = field;
                Value = value;
                Source = source;

                CostEntry = costEntry;
                CostDebugger = costDebugger;
            }
        }

        protected List<DebugLine> myDebugLines;

        /// <summary>
        /// Per-instance store passed to GetTranslatedFieldByKey for the field names this debugger
        /// translates.
        /// </summary>
        private BxLibCore.BxDictionary<string, string> myTranslatedFields = new BxLibCore.BxDictionary<string, string>();

        public CalcExpressionDebugger()
        {
            myDebugLines = new List<DebugLine>();
        }

        public List<DebugLine> Lines
        {
            get { return myDebugLines; }
        }

        /// <summary>
        /// Adds a plain line with no cost entry; the decimal is formatted with ToString.
        /// </summary>
        internal void Add(string field, decimal value, string source)
        {
            myDebugLines.Add(new DebugLine(field, value.ToString(), source, null, null));
        }

        /// <summary>
        /// A null field gives an empty label and a null value an empty string. The source is always
        /// empty in this overload.
        /// </summary>
        internal void Add(string field, string value, CalcCostDebugger.CostEntry costEntry, CalcCostDebugger costDebugger)
        {
            string translatedField = "";
            if (field != null)
                translatedField = BxPPSBLLModule.GetTranslatedFieldByKey(field, myTranslatedFields);

            myDebugLines.Add(new DebugLine(translatedField, value == null ? "" : value, "", costEntry, costDebugger));
        }
    }
}
