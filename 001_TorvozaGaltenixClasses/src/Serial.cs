namespace Torvoza.Galtenix.Classes {
    using Vulcan;
    using Vulcan.Internal;


	/// <summary>
	/// In-memory counter handing out increasing unsigned numbers, starting after the given start
	/// value.
	/// </summary>
	public class Serial {

		// ******** Start protected variables of Serial
		protected uint nCurrentVal;
		// ******** End   protected variables of Serial

		//******** Start common methods ***********************************************************
		
		[ClipperCallingConvention(new string[] { "nStartVal" })]
		public Serial(params __Usual[] args) {
			__Usual nStartVal = default;
			if(args != null && args.Length > 0) {
				nStartVal = args[0];
			}
			// A missing or NIL start value becomes 0, so the first NextVal is 1.
			VulcanRTFuncs.Functions.Default(ref nStartVal, 0);
			this.nCurrentVal = (uint)nStartVal;
		}

		//******** End common methods *************************************************************

		//******** Start properties ***************************************************************
		public virtual uint CurrVal => this.nCurrentVal;

		public virtual uint NextVal {
			get {
				// checked makes the step past uint.MaxValue throw OverflowException instead of
				// wrapping back to 0.
				this.nCurrentVal = checked(this.nCurrentVal+1);
				return this.nCurrentVal;
			}
		}
		//******** End properties *****************************************************************

	}

}
