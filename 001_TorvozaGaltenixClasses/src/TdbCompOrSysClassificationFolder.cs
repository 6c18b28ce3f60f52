/*
 * Keeps two counts that are set from outside, the number of components in the classification and
 * how many of them have files, and turns them into display strings and a tree icon index. Neither
 * count is ever read back through a getter.
 */
namespace Torvoza.Galtenix.Classes {
	public class TdbCompOrSysClassificationFolder : TdbGroupByFolder {
		public TdbCompOrSysClassificationFolder(Vulcan.__Usual nId, Vulcan.__Usual cName, Project oProject) : base(nId, cName, oProject) {
		}


		// ******** Start protected variables of TdbCompOrSysClassificationFolder
		protected int nNoComponents;
		protected int nNoComponetsWithFiles;
		// ******** End   protected variables of TdbCompOrSysClassificationFolder

		//******** Start properties ***************************************************************
		public virtual int NoComponentsWithFiles {
			set => this.nNoComponetsWithFiles = value;
		}

		public virtual int NoComponents {
			set => this.nNoComponents = value;
		}

		public override string NoComponentsStr => VulcanRTFuncs.Functions.AsString(this.nNoComponents);

		public override string NoComponentsWithFilesStr => VulcanRTFuncs.Functions.AsString(this.nNoComponetsWithFiles);

		/// <summary>
		/// Returns 4 when every component has files (5 of 5) and 3 when only some do (2 of 5). It
		/// returns 2 when none do, including when there are no components at all. A files count
		/// that differs from the total, even a larger one, still gives 3.
		/// </summary>
		public override int TreeImageIndex {
			get {
				int result;
				if(this.nNoComponetsWithFiles > 0) {
					if(this.nNoComponents == this.nNoComponetsWithFiles) {
						result = 4;
					} else {
						result = 3;
					}
				} else {
					result = 2;
				}
				return result;
			}
		}
		//******** End properties *****************************************************************
	}

}
