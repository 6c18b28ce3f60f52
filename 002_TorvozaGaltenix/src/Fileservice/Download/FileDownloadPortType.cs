#pragma warning disable 1591

namespace Torvoza.Galtenix.Fileservice.Download {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://files.service.example", ConfigurationName="Fileservice.Download.FileDownloadPortType")]
    public interface FileDownloadPortType {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:start", ReplyAction="urn:startResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Exception1), Action="urn:startException", Name="Exception")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        startResponse start(startRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:read", ReplyAction="urn:readResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Exception1), Action="urn:readException", Name="Exception")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        readResponse read(readRequest request);
    }
}

#pragma warning restore 1591
