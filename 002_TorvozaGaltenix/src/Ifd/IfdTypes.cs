/*
 * Declares the XML data types that the web service's request and reply messages carry, each placed
 * in the same XML namespace so that XmlSerializer reads and writes them under it. The classes have
 * no members, so an instance is written as an empty element, and any child elements a reply puts
 * inside one are skipped on reading. The message classes of the service contract hold them singly
 * or in arrays.
 */
namespace Torvoza.Galtenix.Ifd {

    // Data types of the IFD web service. No code reads their fields, so they carry none.

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://model.ifdws.buildingsmart.no")]
    public class IfdConcept {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://model.ifdws.buildingsmart.no")]
    public class IfdConceptInRelationship {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://model.ifdws.buildingsmart.no")]
    public class IfdContext {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://model.ifdws.buildingsmart.no")]
    public class IfdDescription {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://model.ifdws.buildingsmart.no")]
    public class IfdLanguage {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://model.ifdws.buildingsmart.no")]
    public class IfdMeasure {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://model.ifdws.buildingsmart.no")]
    public class IfdMeasureInRelationship {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://model.ifdws.buildingsmart.no")]
    public class IfdName {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://model.ifdws.buildingsmart.no")]
    public class IfdOrganization {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://model.ifdws.buildingsmart.no")]
    public class IfdUser {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://model.ifdws.buildingsmart.no")]
    public class IfdValue {
    }

    /// <summary>
    /// These three enums have no named members, so XmlSerializer has no XML text it can map to or
    /// from any of their values.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://model.ifdws.buildingsmart.no")]
    public enum IfdConceptTypeEnum {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://model.ifdws.buildingsmart.no")]
    public enum IfdNameTypeEnum {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://model.ifdws.buildingsmart.no")]
    public enum IfdRelationshipTypeEnum {
    }
}
