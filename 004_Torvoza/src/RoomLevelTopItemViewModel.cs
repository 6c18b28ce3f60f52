/*
 * Summarizes a top level item from its child room levels. SumData adds each child's BIM area,
 * space count, member count and function planner areas into this view model and into the item's
 * NoMembers. It then recomputes the shared area data and raises change notifications. The function
 * planner gross and net areas and their factor come from these sums and not from the area data.
 */
using System;
using System.Runtime.CompilerServices;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.RoomClient;
using Vulcan;

public class RoomLevelTopItemViewModel : RoomLevelBaseViewModel
{
	private RoomLevelTopItem oRoomLevelTopItem;

	private decimal nFunctionPlannerNetArea;

	public override string Label => oRoomLevelTopItem.Label;

	public override decimal FunctionPlannerGrossArea => nFunctionPlannerGrossArea;

	public override LevelItem Level => oRoomLevelTopItem;

	public virtual RoomLevelTopItem RoomLevelTopItem => oRoomLevelTopItem;

	public override decimal FunctionPlannerNetArea => nFunctionPlannerNetArea;

	public override decimal FunctionPlannerGrossNetFactor
	{
		get
		{
			decimal result = default(decimal);
			decimal num = nFunctionPlannerNetArea;
			// Returns gross divided by net, rounded to two places, or 0 when the net area is 0.
			// For example, gross 150 and net 120 give 1.25.
			return (!(num == result)) ? Math.Round(nFunctionPlannerGrossArea / num, 2) : result;
		}
	}

	public RoomLevelTopItemViewModel(RoomLevelAreaViewModel oRoomLevelAreaVM, GrossNetAreaData oAreaData, RoomLevelTopItem oRoomLevelTopItem)
		: base(oRoomLevelAreaVM, oAreaData)
	{
		this.oRoomLevelTopItem = oRoomLevelTopItem;
		oAreaData.PropertyChanged += AreaDataPropertyChanged;
	}

	public virtual void SumData()
	{
		// The loop counts from 1 to match the collection's Count, and it reads each element at
		// index i - 1.
		__Array children = oRoomLevelTopItem.Children;
		int num = children.Count;
		for (int i = 1; i <= num; i = checked(i + 1))
		{
			RoomLevel roomLevel = (RoomLevel)__Usual.ToObject(children.__GetElement(checked(i - 1)));
			// Totals are added to their current values and nothing is reset here. Checked
			// arithmetic throws on integer overflow.
			nBimArea += roomLevel.BimAreaAsDecimal;
			nIfcSpaceCount = checked(nIfcSpaceCount + roomLevel.NoSpaces);
			oRoomLevelTopItem.NoMembers = checked(oRoomLevelTopItem.NoMembers + roomLevel.NoMembers);
			nFunctionPlannerGrossArea += roomLevel.FunctionPlannerGrossArea;
			nFunctionPlannerNetArea += roomLevel.FunctionPlannerNetArea;
		}
		// The area data is recomputed only after every child has been added in.
		oAreaData.ComputeAreaData();
		OnPropertyChanged("BimArea");
		OnPropertyChanged("IfcSpaceCount");
		OnPropertyChanged("RoomCount");
	}
}
