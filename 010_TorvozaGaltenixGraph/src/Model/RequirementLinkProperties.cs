/*
 * Carries a RequirementLink's requirement id and object between SaveProperties and
 * RestoreProperties.
 */
#region Using
using MindFusion.Diagramming.Wpf;
#endregion

namespace Torvoza.Galtenix.Graph.Model {
	class RequirementLinkProperties : DiagramLinkProperties {
		internal int _requirementID;
		internal Requirement _requirement;
	}
}
