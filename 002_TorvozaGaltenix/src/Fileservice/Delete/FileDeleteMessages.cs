namespace Torvoza.Galtenix.Fileservice.Delete {

    // Message types of the file service (http://files.service.example), with the parts the
    // FileDownloadManager / FileUploadManager send and read.

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://files.service.example")]
    public class Exception1 {
        public string Message { get; set; }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="delete", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public class deleteRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int fileid;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string table;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="deleteResponse", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public class deleteResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public bool @return;
    }
}
