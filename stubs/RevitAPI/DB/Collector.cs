// Stand-in for the Revit API (host program): FilteredElementCollector and element filters over a Document's element list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>Filters the element list of a document by class, category, type/instance and filters.</summary>
    public class FilteredElementCollector : IEnumerable<Element>, IDisposable
    {
        readonly Document document;
        readonly List<Func<Element, bool>> tests = new List<Func<Element, bool>>();

        public FilteredElementCollector(Document document)
        {
            if (document == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            this.document = document;
        }

        /// <summary>Elements visible in a view: the stand-in takes the elements on the view's level, or all for a view without level.</summary>
        public FilteredElementCollector(Document document, ElementId viewId) : this(document)
        {
            var view = document.GetElement(viewId) as View;
            if (view == null) throw new Autodesk.Revit.Exceptions.ArgumentException("viewId is not a view.");
            tests.Add(e => !(e is ElementType) && (view.GenLevel == null || e.LevelId == view.GenLevel.Id || e.LevelId == ElementId.InvalidElementId));
        }

        /// <summary>A view can be iterated when it is a non-template view of this document.</summary>
        public static bool IsViewValidForElementIteration(Document document, ElementId viewId)
        {
            var view = document.GetElement(viewId) as View;
            return view != null && !view.IsTemplate;
        }

        /// <summary>
        /// Any type is accepted here. Revit's OfClass rejects some element subclasses with an
        /// ArgumentException and needs a category or other filter for them.
        /// </summary>
        public FilteredElementCollector OfClass(Type type) { tests.Add(e => type.IsInstanceOfType(e)); return this; }
        public FilteredElementCollector WhereElementIsElementType() { tests.Add(e => e is ElementType); return this; }
        public FilteredElementCollector WherePasses(ElementFilter filter) { tests.Add(e => filter.PassesFilter(e)); return this; }

        IEnumerable<Element> Matches() { return document.Elements.Where(e => tests.All(t => t(e))).ToList(); }

        public IList<Element> ToElements() { return Matches().ToList(); }

        public IEnumerator<Element> GetEnumerator() { return Matches().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        /// <summary>
        /// Does nothing, since the collector holds only managed lists. Revit's collector frees
        /// native resources here.
        /// </summary>
        public void Dispose() { }
    }

    public abstract class ElementFilter
    {
        internal bool PassesFilter(Element element) { return Test(element); }
        internal bool PassesFilter(Document document, ElementId elementId) { var e = document.GetElement(elementId); return e != null && Test(e); }
        protected abstract bool Test(Element element);
    }

    public class LogicalOrFilter : ElementFilter
    {
        readonly List<ElementFilter> filters;
        public LogicalOrFilter(IList<ElementFilter> filters) { this.filters = filters.ToList(); }
        protected override bool Test(Element element) { return filters.Any(f => f.PassesFilter(element)); }
    }

    public class LogicalAndFilter : ElementFilter
    {
        readonly List<ElementFilter> filters;
        public LogicalAndFilter(ElementFilter filter1, ElementFilter filter2) { filters = new List<ElementFilter> { filter1, filter2 }; }
        protected override bool Test(Element element) { return filters.All(f => f.PassesFilter(element)); }
    }

    public class ElementCategoryFilter : ElementFilter
    {
        readonly ElementId categoryId;
        public ElementCategoryFilter(ElementId categoryId) { this.categoryId = categoryId; }
        protected override bool Test(Element element) { return element.Category != null && element.Category.Id == categoryId; }
    }

    public class ElementLevelFilter : ElementFilter
    {
        readonly ElementId levelId;
        public ElementLevelFilter(ElementId levelId) { this.levelId = levelId; }
        protected override bool Test(Element element) { return element.LevelId == levelId; }
    }

    /// <summary>Passes elements whose bounding box (or location point) meets the outline.</summary>
    public class BoundingBoxIntersectsFilter : ElementFilter
    {
        readonly Outline outline;
        public BoundingBoxIntersectsFilter(Outline outline) { this.outline = outline; }
        protected override bool Test(Element element)
        {
            var bb = element.BoundingBox;
            if (bb == null)
            {
                var lp = element.Location as LocationPoint;
                return lp != null && outline.Contains(lp.Point, 0);
            }
            return outline.Intersects(new Outline(bb.Min, bb.Max), 0);
        }
    }
}
