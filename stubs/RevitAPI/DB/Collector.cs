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

        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds) : this(document)
        {
            var ids = new HashSet<ElementId>(elementIds);
            tests.Add(e => ids.Contains(e.Id));
        }

        /// <summary>A view can be iterated when it is a non-template view of this document.</summary>
        public static bool IsViewValidForElementIteration(Document document, ElementId viewId)
        {
            var view = document.GetElement(viewId) as View;
            return view != null && !view.IsTemplate;
        }

        public FilteredElementCollector OfClass(Type type) { tests.Add(e => type.IsInstanceOfType(e)); return this; }
        public FilteredElementCollector OfCategory(BuiltInCategory category) { return OfCategoryId(new ElementId(category)); }
        public FilteredElementCollector OfCategoryId(ElementId categoryId) { tests.Add(e => e.Category != null && e.Category.Id == categoryId); return this; }
        public FilteredElementCollector WhereElementIsElementType() { tests.Add(e => e is ElementType); return this; }
        public FilteredElementCollector WhereElementIsNotElementType() { tests.Add(e => !(e is ElementType)); return this; }
        public FilteredElementCollector WherePasses(ElementFilter filter) { tests.Add(e => filter.PassesFilter(e)); return this; }
        public FilteredElementCollector Excluding(ICollection<ElementId> ids) { var set = new HashSet<ElementId>(ids); tests.Add(e => !set.Contains(e.Id)); return this; }

        IEnumerable<Element> Matches() { return document.Elements.Where(e => tests.All(t => t(e))).ToList(); }

        public IList<Element> ToElements() { return Matches().ToList(); }
        public ICollection<ElementId> ToElementIds() { return Matches().Select(e => e.Id).ToList(); }
        public Element FirstElement() { return Matches().FirstOrDefault(); }
        public ElementId FirstElementId() { var e = FirstElement(); return e == null ? ElementId.InvalidElementId : e.Id; }
        public int GetElementCount() { return Matches().Count(); }

        public IEnumerator<Element> GetEnumerator() { return Matches().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        public void Dispose() { }
    }

    public abstract class ElementFilter : IDisposable
    {
        public bool Inverted { get; protected set; }
        public bool PassesFilter(Element element) { return Test(element) != Inverted; }
        public bool PassesFilter(Document document, ElementId elementId) { var e = document.GetElement(elementId); return e != null && PassesFilter(e); }
        protected abstract bool Test(Element element);
        public void Dispose() { }
    }

    public abstract class ElementQuickFilter : ElementFilter { }
    public abstract class ElementSlowFilter : ElementFilter { }
    public abstract class ElementLogicalFilter : ElementFilter
    {
        protected readonly List<ElementFilter> Filters;
        protected ElementLogicalFilter(IEnumerable<ElementFilter> filters) { Filters = filters.ToList(); }
        public IList<ElementFilter> GetFilters() { return Filters.ToList(); }
    }

    public class LogicalOrFilter : ElementLogicalFilter
    {
        public LogicalOrFilter(IList<ElementFilter> filters) : base(filters) { }
        public LogicalOrFilter(ElementFilter filter1, ElementFilter filter2) : base(new[] { filter1, filter2 }) { }
        protected override bool Test(Element element) { return Filters.Any(f => f.PassesFilter(element)); }
    }

    public class LogicalAndFilter : ElementLogicalFilter
    {
        public LogicalAndFilter(IList<ElementFilter> filters) : base(filters) { }
        public LogicalAndFilter(ElementFilter filter1, ElementFilter filter2) : base(new[] { filter1, filter2 }) { }
        protected override bool Test(Element element) { return Filters.All(f => f.PassesFilter(element)); }
    }

    public class ElementCategoryFilter : ElementQuickFilter
    {
        readonly ElementId categoryId;
        public ElementCategoryFilter(BuiltInCategory category) : this(new ElementId(category)) { }
        public ElementCategoryFilter(ElementId categoryId) { this.categoryId = categoryId; }
        public ElementCategoryFilter(BuiltInCategory category, bool inverted) : this(category) { Inverted = inverted; }
        protected override bool Test(Element element) { return element.Category != null && element.Category.Id == categoryId; }
    }

    public class ElementMulticategoryFilter : ElementQuickFilter
    {
        readonly HashSet<ElementId> ids;
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) { ids = new HashSet<ElementId>(categories.Select(c => new ElementId(c))); }
        public ElementMulticategoryFilter(ICollection<ElementId> categoryIds) { ids = new HashSet<ElementId>(categoryIds); }
        protected override bool Test(Element element) { return element.Category != null && ids.Contains(element.Category.Id); }
    }

    public class ElementClassFilter : ElementQuickFilter
    {
        readonly Type type;
        public ElementClassFilter(Type type) { this.type = type; }
        public ElementClassFilter(Type type, bool inverted) { this.type = type; Inverted = inverted; }
        protected override bool Test(Element element) { return type.IsInstanceOfType(element); }
    }

    public class ElementIsElementTypeFilter : ElementQuickFilter
    {
        public ElementIsElementTypeFilter() { }
        public ElementIsElementTypeFilter(bool inverted) { Inverted = inverted; }
        protected override bool Test(Element element) { return element is ElementType; }
    }

    public class ElementLevelFilter : ElementSlowFilter
    {
        readonly ElementId levelId;
        public ElementLevelFilter(ElementId levelId) { this.levelId = levelId; }
        public ElementLevelFilter(ElementId levelId, bool inverted) { this.levelId = levelId; Inverted = inverted; }
        protected override bool Test(Element element) { return element.LevelId == levelId; }
    }

    public class FamilyInstanceFilter : ElementSlowFilter
    {
        readonly ElementId symbolId;
        public FamilyInstanceFilter(Document document, ElementId familySymbolId) { symbolId = familySymbolId; }
        protected override bool Test(Element element) { return element is FamilyInstance && element.GetTypeId() == symbolId; }
    }

    public class FamilySymbolFilter : ElementQuickFilter
    {
        readonly ElementId familyId;
        public FamilySymbolFilter(ElementId familyId) { this.familyId = familyId; }
        protected override bool Test(Element element) { var s = element as FamilySymbol; return s != null && s.Family != null && s.Family.Id == familyId; }
    }

    public class ElementIdSetFilter : ElementQuickFilter
    {
        readonly HashSet<ElementId> ids;
        public ElementIdSetFilter(ICollection<ElementId> ids) { this.ids = new HashSet<ElementId>(ids); }
        protected override bool Test(Element element) { return ids.Contains(element.Id); }
    }

    /// <summary>Passes elements whose bounding box meets the outline.</summary>
    public class BoundingBoxIntersectsFilter : ElementQuickFilter
    {
        readonly Outline outline;
        public BoundingBoxIntersectsFilter(Outline outline) { this.outline = outline; }
        public BoundingBoxIntersectsFilter(Outline outline, bool inverted) { this.outline = outline; Inverted = inverted; }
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

    public class BoundingBoxIsInsideFilter : ElementQuickFilter
    {
        readonly Outline outline;
        public BoundingBoxIsInsideFilter(Outline outline) { this.outline = outline; }
        protected override bool Test(Element element)
        {
            var bb = element.BoundingBox;
            return bb != null && outline.Contains(bb.Min, 0) && outline.Contains(bb.Max, 0);
        }
    }
}
