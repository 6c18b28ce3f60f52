/*
 * Adds a group-element limit for subclass queries; setting it marks the data unloaded, so the next
 * Get reloads.
 */
namespace Torvoza.Galtenix.Classes {
	public abstract class FieldDataManagerWithGroupElementLimit : FieldDataManager	{
		protected GroupElementCache oLimitToElement;

		public FieldDataManagerWithGroupElementLimit(Project oProject) : base(oProject) { }

		public virtual GroupElementCache LimitToGroupElementCache { set {
				lDataLoaded = false;
				oLimitToElement = value;
			} 
		}
	}
}
