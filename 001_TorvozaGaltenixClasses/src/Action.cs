#pragma warning restore 1591
namespace Torvoza.Galtenix.Classes
{
	using global::System;
	using global::System.Collections;
	using global::System.Collections.Generic;
	using global::System.Text;
	using global::Vulcan.Internal;
	using global::System.Linq;
	using global::System.Runtime.InteropServices;
	using global::System.Xml.Serialization;
	using global::Vulcan;
	using global::Vulcan.VO;

	/// <summary>
	/// Menu action with fixed id, position, permission, tooltip and label; every value is set
	/// through New and only read afterwards.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class Action
	{
		protected int nAID;
		protected int nBID;
		protected int nBPOS;
		protected HyperLabel oHyperLabel;
		protected int nP;
		protected int nPG;

		/// <summary>
		/// RDM Id 
		/// </summary>
		public virtual int AID
		{
			get
			{
				return nAID;
			}
		}

		/// <summary>
		/// Buildingblock Id
		/// </summary>
		public virtual int BID
		{
			get
			{
				return nBID;
			}
		}

		/// <summary>
		/// Position in the Buildingblock menu
		/// </summary>
		public virtual int BPOS
		{
			get
			{
				return nBPOS;
			}
		}

		/// <summary>
		/// A Hyperlabel that will be assigned to this action
		/// </summary>
		public virtual HyperLabel HyperLabel
		{
			get
			{
				return oHyperLabel;
			}
		}

		/// <summary>
		/// Permission that is required to run this action
		/// </summary>
		public virtual int Permission
		{
			get
			{
				return nP;
			}
		}
		protected string cTipText;

		/// <param name="args">nAID:= maIDH</param>
		/// <sample>	
		/// Class MyAction INHERIT Action
		/// METHOD Init()
		/// 	SELF:nAID := AID_MYACTION 
		/// 	//some more initializations
		/// END CLASS
		/// </sample>
		[ClipperCallingConvention(new string[] { "nAID", "nBID", "nBPOS", "cTipText", "nP", "nPG", "oHyperLable" })]
		public Action(params __Usual[] args)
		{
			// Each parameter starts as the default __Usual, so trailing arguments the caller
			// leaves out keep that default before the casts below.
			__Usual nAID = default(__Usual);
			__Usual nBID = default(__Usual);
			__Usual nBPOS = default(__Usual);
			__Usual cTipText = default(__Usual);
			__Usual nP = default(__Usual);
			__Usual nPG = default(__Usual);
			__Usual oHyperLable = default(__Usual);
			// Arguments are positional in the order given by ClipperCallingConvention; each nested
			// check reads one more only if the caller passed it.
			if (args != null && args.Length > 0)
			{
				nAID = args[0];
				if (args.Length > 1)
				{
					nBID = args[1];
					if (args.Length > 2)
					{
						nBPOS = args[2];
						if (args.Length > 3)
						{
							cTipText = args[3];
							if (args.Length > 4)
							{
								nP = args[4];
								if (args.Length > 5)
								{
									nPG = args[5];
									if (args.Length > 6)
									{
										oHyperLable = args[6];
									}
								}
							}
						}
					}
				}
			}
			this.cTipText = "";
			// All assignment goes through New so a subclass that overrides New sees the same
			// values as one that calls it directly.
			this.New((int)nAID, (int)nBID, (int)nBPOS, (string)cTipText, (int)nP, (int)nPG, (HyperLabel)__Usual.ToObject(oHyperLable));
		}


		/// <summary>
		/// Permission group that is required to run this action
		/// </summary>
		public virtual int PermissionGroup
		{
			get
			{
				return nPG;
			}
		}

		/// <summary>
		/// Returns the object itself so the call can be chained or used as an expression.
		/// </summary>
		public virtual __Usual New(int nAID, int nBID, int nBPOS, string cTipText, int nP, int nPG, HyperLabel oHyperLabel)
		{
			this.nAID = nAID;
			this.nBID = nBID;
			this.nBPOS = nBPOS;
			this.nP = nP;
			this.nPG = nPG;
			this.oHyperLabel = oHyperLabel;

			this.cTipText = cTipText;
			return new Vulcan.__Usual(this);
		}

		/// <summary>
		/// The text that should be visible in a tooltip window
		/// </summary>
		public virtual string TipText
		{
			get
			{
				return cTipText;
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void WriteToXML(params __Usual[] args)
		{
		}

	}
}
