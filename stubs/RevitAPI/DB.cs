// Stand-in for Revit (Autodesk.Revit.DB): the document, elements, views, collectors and
// transactions that the add-in calls, with plain in-memory bodies. Not Autodesk's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.ApplicationServices
{
    /// <summary>
    /// In-memory imitation of the Revit document model: elements live in a list on the Document,
    /// ids count up from one as they are added, and a Transaction only flips the document's
    /// IsModifiable flag, which each modifying call here checks.
    /// </summary>
    public class Application
    {
    }
}

namespace Autodesk.Revit.Exceptions
{
    public class OperationCanceledException : Exception
    {
        public OperationCanceledException(string message) : base(message)
        {
        }
    }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual, ReadOnly }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode)
        {
        }
    }
}

namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory { INVALID = -1, OST_Mass = -2003400, OST_GenericModel = -2000151 }

    public class ElementId : IComparable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);

        public ElementId(long value)
        {
            Value = value;
        }

        public ElementId(BuiltInCategory category) : this((long)category)
        {
        }

        public long Value { get; }

        public int CompareTo(ElementId other)
        {
            return Value.CompareTo(other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ElementId other && other.Value == Value;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    public class ElementSet
    {
    }

    public class Category
    {
        public Category(BuiltInCategory builtInCategory)
        {
            BuiltInCategory = builtInCategory;
        }

        public BuiltInCategory BuiltInCategory { get; }
    }

    public class Element
    {
        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;

        public Document Document { get; internal set; }

        public string Name { get; set; } = string.Empty;

        public Category Category { get; set; }

        /// <summary>Stand-in: the geometry that get_Geometry returns; null for none.</summary>
        public GeometryElement Geometry { get; set; }

        public GeometryElement get_Geometry(Options options)
        {
            return Geometry;
        }

        /// <summary>Stand-in: a reference made by this stand-in names its geometry object.</summary>
        public GeometryObject GetGeometryObjectFromReference(Reference reference)
        {
            return reference.GeometryObject;
        }

        /// <summary>
        /// Every element but a view counts as hideable here, whatever the view; Revit decides by
        /// element and view.
        /// </summary>
        public bool CanBeHidden(View view)
        {
            return !(this is View);
        }

        public bool IsHidden(View view)
        {
            return view.HiddenIds.Contains(Id);
        }
    }

    public class FamilyInstance : Element
    {
    }

    public class View : Element
    {
        internal readonly HashSet<ElementId> HiddenIds = new HashSet<ElementId>();

        public string Title { get { return Name; } }

        /// <summary>
        /// Ids are added without the CanBeHidden check that Revit makes, so elements Revit would
        /// refuse are hidden here.
        /// </summary>
        public void HideElements(ICollection<ElementId> ids)
        {
            Document.CheckModifiable();
            HiddenIds.UnionWith(ids);
        }

        public void UnhideElements(ICollection<ElementId> ids)
        {
            Document.CheckModifiable();
            HiddenIds.ExceptWith(ids);
        }
    }

    /// <summary>
    /// Stand-in document: holds its elements in memory, numbered in the order they are added.
    /// </summary>
    public class Document
    {
        private readonly List<Element> elements_ = new List<Element>();
        private long nextId_ = 1;

        public string Title { get; set; } = "Project1";

        public string PathName { get; set; } = string.Empty;

        public View ActiveView { get; set; }

        public bool IsModifiable { get; internal set; }

        internal IEnumerable<Element> Elements { get { return elements_; } }

        /// <summary>Stand-in: adds an element to the document and gives it the next id.</summary>
        public T Add<T>(T element) where T : Element
        {
            element.Id = new ElementId(nextId_++);
            element.Document = this;
            elements_.Add(element);
            return element;
        }

        public Element GetElement(ElementId id)
        {
            return elements_.FirstOrDefault(e => e.Id.Equals(id));
        }

        /// <summary>
        /// Only the given ids that were found come back; Revit also removes dependent elements and
        /// reports their ids too.
        /// </summary>
        public ICollection<ElementId> Delete(ICollection<ElementId> ids)
        {
            CheckModifiable();
            var deleted = ids.Where(id => elements_.RemoveAll(e => e.Id.Equals(id)) > 0).ToList();
            return deleted;
        }

        internal void CheckModifiable()
        {
            if (!IsModifiable)
            {
                throw new InvalidOperationException("Attempt to modify the model outside of a transaction.");
            }
        }
    }

    public class Transaction : IDisposable
    {
        private readonly Document document_;

        public Transaction(Document document, string name)
        {
            document_ = document;
        }

        public void Start()
        {
            if (document_.IsModifiable)
            {
                throw new InvalidOperationException("A transaction is already open.");
            }
            document_.IsModifiable = true;
        }

        public void Commit()
        {
            document_.IsModifiable = false;
        }

        /// <summary>
        /// Dispose only clears the flag and undoes nothing, whereas Revit rolls back a transaction
        /// still open when it is disposed.
        /// </summary>
        public void Dispose()
        {
            document_.IsModifiable = false;
        }
    }

    public class FilteredElementCollector : IEnumerable<Element>, IDisposable
    {
        private IEnumerable<Element> elements_;

        public FilteredElementCollector(Document document)
        {
            elements_ = document.Elements;
        }

        /// <summary>Elements visible in the view: every element but views and those it hides.</summary>
        public FilteredElementCollector(Document document, ElementId viewId)
        {
            var view = (View)document.GetElement(viewId);
            elements_ = document.Elements.Where(e => !(e is View) && !view.HiddenIds.Contains(e.Id));
        }

        /// <summary>
        /// Returns the collector unfiltered; this stub has no element types to drop.
        /// </summary>
        public FilteredElementCollector WhereElementIsNotElementType()
        {
            return this;
        }

        public FilteredElementCollector OfClass(Type type)
        {
            elements_ = elements_.Where(e => type.IsInstanceOfType(e));
            return this;
        }

        public FilteredElementCollector OfCategory(BuiltInCategory category)
        {
            elements_ = elements_.Where(e => e.Category != null && e.Category.BuiltInCategory == category);
            return this;
        }

        public IList<Element> ToElements()
        {
            return elements_.ToList();
        }

        /// <summary>
        /// Enumeration works with no filter applied, whereas Revit throws when a collector without
        /// a filter is iterated.
        /// </summary>
        public IEnumerator<Element> GetEnumerator()
        {
            return elements_.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class Options
    {
        public bool IncludeNonVisibleObjects { get; set; }
    }

    public enum ElementReferenceType
    {
        REFERENCE_TYPE_NONE,
        REFERENCE_TYPE_LINEAR,
        REFERENCE_TYPE_SURFACE
    }

    /// <summary>Stand-in: a pick on an element, made by the host or a test.</summary>
    public class Reference
    {
        public Reference(Element element, GeometryObject geometryObject, XYZ globalPoint, UV uvPoint)
        {
            ElementId = element.Id;
            GeometryObject = geometryObject;
            GlobalPoint = globalPoint;
            UVPoint = uvPoint;
            ElementReferenceType = geometryObject is Face
                ? ElementReferenceType.REFERENCE_TYPE_SURFACE : ElementReferenceType.REFERENCE_TYPE_NONE;
        }

        public ElementId ElementId { get; }

        internal GeometryObject GeometryObject { get; }

        public XYZ GlobalPoint { get; }

        public UV UVPoint { get; }

        public ElementReferenceType ElementReferenceType { get; }
    }

    public class ForgeTypeId
    {
        internal ForgeTypeId(double unitsPerFoot)
        {
            UnitsPerFoot = unitsPerFoot;
        }

        internal double UnitsPerFoot { get; }
    }

    public static class UnitTypeId
    {
        public static ForgeTypeId Custom { get; } = new ForgeTypeId(1.0);
        public static ForgeTypeId Meters { get; } = new ForgeTypeId(0.3048);
        public static ForgeTypeId Millimeters { get; } = new ForgeTypeId(304.8);
    }

    /// <summary>Revit's internal length unit is the foot.</summary>
    public static class UnitUtils
    {
        public static double ConvertFromInternalUnits(double value, ForgeTypeId unitTypeId)
        {
            return value * unitTypeId.UnitsPerFoot;
        }

        public static double ConvertToInternalUnits(double value, ForgeTypeId unitTypeId)
        {
            return value / unitTypeId.UnitsPerFoot;
        }
    }

    public class DirectShape : Element
    {
        public string ApplicationId { get; set; } = string.Empty;

        public string ApplicationDataId { get; set; } = string.Empty;

        public static DirectShape CreateElement(Document document, ElementId categoryId)
        {
            document.CheckModifiable();
            var shape = new DirectShape();
            shape.Category = new Category((BuiltInCategory)categoryId.Value);
            return document.Add(shape);
        }

        public void SetShape(IList<GeometryObject> shape)
        {
            Document.CheckModifiable();
            Geometry = new GeometryElement(shape);
        }
    }
}
