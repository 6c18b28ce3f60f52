namespace Torvoza.Galtenix.Fileservice.Download {

    // Message types of the file service (http://files.service.example), with the parts the
    // FileDownloadManager / FileUploadManager send and read.

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://files.service.example")]
    public class Exception1 {
        public string Message { get; set; }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="start", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public class startRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int fileid;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string table;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="startResponse", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public class startResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="read", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public class readRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string transferid;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="readResponse", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public class readResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public byte[] @return;
    }
}
