/*
 * Base view model for room level rows that reads all of its area figures from a shared
 * GrossNetAreaData object. AreaDataPropertyChanged passes that object's change notifications on
 * under the same property names. Subclasses attach this handler in their own constructors, because
 * the base constructor does not subscribe it.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.RoomClient;

public abstract class RoomLevelBaseViewModel : LevelItemAreaViewModel
{
	protected GrossNetAreaData oAreaData;

	public sealed override decimal DesignedGrossArea => oAreaData.DesignedGrossArea;

	public sealed override decimal DesignedGrossNetFactor => oAreaData.DesignedGrossNetFactor;

	public override decimal FunctionPlannerNetArea => oAreaData.FunctionPlannerNetArea;

	public sealed override decimal DesignedNetArea => oAreaData.DesignedNetArea;

	public sealed override decimal ProgrammedGrossArea => oAreaData.ProgrammedGrossArea;

	public override decimal FunctionPlannerGrossArea => oAreaData.FunctionPlannerGrossArea;

	/// <summary>
	/// NetArea gives the programmed net area, the same value as ProgrammedNetArea.
	/// </summary>
	public virtual decimal NetArea => oAreaData.ProgrammedNetArea;

	public override decimal FunctionPlannerGrossNetFactor => oAreaData.FunctionPlannerGrossNetFactor;

	public sealed override decimal ProgrammedGrossNetFactor => oAreaData.ProgrammedGrossNetFactor;

	public sealed override decimal ProgrammedNetArea => oAreaData.ProgrammedNetArea;

	/// <summary>
	/// The room count comes from the level's NoMembers, so it depends on what Level returns in the
	/// subclass.
	/// </summary>
	public sealed override int RoomCount => Level.NoMembers;

	public RoomLevelBaseViewModel(RoomLevelAreaViewModel oRoomLevelAreaVM, GrossNetAreaData oAreaData)
		: base(oRoomLevelAreaVM)
	{
		this.oAreaData = oAreaData;
		nFontSize = FONT_SIZE_MAX;
		oFontWeight = FontWeights.Bold;
	}

	/// <summary>
	/// Property names that are not listed here are ignored.
	/// </summary>
	protected virtual void AreaDataPropertyChanged(object oSender, PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "DesignedGrossArea")
		{
			OnPropertyChanged("DesignedGrossArea");
			// The difference depends on both the designed and the programmed gross area, so a
			// change to either one also raises it.
			OnPropertyChanged("DiffDesignedGrossProgrammedGrossArea");
		}
		else if (e.PropertyName == "DesignedGrossNetFactor")
		{
			OnPropertyChanged("DesignedGrossNetFactor");
		}
		else if (e.PropertyName == "DesignedNetArea")
		{
			OnPropertyChanged("DesignedNetArea");
		}
		else if (e.PropertyName == "FunctionPlannerGrossArea")
		{
			OnPropertyChanged("FunctionPlannerGrossArea");
		}
		else if (e.PropertyName == "FunctionPlannerGrossNetFactor")
		{
			OnPropertyChanged("FunctionPlannerGrossNetFactor");
		}
		else if (e.PropertyName == "FunctionPlannerNetArea")
		{
			OnPropertyChanged("FunctionPlannerNetArea");
		}
		else if (e.PropertyName == "ProgrammedGrossArea")
		{
			OnPropertyChanged("ProgrammedGrossArea");
			OnPropertyChanged("DiffDesignedGrossProgrammedGrossArea");
		}
		else if (e.PropertyName == "ProgrammedGrossNetFactor")
		{
			OnPropertyChanged("ProgrammedGrossNetFactor");
		}
		else if (e.PropertyName == "ProgrammedNetArea")
		{
			OnPropertyChanged("ProgrammedNetArea");
		}
	}
}
