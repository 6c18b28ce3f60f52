/*
 * A view model for one zone row, shown at font size 12 in normal weight and labelled with the
 * zone's name. Its colour and classification reference are copied from the Zone when it is built.
 * Edits stay in the view model and are marked by lHasChanged; Save writes them back to the Zone.
 * Rooms holds Room objects made by AddRoom that carry only a room function number.
 */
using System.Runtime.InteropServices;
using System.Windows;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.RoomClient;

namespace galteNix
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ZoneViewModel : LevelItemAreaViewModel
	{
		private Zone oZone;

		private __Array aRooms;

		/// <summary>
		/// Not set by the constructor, so it is null until IfcSpaces is assigned.
		/// </summary>
		private __Array aIfcSpaces;

		private string cClassificationReference = "";

		public ZoneViewModel(ZoneTypeDetailViewModel oZoneTypeDetailVM, Zone oZone) : base(oZoneTypeDetailVM)
		{
			this.oZone = oZone;
			this.aRooms = new __Array(new __Usual[0]);

			nFontSize = 12;
			oFontWeight = System.Windows.FontWeights.Normal;
			cColor = this.oZone.Color;
			cClassificationReference = this.oZone.ClassificationReference;
		}

		public virtual __Array IfcSpaces
		{
			get
			{
				__Array oReturn = this.aIfcSpaces;
				return oReturn;
			}
			set
			{
				this.aIfcSpaces = value;
			}
		}

		public virtual string ClassificationReference
		{
			get
			{
				string cReturn = cClassificationReference;
				return cReturn;
			}
			set
			{
				// The change flag is set only when the value really differs; assigning the same
				// text leaves the flag as it is.
				if (string.Compare(cClassificationReference, value) != 0)
				{
					this.cClassificationReference = value;
					lHasChanged = true;
				}
			}
		}

		public virtual __Array Rooms
		{
			get
			{
				__Array oReturn = this.aRooms;
				return oReturn;
			}
		}

		public virtual System.Windows.Visibility ClassificationReferenceVisibility
		{
			get
			{
				System.Windows.Visibility visibility = System.Windows.Visibility.Visible;
				return visibility;
			}
		}

		public override string Label
		{
			get
			{
				string cReturn = oZone.Name;
				return cReturn;
			}
		}

		public override LevelItem Level
		{
			get
			{
				LevelItem oReturn = oZone;
				return oReturn;
			}
		}

		public virtual Zone Zone
		{
			get
			{
				Zone oReturn = oZone;
				return oReturn;
			}
		}

		public virtual void AddRoom(string cRoomFunctionNumber)
		{
			// Built with id 0, no project and no query, so this Room holds only its function
			// number.
			Room oRoom = new Room(0, (Project)null, (SQLQuery)null, false);
			oRoom.RoomFunctionNumber = cRoomFunctionNumber;

			aRooms.Add(oRoom);
		}

		/// <summary>
		/// base.Save runs first; then the edits are copied onto the zone. lHasChanged stays set
		/// when oZone.Save returns false.
		/// </summary>
		public sealed override void Save()
		{
			base.Save();

			oZone.ClassificationReference = cClassificationReference;
			oZone.Color = cColor;

			if (oZone.Save())
			{
				lHasChanged = false;
			}
		}
	}
}
