/*
 * A view model for a zone-type row in an area list. It is shown in bold at font size 13 and
 * labelled with the zone type's name. SumData totals the area and count figures of the other rows
 * in the shared main area view model onto this row. ClassificationReference always reads as empty,
 * its setter discards the value, and its column is hidden.
 */
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.RoomClient;

namespace galteNix
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ZoneTypeViewModel : LevelItemAreaViewModel
	{
		private ZoneType oZoneType;

		public ZoneTypeViewModel(ZoneTypeDetailViewModel oZoneTypeDetailVM) : base(oZoneTypeDetailVM)
		{
			// The zone type is fixed when the object is built, from the detail view model's
			// SelectedZoneType.
			oZoneType = oZoneTypeDetailVM.SelectedZoneType;
			nFontSize = 13;
			oFontWeight = System.Windows.FontWeights.Bold;
		}

		public virtual string ClassificationReference
		{
			get
			{
				string cClassificationReference = "";
				return cClassificationReference;
			}
			set
			{
			}
		}

		/// <summary>
		/// Adds up every row in oMainAreaVM.LevelItemVMs that is not a ZoneTypeViewModel, casting
		/// each one to ZoneViewModel. The totals are added onto their current values, and nothing
		/// here sets them back to zero first.
		/// </summary>
		public virtual void SumData()
		{
			ArrayList oLevelItemVM = oMainAreaVM.LevelItemVMs;

			for (int i = 0; i < oLevelItemVM.Count; i++)
			{
				if (!(oLevelItemVM[i] is ZoneTypeViewModel))
				{
					ZoneViewModel oZoneVM = (ZoneViewModel)oLevelItemVM[i];

					this.nBimArea += oZoneVM.BimArea;
					this.nDesignedNetArea += oZoneVM.DesignedNetArea;
					this.nIfcSpaceCount += oZoneVM.IfcSpaceCount;
					this.nProgrammedNetArea += oZoneVM.ProgrammedNetArea;
					this.nProgrammedGrossArea += oZoneVM.ProgrammedGrossArea;
					this.nRoomCount += oZoneVM.RoomCount;
					this.nStdRoomCount += oZoneVM.StandardRoomCount;
				}
			}

			// Raised after the loop so bound views read the final totals.
			OnPropertyChanged("BimArea");
			OnPropertyChanged("DesignedNetArea");
			OnPropertyChanged("IfcSpaceCount");
			OnPropertyChanged("ProgrammedNetArea");
			OnPropertyChanged("ProgrammedGrossArea");
			OnPropertyChanged("RoomCount");
		}

		public virtual System.Windows.Visibility ClassificationReferenceVisibility
		{
			get
			{
				System.Windows.Visibility visibility = System.Windows.Visibility.Hidden;
				return visibility;
			}
		}

		public override string Label
		{
			get
			{
				string cReturn = oZoneType.Name;
				return cReturn;
			}
		}

		public override LevelItem Level
		{
			get
			{
				LevelItem oReturn = oZoneType;
				return oReturn;
			}
		}
	}
}
