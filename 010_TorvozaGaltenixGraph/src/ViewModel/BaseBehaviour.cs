/*
 * Abstract base for the diagram-editing behaviours. It hands the diagram control to MindFusion's
 * LinkNodesBehavior and keeps the project, model diagram and control for subclasses to use when
 * they create nodes and links.
 */
using MindFusion.Diagramming.Wpf;
using MindFusion.Diagramming.Wpf.Behaviors;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    public abstract class BaseBehaviour : LinkNodesBehavior
    {
        protected Project _project;
        /// <summary>
        /// The model-side diagram, as opposed to the WPF control held in the next field.
        /// </summary>
        protected Model.Diagram _model_diagram;
        protected Diagram _diagram_control;

        protected BaseBehaviour(Project p, Model.Diagram model_diagram, Diagram control)
            : base(control)
        {
            this._project = p;
            this._model_diagram = model_diagram;
            this._diagram_control = control;
        }
    }
}
