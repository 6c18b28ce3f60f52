/*
 * Declares one ResourceID subclass per icon id, so an icon is picked by constructing a class
 * instead of passing a string. Each parameterless constructor hands its base a one-element __Usual
 * array holding a fixed id. Each class adds a one-way implicit conversion that wraps the instance
 * itself in a __Usual. No class holds fields or shares state, every construction builds a fresh
 * array, and nothing here converts a __Usual back to one of these types.
 */
using Vulcan;
using Vulcan.VO;

// The client's other icon resources, as Resources.cs (Resource_IDT_IFC): VO resource classes
// named after their resource id; the image files are not in the sources, so an Icon or Bitmap
// made of one shows the default image.

public class Resource_IDT_ADD : ResourceID
{
    /// <summary>
    /// The id literal becomes the array's only __Usual element through an implicit conversion from
    /// string, which the library must provide since the line compiles; with no parameters, every
    /// instance of this class passes IDT_ADD.
    /// </summary>
    public Resource_IDT_ADD() : base(new __Usual[] { "IDT_ADD" })
    {
    }

    /// <summary>
    /// Lets an instance go straight into a __Usual variable or parameter without a cast; a null
    /// reference is not checked here and reaches the __Usual constructor as a null object.
    /// </summary>
    public static implicit operator __Usual(Resource_IDT_ADD o)
    {
        // The cast gives the argument static type object, so the call cannot resolve to a
        // __Usual-typed parameter reached through this very operator, which would call itself
        // without end.
        return new __Usual((object)o);
    }
}

public class Resource_IDT_ADDORDER : ResourceID
{
    /// <summary>
    /// The id string, not the class name, is what the base receives: renaming the class leaves
    /// IDT_ADDORDER in place, and editing only the literal changes the id while the name stays.
    /// </summary>
    public Resource_IDT_ADDORDER() : base(new __Usual[] { "IDT_ADDORDER" })
    {
    }

    /// <summary>
    /// C# requires a conversion operator's parameter or result to be its declaring type, so a
    /// copied class must change this parameter to its own name.
    /// </summary>
    public static implicit operator __Usual(Resource_IDT_ADDORDER o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_AGREEMENT : ResourceID
{
    /// <summary>
    /// Follows the pattern of Resource_IDT_ADD; the literal here is IDT_AGREEMENT, matching the
    /// text after the Resource_ prefix of the class name.
    /// </summary>
    public Resource_IDT_AGREEMENT() : base(new __Usual[] { "IDT_AGREEMENT" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_AGREEMENT o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_COMPONENT : ResourceID
{
    /// <summary>
    /// Each new instance allocates its own single-element array and nothing is cached, so two
    /// Resource_IDT_COMPONENT objects carry equal ids in separate arrays.
    /// </summary>
    public Resource_IDT_COMPONENT() : base(new __Usual[] { "IDT_COMPONENT" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_COMPONENT o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_COPY : ResourceID
{
    /// <summary>
    /// Besides the conversion operator, the base constructor call with IDT_COPY is all this class
    /// adds to ResourceID; no base member is overridden.
    /// </summary>
    public Resource_IDT_COPY() : base(new __Usual[] { "IDT_COPY" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_COPY o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_CUBES_YELLOW : ResourceID
{
    /// <summary>
    /// The whole literal IDT_CUBES_YELLOW is passed unchanged; no part of it is built from the
    /// class name at run time.
    /// </summary>
    public Resource_IDT_CUBES_YELLOW() : base(new __Usual[] { "IDT_CUBES_YELLOW" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_CUBES_YELLOW o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_DISC_BLUE : ResourceID
{
    /// <summary>
    /// The literal is a plain string, so the compiler does not catch a typo in it, unlike a typo in
    /// the class name where the class is used.
    /// </summary>
    public Resource_IDT_DISC_BLUE() : base(new __Usual[] { "IDT_DISC_BLUE" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_DISC_BLUE o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_DOCUMENT : ResourceID
{
    public Resource_IDT_DOCUMENT() : base(new __Usual[] { "IDT_DOCUMENT" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_DOCUMENT o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_DOCUMENT_ADD : ResourceID
{
    /// <summary>
    /// IDT_DOCUMENT_ADD is its own id, not IDT_DOCUMENT with a suffix added at run time; the two
    /// classes share no code beyond ResourceID.
    /// </summary>
    public Resource_IDT_DOCUMENT_ADD() : base(new __Usual[] { "IDT_DOCUMENT_ADD" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_DOCUMENT_ADD o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_DOCUMENT_NOTE_16 : ResourceID
{
    /// <summary>
    /// The trailing _16 is part of the id text and is passed as written.
    /// </summary>
    public Resource_IDT_DOCUMENT_NOTE_16() : base(new __Usual[] { "IDT_DOCUMENT_NOTE_16" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_DOCUMENT_NOTE_16 o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_FIND : ResourceID
{
    public Resource_IDT_FIND() : base(new __Usual[] { "IDT_FIND" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_FIND o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_FOLDER_OPEN : ResourceID
{
    /// <summary>
    /// Like every class here, this one is public and not sealed, so other code can derive from it,
    /// but its constructor still fixes the id to IDT_FOLDER_OPEN.
    /// </summary>
    public Resource_IDT_FOLDER_OPEN() : base(new __Usual[] { "IDT_FOLDER_OPEN" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_FOLDER_OPEN o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_IMAGES : ResourceID
{
    public Resource_IDT_IMAGES() : base(new __Usual[] { "IDT_IMAGES" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_IMAGES o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_LOG : ResourceID
{
    public Resource_IDT_LOG() : base(new __Usual[] { "IDT_LOG" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_LOG o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_NAV_LEFT_GREEN : ResourceID
{
    /// <summary>
    /// Paired with Resource_IDT_NAV_RIGHT_GREEN below; each class passes only its own id, so
    /// swapping the two literals would swap which id each type stands for.
    /// </summary>
    public Resource_IDT_NAV_LEFT_GREEN() : base(new __Usual[] { "IDT_NAV_LEFT_GREEN" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_NAV_LEFT_GREEN o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_NAV_RIGHT_GREEN : ResourceID
{
    public Resource_IDT_NAV_RIGHT_GREEN() : base(new __Usual[] { "IDT_NAV_RIGHT_GREEN" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_NAV_RIGHT_GREEN o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_NOTE : ResourceID
{
    public Resource_IDT_NOTE() : base(new __Usual[] { "IDT_NOTE" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_NOTE o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_OFFER : ResourceID
{
    public Resource_IDT_OFFER() : base(new __Usual[] { "IDT_OFFER" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_OFFER o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_ORDER : ResourceID
{
    public Resource_IDT_ORDER() : base(new __Usual[] { "IDT_ORDER" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_ORDER o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_PACKAGE : ResourceID
{
    public Resource_IDT_PACKAGE() : base(new __Usual[] { "IDT_PACKAGE" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_PACKAGE o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_PACKAGE_ERROR : ResourceID
{
    public Resource_IDT_PACKAGE_ERROR() : base(new __Usual[] { "IDT_PACKAGE_ERROR" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_PACKAGE_ERROR o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_PACKAGE_OK : ResourceID
{
    public Resource_IDT_PACKAGE_OK() : base(new __Usual[] { "IDT_PACKAGE_OK" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_PACKAGE_OK o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_PREFERENC : ResourceID
{
    /// <summary>
    /// The id is IDT_PREFERENC, spelled exactly as in the class name; the base receives that string
    /// and no other.
    /// </summary>
    public Resource_IDT_PREFERENC() : base(new __Usual[] { "IDT_PREFERENC" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_PREFERENC o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_PRINTER : ResourceID
{
    public Resource_IDT_PRINTER() : base(new __Usual[] { "IDT_PRINTER" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_PRINTER o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_ROW : ResourceID
{
    public Resource_IDT_ROW() : base(new __Usual[] { "IDT_ROW" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_ROW o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_SHOW_PANE_ABOVE_16 : ResourceID
{
    public Resource_IDT_SHOW_PANE_ABOVE_16() : base(new __Usual[] { "IDT_SHOW_PANE_ABOVE_16" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_SHOW_PANE_ABOVE_16 o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_SHOW_PANE_LEFT : ResourceID
{
    public Resource_IDT_SHOW_PANE_LEFT() : base(new __Usual[] { "IDT_SHOW_PANE_LEFT" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_SHOW_PANE_LEFT o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_SUPPLIER : ResourceID
{
    public Resource_IDT_SUPPLIER() : base(new __Usual[] { "IDT_SUPPLIER" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_SUPPLIER o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_SYSTEM : ResourceID
{
    public Resource_IDT_SYSTEM() : base(new __Usual[] { "IDT_SYSTEM" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_SYSTEM o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_TENDER : ResourceID
{
    public Resource_IDT_TENDER() : base(new __Usual[] { "IDT_TENDER" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_TENDER o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_TENDERSUBGROUP : ResourceID
{
    /// <summary>
    /// IDT_TENDERSUBGROUP has no underscore after TENDER, and the literal is passed exactly as
    /// written.
    /// </summary>
    public Resource_IDT_TENDERSUBGROUP() : base(new __Usual[] { "IDT_TENDERSUBGROUP" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_TENDERSUBGROUP o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_TEXT_RICH_MARKED : ResourceID
{
    public Resource_IDT_TEXT_RICH_MARKED() : base(new __Usual[] { "IDT_TEXT_RICH_MARKED" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_TEXT_RICH_MARKED o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_TREE_VIEW_EXPANDED : ResourceID
{
    public Resource_IDT_TREE_VIEW_EXPANDED() : base(new __Usual[] { "IDT_TREE_VIEW_EXPANDED" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_TREE_VIEW_EXPANDED o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_VIEW_3D : ResourceID
{
    public Resource_IDT_VIEW_3D() : base(new __Usual[] { "IDT_VIEW_3D" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_VIEW_3D o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_WARNING_OVERLAY : ResourceID
{
    public Resource_IDT_WARNING_OVERLAY() : base(new __Usual[] { "IDT_WARNING_OVERLAY" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_WARNING_OVERLAY o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_X : ResourceID
{
    /// <summary>
    /// IDT_X and IDT_Y are passed as the single-letter ids written here; no other meaning is
    /// attached to them in this file.
    /// </summary>
    public Resource_IDT_X() : base(new __Usual[] { "IDT_X" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_X o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_Y : ResourceID
{
    public Resource_IDT_Y() : base(new __Usual[] { "IDT_Y" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_Y o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_ZONES : ResourceID
{
    public Resource_IDT_ZONES() : base(new __Usual[] { "IDT_ZONES" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_ZONES o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_ZOOM_IN : ResourceID
{
    public Resource_IDT_ZOOM_IN() : base(new __Usual[] { "IDT_ZOOM_IN" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_ZOOM_IN o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_IDT_ZOOM_OUT : ResourceID
{
    /// <summary>
    /// Differs from Resource_IDT_ZOOM_IN only in its literal; which id a caller gets depends only
    /// on the type it constructs.
    /// </summary>
    public Resource_IDT_ZOOM_OUT() : base(new __Usual[] { "IDT_ZOOM_OUT" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_ZOOM_OUT o)
    {
        return new __Usual((object)o);
    }
}

public class Resource_blank : ResourceID
{
    /// <summary>
    /// The only id here without the IDT_ prefix and in lower case; blank is passed exactly as
    /// written.
    /// </summary>
    public Resource_blank() : base(new __Usual[] { "blank" })
    {
    }

    public static implicit operator __Usual(Resource_blank o)
    {
        // As in the other classes, this passes the instance itself, not its id string, to the
        // __Usual constructor.
        return new __Usual((object)o);
    }
}
