/*
 * Resolves the source-field references in a cost schema's formulas for the shared schema
 * calculator base. A reference digit selects one of ten source-field and cost-type pairs on a
 * schema line. The pair is then checked: the field must be defined, it must be allowed with or
 * without a cost type, and any cost type must exist. The value is read either from the calculated
 * line itself or from that line's entry for the cost type. Whether a cost type exists is looked up
 * once per code and cached for the life of the calculator. A null calculated line still runs every
 * check but yields zero.
 */
namespace TorveRex.MaCC
{
	using BxLibCore;
	using BxPPSDataSets;
	using BxPPSDataSets.DataObjects;
	using BxPPSLocalization;
	using BxDALInterfaces;
	
	public class MaCCCostSchemaCalculator : MaCCSchemaCalculator<BxPPSDataObjectSet.MaCCCostSchemaObjectRow, BxPPSDataObjectSet.MaCCCostSchemaLineObjectRow, BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow>
	{
		// 2013-01-05 MaCC3
		protected override bool HasSources
		{
			get
			{
				// Fixed to true for cost schemas; the price schema calculator returns false here.
				return true;
			}
		}
		
		// 2013-01-05 MaCC3
		protected BxSortedDictionary<string, bool> myCostTypeExistsCache = new BxSortedDictionary<string, bool>();
		
		// 2013-01-05 MaCC3
		private BxDictionary<string, string> myTranslatedFields = new BxDictionary<string, string>();
		
		// 2013-01-05 MaCC3
		public MaCCCostSchemaCalculator(BxPPSBLLModule bll, BxDBConnectionParams session, BxPPSDataObjectSet.MaCCCostSchemaObjectRow costSchemaRow) : base(bll, session, costSchemaRow)
		{
		}
		
		// 2013-01-05 MaCC3
		protected override decimal BuildExpressionGetResultOfLine(int lineIndex, BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow calculatedLine)
		{
			// Reads the stored result of schema line lineIndex from the calculated line's
			// per-schema-line results, so a formula can use another line's outcome.
			return calculatedLine.CostSchemaLines[lineIndex].ResultTrans;
		}
		
		// 2013-01-05 MaCC3
		protected override decimal BuildExpressionGetSourceFieldValue(int lineIndex, char fieldIndex, BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow calculatedLine, CalcExpressionDebugger exprDebug)
		{
			// Turns one reference digit on schema line lineIndex into a value. The digit picks a
			// source field and an optional cost type, these are validated, and the value comes
			// from the calculated line or from its cost-type entry. Starting from kNull and null
			// matters: SetCostTypeAndSourceFieldByFieldIndex assigns nothing for a digit outside
			// '0' to '9', so such a digit ends in the undefined-source-field error below.
			BxPPSDataSet.VVMaCCSourceFieldEnum sourceField = BxPPSDataSet.VVMaCCSourceFieldEnum.kNull;
			string costType = null;
			BxPPSDataObjectSet.MaCCCostSchemaLineObjectRow sourceLine = Schema.Lines[lineIndex];
			
			MaCCCostSchemaCalculator.SetCostTypeAndSourceFieldByFieldIndex(fieldIndex, ref sourceField, ref costType, sourceLine);
			
			// The debug entry is labelled with a dollar sign and the digit. Its text is the
			// translated field name, a slash, then the translated cost type, or the raw value when
			// the cost type is empty.
			if (exprDebug != null)
			{
				string sourceFieldName = BxPPSBLLModule.GetTranslatedFieldByKey(sourceField.ToString(), myTranslatedFields);
				string typeFieldName = null;
				if (costType != null)
				{
					typeFieldName = BxPPSBLLModule.GetTranslatedFieldByKey(costType, myTranslatedFields);
				}
				exprDebug.Add("$" + fieldIndex.ToString(), 0, sourceFieldName + "/" + ((costType.IsEmpty() == true) ? costType : typeFieldName));
			}
			
			// These checks run before the null test on calculatedLine, so a pass without
			// calculated data still rejects a badly configured schema line.
			if (sourceField == BxPPSDataSet.VVMaCCSourceFieldEnum.kNull)
			{
				// The message carries the digit, so the user can see which reference is undefined.
				throw new MaCCError(BxPPSLocalization.L.MaCCUndefinedSourceFieldInCostSchemaFormat(BxCoreUtility.ToString(fieldIndex)));
			}
			
			// Without a cost type, fields that exist only per cost type (price and the amount
			// fields) are rejected. With one, fields that exist only on the line itself are
			// rejected: times, counts, quantities, purchasing, outsourcing, in-house, by-product,
			// material and total values.
			if (costType.IsEmpty() == true)
			{
				ThrowExceptionIfCostTypeBySourceFieldIfMust(sourceField);
			}
			else
			{
				ThrowExceptionIfNotCostTypeBySourceFieldIfMust(sourceField);
				
				bool codeExists;
				
				// Example: two references to cost type code A query the BLL once; the second reads
				// the cached true or false.
				if (myCostTypeExistsCache.TryGetValue(costType, out codeExists) == false)
				{
					codeExists = (BLL.MaCCCostTypeGetByCode(Session, costType) != null);
					myCostTypeExistsCache.Add(costType, codeExists);
				}
				
				if (codeExists == false)
				{
					throw new MaCCError(BxPPSLocalization.L.MaCCNonExistentCostTypeReferenceInCostSchemaFormat(costType));
				}
			}
			
			// A null calculated line means only validation is wanted, so zero is returned in place
			// of a value.
			if (calculatedLine == null)
			{
				return 0.0M;
			}
			else
			{
				if (costType.IsEmpty() == false)
				{
					// There is a cost type... search in the cost types
					
					int costTypeIndex;
					
					// A cost type that the schema names but this calculated line has no entry for
					// counts as zero, not as an error.
					if (calculatedLine.CostTypes.Dictionary.TryGetValue(costType, out costTypeIndex) == false)
					{
						return 0.0M;
					}
					else
					{
						// The dictionary yields the position of the cost type's row within
						// CostTypes, which is then read by index.
						BxPPSDataObjectSet.MaCCCalculatedCostTypeOfObjectLineObjectRow calculatedCostType = calculatedLine.CostTypes[costTypeIndex];
						
						return GetCalculatedCostTypePropertyBySourceField(sourceField, calculatedCostType);
					}
				}
				else
				{
					// Output debug for the original cost type

					if (calculatedLine.CostDebug != null)
					{
						((CalcCostDebugger)calculatedLine.CostDebug).GetDebug(sourceField, exprDebug);
					}

					// Setup, job, teardown, quantity, cycle, fix and operation cost exist both
					// here and per cost type. Having no cost type is what selects the line's own
					// value for these fields.
					return GetCalculatedLinePropertyBySourceField(calculatedLine, sourceField);
				}
			}
		}
		
		// 2013-01-05 MaCC3
		private static decimal GetCalculatedLinePropertyBySourceField(BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow calculatedLine, BxPPSDataSet.VVMaCCSourceFieldEnum sourceField)
		{
			// Maps a source field to the matching Trans property of the calculated line. Any field
			// not listed, such as the cost-type price or the amount fields, throws
			// BxUserException.
			switch (sourceField)
			{
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kSetupTime:
					return calculatedLine.SetupTimeTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kSetupCost:
					return calculatedLine.SetupCostTrans;
					
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kJobTime:
					return calculatedLine.JobTimeTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kJobCost:
					return calculatedLine.JobCostTrans;
					
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kTeardownTime:
					return calculatedLine.TeardownTimeTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kTeardownCost:
					return calculatedLine.TeardownCostTrans;

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kCycleCount:
					return calculatedLine.CycleCountTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kCycleCost:
					return calculatedLine.CycleCostTrans;

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kQuantityProduced:
					return calculatedLine.QuantityProducedTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kQuantityCost:
					return calculatedLine.QuantityCostTrans;
				
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kFixCost:
					return calculatedLine.FixCostTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kOperationCost:
					return calculatedLine.OperationCostTrans;

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kPurchasedQuantity:
					return calculatedLine.PurchasedQuantityTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kPurchasingPrice:
					return calculatedLine.PurchasingPriceTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kPurchasingCost:
					return calculatedLine.PurchasingCostTrans;

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kOutsourcedQuantity:
					return calculatedLine.OutsourcedQuantityTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kOutsourcingPrice:
					return calculatedLine.OutsourcingPriceTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kOutsourcingCost:
					return calculatedLine.OutsourcingCostTrans;

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kInHouseQuantity:
					return calculatedLine.InHouseQuantityTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kInHousePrice:
					return calculatedLine.InHousePriceTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kInHouseCost:
					return calculatedLine.InHouseCostTrans;

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kByProductQuantity:
					return calculatedLine.ByProductQuantityTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kByProductPrice:
					return calculatedLine.ByProductPriceTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kByProductCost:
					return calculatedLine.ByProductCostTrans;
					
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kMaterialCost:
					return calculatedLine.MaterialCostTrans;
					
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kTotalCost:
					return calculatedLine.TotalCostTrans;

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kCalculationBaseQuantity:
					return calculatedLine.CalculationBaseQuantityTrans;
					
				default:
					throw new BxUserException("Invalid source field without cost type");
			}
		}
		
		// 2013-01-05 MaCC3
		private static decimal GetCalculatedCostTypePropertyBySourceField(BxPPSDataSet.VVMaCCSourceFieldEnum sourceField, BxPPSDataObjectSet.MaCCCalculatedCostTypeOfObjectLineObjectRow calculatedCostType)
		{
			// Maps a source field to the matching Trans property of one cost-type entry, and
			// fields not listed throw BxUserException. The cost fields shared with the line switch
			// read from this row only when the reference names a cost type.
			switch (sourceField)
			{
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kCostTypePrice:
					return calculatedCostType.PriceTrans;

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kSetupAmount:
					return calculatedCostType.SetupAmountTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kSetupCost:
					return calculatedCostType.SetupCostTrans;

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kJobAmount:
					return calculatedCostType.JobAmountTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kJobCost:
					return calculatedCostType.JobCostTrans;
					
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kTeardownAmount:
					return calculatedCostType.TeardownAmountTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kTeardownCost:
					return calculatedCostType.TeardownCostTrans;

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kQuantityAmount:
					return calculatedCostType.QuantityAmountTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kQuantityCost:
					return calculatedCostType.QuantityCostTrans;
					
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kCycleAmount:
					return calculatedCostType.CycleAmountTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kCycleCost:
					return calculatedCostType.CycleCostTrans;
					
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kFixAmount:
					return calculatedCostType.FixAmountTrans;
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kFixCost:
					return calculatedCostType.FixCostTrans;
				
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kOperationCost:
					return calculatedCostType.OperationCostTrans;

				default:
					throw new BxUserException("Invalid source field for cost type");
			}
		}
		
		// 2013-01-05 MaCC3
		private static void ThrowExceptionIfNotCostTypeBySourceFieldIfMust(BxPPSDataSet.VVMaCCSourceFieldEnum sourceField)
		{
			// Called only when a cost type is set. It throws a localized MaCCError for each listed
			// field, since these have no per-cost-type value, and returns for all other fields.
			switch (sourceField)
			{
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kSetupTime:
					throw new MaCCError(L.MaCCSetupTimeWithCostTypeInCostSchema);
					// No break

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kJobTime:
					throw new MaCCError(L.MaCCJobTimeWithCostTypeInCostSchema);
					// No break
					
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kTeardownTime:
					throw new MaCCError(L.MaCCTeardownTimeWithCostTypeInCostSchema);
					// No break

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kCycleCount:
					throw new MaCCError(L.MaCCCycleCountWithCostTypeInCostSchema);
					// No break

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kQuantityProduced:
					throw new MaCCError(L.MaCCQuantityProducedWithCostTypeInCostSchema);
					// No break
					
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kPurchasedQuantity:
					throw new MaCCError(L.MaCCPurchasedQuantityWithCostTypeInCostSchema);
					// No break

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kPurchasingPrice:
					throw new MaCCError(L.MaCCPurchasingPriceWithCostTypeInCostSchema);
					// No break

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kPurchasingCost:
					throw new MaCCError(L.MaCCPurchasingCostWithCostTypeInCostSchema);
					// No break

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kOutsourcedQuantity:
					throw new MaCCError(L.MaCCOutsourcedQuantityWithCostTypeInCostSchema);
					// No break
					
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kOutsourcingPrice:
					throw new MaCCError(L.MaCCOutsourcingPriceWithCostTypeInCostSchema);
					// No break

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kOutsourcingCost:
					throw new MaCCError(L.MaCCOutsourcingCostWithCostTypeInCostSchema);
					// No break
					
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kInHouseQuantity:
					throw new MaCCError(L.MaCCInHouseQuantityWithCostTypeInCostSchema);
					// No break

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kInHousePrice:
					throw new MaCCError(L.MaCCInHousePriceWithCostTypeInCostSchema);
					// No break

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kInHouseCost:
					throw new MaCCError(L.MaCCInHouseCostWithCostTypeInCostSchema);
					// No break
					
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kByProductQuantity:
					throw new MaCCError(L.MaCCByProductQuantityWithCostTypeInCostSchema);
					// No break

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kByProductPrice:
					throw new MaCCError(L.MaCCByProductPriceWithCostTypeInCostSchema);
					// No break

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kByProductCost:
					throw new MaCCError(L.MaCCByProductCostWithCostTypeInCostSchema);
					// No break
					
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kMaterialCost:
					throw new MaCCError(L.MaCCMaterialCostWithCostTypeInCostSchema);
					// No break
					
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kTotalCost:
					throw new MaCCError(L.MaCCTotalCostWithCostTypeInCostSchema);
					// No break

				default:
					return;
			}
		}
		
		// 2013-01-05 MaCC3
		private static void ThrowExceptionIfCostTypeBySourceFieldIfMust(BxPPSDataSet.VVMaCCSourceFieldEnum sourceField)
		{
			// Called only when no cost type is set. It throws a localized MaCCError for the price
			// and amount fields, which exist only per cost type, and returns for the rest.
			switch(sourceField)
			{
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kCostTypePrice:
					throw new MaCCError(L.MaCCCostTypePriceWithoutCostTypeInCostSchema);
					// No break

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kSetupAmount:
					throw new MaCCError(L.MaCCSetupAmountWithoutCostTypeInCostSchema);
					// No break

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kJobAmount:
					throw new MaCCError(L.MaCCJobAmountWithoutCostTypeInCostSchema);
					// No break
					
				case BxPPSDataSet.VVMaCCSourceFieldEnum.kTeardownAmount:
					throw new MaCCError(L.MaCCTeardownAmountWithoutCostTypeInCostSchema);
					// No break

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kCycleAmount:
					throw new MaCCError(L.MaCCCycleAmountWithoutCostTypeInCostSchema);
					// No break

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kQuantityAmount:
					throw new MaCCError(L.MaCCQuantityAmountWithoutCostTypeInCostSchema);
					// No break

				case BxPPSDataSet.VVMaCCSourceFieldEnum.kFixAmount:
					throw new MaCCError(L.MaCCFixAmountWithoutCostTypeInCostSchema);
					// No break

				default:
					return;
			}
		}
		
		// 2013-01-05 MaCC3
		private static void SetCostTypeAndSourceFieldByFieldIndex(char fieldIndex, ref BxPPSDataSet.VVMaCCSourceFieldEnum sourceField, ref string costType, BxPPSDataObjectSet.MaCCCostSchemaLineObjectRow line)
		{
			// Copies the SourceFieldN and CostTypeN pair whose N equals the digit, so '3' reads
			// SourceField3 and CostType3. Any other character matches no case and leaves both ref
			// arguments as the caller set them.
			switch (fieldIndex)
			{
				case '0':
					sourceField = line.SourceField0;
					costType = line.CostType0;
					break;
				
				case '1':
					sourceField = line.SourceField1;
					costType = line.CostType1;
					break;
					
				case '2':
					sourceField = line.SourceField2;
					costType = line.CostType2;
					break;

				case '3':
					sourceField = line.SourceField3;
					costType = line.CostType3;
					break;

				case '4':
					sourceField = line.SourceField4;
					costType = line.CostType4;
					break;

				case '5':
					sourceField = line.SourceField5;
					costType = line.CostType5;
					break;
					
				case '6':
					sourceField = line.SourceField6;
					costType = line.CostType6;
					break;

				case '7':
					sourceField = line.SourceField7;
					costType = line.CostType7;
					break;
					
				case '8':
					sourceField = line.SourceField8;
					costType = line.CostType8;
					break;
					
				case '9':
					sourceField = line.SourceField9;
					costType = line.CostType9;
					break;
			}
		}
	}
}
