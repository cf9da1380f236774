// The data types of WebServiceSoap, in the form svcutil gives them, with only the members that the
// engine sets or reads.
namespace Velmetor.Engine.ServiceReference {
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melsara.com/")]
    public partial class WebServiceRequest {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ClientAuthentication Authentication { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melsara.com/")]
    public partial class ClientAuthentication {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.Guid CredentialIdentifier { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public System.Guid ComputerIdentifier { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string ComputerName { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melsara.com/")]
    public partial class WebServiceResponse {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int ReturnCode { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ReturnMessage { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melsara.com/")]
    public partial class WebServiceResponseWithActionCode : WebServiceResponse {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ActionCodeType ActionCode { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melsara.com/")]
    public enum ActionCodeType {
        
        None,
        
        DropThisMessage,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melsara.com/")]
    public partial class Heartbeat : WebServiceRequest {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public HeartbeatType Type { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public BasicComputerInfos BasicComputerInfo { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melsara.com/")]
    public enum HeartbeatType {
        
        Start,
        
        Online,
        
        Shutdown,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melsara.com/")]
    public partial class BasicComputerInfos {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public OperatingSystemData OperatingSystem { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public OperatingSystemArchitecture Architecture { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool HasBattery { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool IsVirtualMaschine { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public long TimeSpanSinceBootUp { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melsara.com/")]
    public partial class OperatingSystemData {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SystemVersion Version { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public OperatingSystemType Type { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int ProductType { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int SuiteMask { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string OtherTypeDescription { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public int SKU { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public bool IsPortable { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melsara.com/")]
    public partial class SystemVersion {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int Major { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int Minor { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int Build { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melsara.com/")]
    public enum OperatingSystemType {
        
        Windows,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melsara.com/")]
    public enum OperatingSystemArchitecture {
        
        Architecture32bit,
        
        Architecture64bit,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melsara.com/")]
    public partial class GetTasksAndHighAccuracyModulesRequest : WebServiceRequest {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool OnlyOnStartTasks { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melsara.com/")]
    public partial class GetTasksAndHighAccuracyModulesResponse : WebServiceResponse {
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        public Task[] OpenTasks { get; set; }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=1)]
        public System.Guid[] HighAccuracyModules { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melsara.com/")]
    public partial class Task {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int TaskId { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public TYPE TaskType { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public System.Guid ModuleIdentifier { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool StopTask { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string TaskAsXml { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melsara.com/")]
    public enum TYPE {
        
        Standard,
        
        OnStart,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melsara.com/")]
    public partial class TaskStopResult : WebServiceRequest {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public TYPE TaskType { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int TaskId { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool Success { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Message { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melsara.com/")]
    public partial class TaskResult : WebServiceRequest {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.Guid ModuleIdentifier { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public TYPE TaskType { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int TaskId { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string ModuleVersion { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public System.Guid MessageIdentifier { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string MessageHash { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public bool NotModified { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string DiffBaseHash { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public int NumberOfMessagePart { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public int TotalNumberOfMessageParts { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string MessagePart { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public bool IsMessageCompressed { get; set; }
    }
}
