/*
 * Calculates price schemas, whose lines are tied to price lists. The constructor registers each
 * line's base price list and records a price-list problem instead of throwing. It can then append
 * one generated line per dependent price list. CheckAllFormulas reports that recorded problem
 * before any formula check. During evaluation, a line's value comes from the calculated object's
 * intermediate cost of the same name when one is present, and otherwise from the base calculator.
 */
namespace TorveRex.MaCC
{
	using System;
	
	using BxLibCore;
	using BxPPSDataSets;
	using BxPPSDataSets.DataObjects;
	using BxPPSLocalization;
	using BxDALInterfaces;

	public class MaCCPriceSchemaCalculator : MaCCSchemaCalculator<BxPPSDataObjectSet.MaCCPriceSchemaObjectRow, BxPPSDataObjectSet.MaCCPriceSchemaLineObjectRow, BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow>
	{
		// 2013-01-05 MaCC3
		protected override bool HasSources
		{
			get
			{
				return false;
			}
		}
		
		// 2013-01-05 MaCC3
		public BxSortedDictionary<int, int> PriceListDictionary
		{
			get
			{
				return myPriceListDictionary;
			}
		}
		
		// 2013-01-05 MaCC3
		public BxSortedDictionary<int, BxPPSDataSet.PriceListRow> PriceListRows
		{
			get
			{
				return myPriceListRows;
			}
		}
		
		// 2013-01-05 MaCC3
		protected BxSortedDictionary<int, int> myPriceListDictionary = new BxSortedDictionary<int, int>();
		
		// 2013-01-05 MaCC3
		protected BxSortedDictionary<int, BxPPSDataSet.PriceListRow> myPriceListRows = new BxSortedDictionary<int, BxPPSDataSet.PriceListRow>();
		
		// 2013-01-05 MaCC3
		protected string myPriceListError = null;
		
		// 2013-01-05 MaCC3
		public MaCCPriceSchemaCalculator(BxPPSBLLModule bll, BxDBConnectionParams session, BxPPSDataObjectSet.MaCCPriceSchemaObjectRow priceSchemaRow, bool insertDependent) : base(bll, session, priceSchemaRow)
		{
			#region Get the price lists from the schema
			
			// A number that finds no price list is reset to 0 on the line. A repeated list, or one
			// based on another list, sets the error and is not registered. Only a list that is its
			// own base is recorded with its line index.
			for (int i = 0; i < Schema.LineCount; i++)
			{
				if (Schema.Lines[i].PriceList.IsEmpty() == false)
				{
					BxPPSDataSet.PriceListRow priceList = BLL.PriceListGetByNumber(Session, Schema.Lines[i].PriceList);
					
					if (priceList == null)
					{
						Schema.Lines[i].PriceList = 0;
					}
					else if(PriceListDictionary.ContainsKey(priceList.PriceListNoSBO))
					{
						myPriceListError = L.MaCCDuplicatePriceListInCostSchemaFormat(priceList.PriceListNameSBO, Schema.Code);
					}
					else if(priceList.BasePriceListSBO != priceList.PriceListNoSBO)
					{
						myPriceListError = L.MaCCDependantPriceListInCostSchemaFormat(priceList.PriceListNameSBO, Schema.Code);
					}
					else
					{
						PriceListDictionary.Add(priceList.PriceListNoSBO, i);
						PriceListRows.Add(priceList.PriceListNoSBO, priceList);
					}
				}
			}
			
			#endregion
			
			if (insertDependent) LoadDependantPriceLists();
		}
		
		/// <summary>A fault of the schema's price lists comes before those of the formulas.</summary>
		public override bool CheckAllFormulas(out string error)
		{
			error = myPriceListError;
			// When there is no price-list problem, the base call overwrites error with its own
			// result.
			return error == null && base.CheckAllFormulas(out error);
		}
		
		// 2013-01-05 MaCC3
		public void LoadDependantPriceLists()
		{
			#region Search for the dependant price lists and create new lines for them too
			
			// Schema.Lines.Count is read on every pass, so lines appended here are visited too and
			// dependents of dependents get lines of their own. Lists already in
			// PriceListDictionary are skipped, so a second call adds no duplicate lines.
			for (int i = 0; i < Schema.Lines.Count; i++)
			{
				if (Schema.Lines[i].PriceList.IsEmpty() == false)
				{
					BxPPSDataSet.PriceListDataTable dependantPriceLists = BLL.PriceListQueryByBasePriceList(Session, Schema.Lines[i].PriceList);
					
					foreach (BxPPSDataSet.PriceListRow dependantPriceList in dependantPriceLists)
					{
						if (PriceListDictionary.ContainsKey(dependantPriceList.PriceListNoSBO) == false)
						{
							// The index recorded is Schema.Lines.Count before the add, which
							// becomes the new line's index.
							if (PriceListDictionary.ContainsKey(dependantPriceList.PriceListNoSBO) == false) PriceListDictionary.Add(dependantPriceList.PriceListNoSBO, Schema.Lines.Count);
							if (PriceListRows.ContainsKey(dependantPriceList.PriceListNoSBO) == false) PriceListRows.Add(dependantPriceList.PriceListNoSBO, dependantPriceList);
							
							BxPPSDataObjectSet.MaCCPriceSchemaLineObjectRow newLine = new BxPPSDataObjectSet.MaCCPriceSchemaLineObjectRow();
							
							newLine.DoInitializationToWorkAroundTheADONETInsanity(BLL.TempCode);
							
							newLine.PriceList = dependantPriceList.PriceListNoSBO;
							
							// The base list is fetched only when PriceListRows lacks it, for
							// example when the constructor did not register the line's own list.
							// It is needed for its name in the description.
							if (PriceListRows.ContainsKey(dependantPriceList.BasePriceListSBO) == false)
							{
								BxPPSDataSet.PriceListRow baseDependantPrice = BLL.PriceListGetByNumber(Session, dependantPriceList.BasePriceListSBO);
								
								PriceListRows.Add(baseDependantPrice.PriceListNoSBO, baseDependantPrice);
							}
							
							newLine.Description = L.MaCCBasedOnPriceListFormat(PriceListRows[dependantPriceList.BasePriceListSBO].PriceListNameSBO);
							newLine.Value = dependantPriceList.FactorSBO;
							// The formula refers to the base line by its number i + 1, so a
							// dependent of the line at index 0 gets "[1] * $", with the list's
							// factor as Value.
							newLine.Formula = "[" + BxCoreUtility.ToString(i + 1) + "] * $";
							
							Schema.Lines.Add(newLine);
						}
					}
				}
			}
			
			#endregion
		}
		
		// 2013-01-05 MaCC3
		protected override decimal BuildExpressionGetResultOfLine(int lineIndex, BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow calculatedObject)
		{
			// Reads the stored result of schema line lineIndex from the calculated object.
			return calculatedObject.PriceSchemaLines[lineIndex].ResultTrans;
		}
		
		// 2013-01-05 MaCC3
		protected override decimal BuildExpressionGetValue(int lineIndex, BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow calculatedObject)
		{
			// An intermediate cost named on the line and present in the calculated object takes
			// precedence. An unnamed or missing one, or a null calculated object, falls back to
			// the base value.
			if (calculatedObject != null)
			{
				string intermediateCost = Schema.Lines[lineIndex].IntermediateCost;
				
				if (intermediateCost.IsEmpty() == false)
				{
					if (calculatedObject.CalculatedIntermediateCosts.ContainsKey(intermediateCost))
					{
						return calculatedObject.CalculatedIntermediateCosts[intermediateCost];
					}
				}
			}
			
			return base.BuildExpressionGetValue(lineIndex, calculatedObject);
		}
	}
}
