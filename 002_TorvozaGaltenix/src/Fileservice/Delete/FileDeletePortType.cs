#pragma warning disable 1591

namespace Torvoza.Galtenix.Fileservice.Delete {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://files.service.example", ConfigurationName="Fileservice.Delete.FileDeletePortType")]
    public interface FileDeletePortType {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:delete", ReplyAction="urn:deleteResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Exception1), Action="urn:deleteException", Name="Exception")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        deleteResponse delete(deleteRequest request);
    }
}

#pragma warning restore 1591
