#pragma warning disable 1591

namespace Torvoza.Galtenix.Fileservice.Upload {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://files.service.example", ConfigurationName="Fileservice.Upload.FileUploadPortType")]
    public interface FileUploadPortType {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:create", ReplyAction="urn:createResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Exception1), Action="urn:createException", Name="Exception")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        createResponse create(createRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:append", ReplyAction="urn:appendResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Exception1), Action="urn:appendException", Name="Exception")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        appendResponse append(appendRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:appendBase64", ReplyAction="urn:appendBase64Response")]
        [System.ServiceModel.FaultContractAttribute(typeof(Exception1), Action="urn:appendBase64Exception", Name="Exception")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        appendBase64Response appendBase64(appendBase64Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:appendFinished", ReplyAction="urn:appendFinishedResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Exception1), Action="urn:appendFinishedException", Name="Exception")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        appendFinishedResponse appendFinished(appendFinishedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:replace", ReplyAction="urn:replaceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Exception1), Action="urn:replaceException", Name="Exception")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        replaceResponse replace(replaceRequest request);
    }
}

#pragma warning restore 1591
