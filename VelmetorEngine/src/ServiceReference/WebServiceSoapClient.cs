// The client and the message contracts of WebServiceSoap, in the form svcutil gives them. The data
// types carry only the members that the engine sets or reads; the contracts of operations that
// nothing calls carry no members.
namespace Velmetor.Engine.ServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public partial class WebServiceSoapClient : System.ServiceModel.ClientBase<WebServiceSoap>, WebServiceSoap {
        
        public enum EndpointConfiguration {
            
            WebServiceSoap,
        }
        
        public WebServiceSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(WebServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.WebServiceSoap)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.MaxReceivedMessageSize = int.MaxValue;
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.Transport;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        public ReportHeartbeatResponse ReportHeartbeat(ReportHeartbeatRequest request) {
            return base.Channel.ReportHeartbeat(request);
        }
        
        public System.Threading.Tasks.Task<ReportHeartbeatResponse> ReportHeartbeatAsync(ReportHeartbeatRequest request) {
            return base.Channel.ReportHeartbeatAsync(request);
        }
        
        public GetUpgradeResponse GetUpgrade(GetUpgradeRequest request) {
            return base.Channel.GetUpgrade(request);
        }
        
        public System.Threading.Tasks.Task<GetUpgradeResponse> GetUpgradeAsync(GetUpgradeRequest request) {
            return base.Channel.GetUpgradeAsync(request);
        }
        
        public ReportTaskResultResponse ReportTaskResult(ReportTaskResultRequest request) {
            return base.Channel.ReportTaskResult(request);
        }
        
        public System.Threading.Tasks.Task<ReportTaskResultResponse> ReportTaskResultAsync(ReportTaskResultRequest request) {
            return base.Channel.ReportTaskResultAsync(request);
        }
        
        public GetTasksResponse1 GetTasks(GetTasksRequest1 request) {
            return base.Channel.GetTasks(request);
        }
        
        public System.Threading.Tasks.Task<GetTasksResponse1> GetTasksAsync(GetTasksRequest1 request) {
            return base.Channel.GetTasksAsync(request);
        }
        
        public GetTasksAndHighAccuracyModulesResponse1 GetTasksAndHighAccuracyModules(GetTasksAndHighAccuracyModulesRequest1 request) {
            return base.Channel.GetTasksAndHighAccuracyModules(request);
        }
        
        public System.Threading.Tasks.Task<GetTasksAndHighAccuracyModulesResponse1> GetTasksAndHighAccuracyModulesAsync(GetTasksAndHighAccuracyModulesRequest1 request) {
            return base.Channel.GetTasksAndHighAccuracyModulesAsync(request);
        }
        
        public ReportTaskStopResultResponse ReportTaskStopResult(ReportTaskStopResultRequest request) {
            return base.Channel.ReportTaskStopResult(request);
        }
        
        public System.Threading.Tasks.Task<ReportTaskStopResultResponse> ReportTaskStopResultAsync(ReportTaskStopResultRequest request) {
            return base.Channel.ReportTaskStopResultAsync(request);
        }
        
        public SynchronizeEngineResponse1 SynchronizeEngine(SynchronizeEngineRequest request) {
            return base.Channel.SynchronizeEngine(request);
        }
        
        public System.Threading.Tasks.Task<SynchronizeEngineResponse1> SynchronizeEngineAsync(SynchronizeEngineRequest request) {
            return base.Channel.SynchronizeEngineAsync(request);
        }
        
        public SynchronizeModulesResponse1 SynchronizeModules(SynchronizeModulesRequest request) {
            return base.Channel.SynchronizeModules(request);
        }
        
        public System.Threading.Tasks.Task<SynchronizeModulesResponse1> SynchronizeModulesAsync(SynchronizeModulesRequest request) {
            return base.Channel.SynchronizeModulesAsync(request);
        }
        
        public ReportDeinstallationResponse ReportDeinstallation(ReportDeinstallationRequest request) {
            return base.Channel.ReportDeinstallation(request);
        }
        
        public System.Threading.Tasks.Task<ReportDeinstallationResponse> ReportDeinstallationAsync(ReportDeinstallationRequest request) {
            return base.Channel.ReportDeinstallationAsync(request);
        }
        
        public GetMyIPResponse GetMyIP(GetMyIPRequest request) {
            return base.Channel.GetMyIP(request);
        }
        
        public System.Threading.Tasks.Task<GetMyIPResponse> GetMyIPAsync(GetMyIPRequest request) {
            return base.Channel.GetMyIPAsync(request);
        }
        
        public GetServerTimeResponse GetServerTime(GetServerTimeRequest request) {
            return base.Channel.GetServerTime(request);
        }
        
        public System.Threading.Tasks.Task<GetServerTimeResponse> GetServerTimeAsync(GetServerTimeRequest request) {
            return base.Channel.GetServerTimeAsync(request);
        }
        
        public ReportInstallationStageResponse ReportInstallationStage(ReportInstallationStageRequest request) {
            return base.Channel.ReportInstallationStage(request);
        }
        
        public System.Threading.Tasks.Task<ReportInstallationStageResponse> ReportInstallationStageAsync(ReportInstallationStageRequest request) {
            return base.Channel.ReportInstallationStageAsync(request);
        }
        
        public ReportNewModulesVersionResponse ReportNewModulesVersion(ReportNewModulesVersionRequest request) {
            return base.Channel.ReportNewModulesVersion(request);
        }
        
        public System.Threading.Tasks.Task<ReportNewModulesVersionResponse> ReportNewModulesVersionAsync(ReportNewModulesVersionRequest request) {
            return base.Channel.ReportNewModulesVersionAsync(request);
        }
        
        public ReportNewEngineFilesVersionResponse ReportNewEngineFilesVersion(ReportNewEngineFilesVersionRequest1 request) {
            return base.Channel.ReportNewEngineFilesVersion(request);
        }
        
        public System.Threading.Tasks.Task<ReportNewEngineFilesVersionResponse> ReportNewEngineFilesVersionAsync(ReportNewEngineFilesVersionRequest1 request) {
            return base.Channel.ReportNewEngineFilesVersionAsync(request);
        }
        
        public ReportBootstrapperVersionResponse ReportBootstrapperVersion(ReportBootstrapperVersionRequest1 request) {
            return base.Channel.ReportBootstrapperVersion(request);
        }
        
        public System.Threading.Tasks.Task<ReportBootstrapperVersionResponse> ReportBootstrapperVersionAsync(ReportBootstrapperVersionRequest1 request) {
            return base.Channel.ReportBootstrapperVersionAsync(request);
        }
        
        public SendQueueReportTaskResultResponse SendQueueReportTaskResult(SendQueueReportTaskResultRequest request) {
            return base.Channel.SendQueueReportTaskResult(request);
        }
        
        public System.Threading.Tasks.Task<SendQueueReportTaskResultResponse> SendQueueReportTaskResultAsync(SendQueueReportTaskResultRequest request) {
            return base.Channel.SendQueueReportTaskResultAsync(request);
        }
        
        public SendQueueReportTaskStopResultResponse SendQueueReportTaskStopResult(SendQueueReportTaskStopResultRequest request) {
            return base.Channel.SendQueueReportTaskStopResult(request);
        }
        
        public System.Threading.Tasks.Task<SendQueueReportTaskStopResultResponse> SendQueueReportTaskStopResultAsync(SendQueueReportTaskStopResultRequest request) {
            return base.Channel.SendQueueReportTaskStopResultAsync(request);
        }
        
        public GetPowershellScriptResponse GetPowershellScript(GetPowershellScriptRequest request) {
            return base.Channel.GetPowershellScript(request);
        }
        
        public System.Threading.Tasks.Task<GetPowershellScriptResponse> GetPowershellScriptAsync(GetPowershellScriptRequest request) {
            return base.Channel.GetPowershellScriptAsync(request);
        }
        
        public GetDefragProductListResponse GetDefragProductList(GetDefragProductListRequest request) {
            return base.Channel.GetDefragProductList(request);
        }
        
        public System.Threading.Tasks.Task<GetDefragProductListResponse> GetDefragProductListAsync(GetDefragProductListRequest request) {
            return base.Channel.GetDefragProductListAsync(request);
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReportHeartbeatRequest", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class ReportHeartbeatRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.melsara.com/", Order=0)]
        public string clientVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.melsara.com/", Order=1)]
        public Heartbeat heartbeat;
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReportHeartbeatResponse", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class ReportHeartbeatResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.melsara.com/", Order=0)]
        public WebServiceResponse ReportHeartbeatResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUpgradeRequest", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class GetUpgradeRequest {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUpgradeResponse", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class GetUpgradeResponse {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReportTaskResultRequest", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class ReportTaskResultRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.melsara.com/", Order=0)]
        public string clientVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.melsara.com/", Order=1)]
        public TaskResult taskResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReportTaskResultResponse", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class ReportTaskResultResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.melsara.com/", Order=0)]
        public WebServiceResponseWithActionCode ReportTaskResultResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetTasksRequest", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class GetTasksRequest1 {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetTasksResponse", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class GetTasksResponse1 {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetTasksAndHighAccuracyModulesRequest", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class GetTasksAndHighAccuracyModulesRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.melsara.com/", Order=0)]
        public string clientVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.melsara.com/", Order=1)]
        public GetTasksAndHighAccuracyModulesRequest request;
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetTasksAndHighAccuracyModulesResponse", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class GetTasksAndHighAccuracyModulesResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.melsara.com/", Order=0)]
        public GetTasksAndHighAccuracyModulesResponse GetTasksAndHighAccuracyModulesResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReportTaskStopResultRequest", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class ReportTaskStopResultRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.melsara.com/", Order=0)]
        public string clientVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.melsara.com/", Order=1)]
        public TaskStopResult result;
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReportTaskStopResultResponse", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class ReportTaskStopResultResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.melsara.com/", Order=0)]
        public WebServiceResponseWithActionCode ReportTaskStopResultResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="SynchronizeEngineRequest", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class SynchronizeEngineRequest {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="SynchronizeEngineResponse", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class SynchronizeEngineResponse1 {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="SynchronizeModulesRequest", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class SynchronizeModulesRequest {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="SynchronizeModulesResponse", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class SynchronizeModulesResponse1 {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReportDeinstallationRequest", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class ReportDeinstallationRequest {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReportDeinstallationResponse", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class ReportDeinstallationResponse {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMyIPRequest", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class GetMyIPRequest {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMyIPResponse", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class GetMyIPResponse {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetServerTimeRequest", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class GetServerTimeRequest {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetServerTimeResponse", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class GetServerTimeResponse {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReportInstallationStageRequest", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class ReportInstallationStageRequest {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReportInstallationStageResponse", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class ReportInstallationStageResponse {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReportNewModulesVersionRequest", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class ReportNewModulesVersionRequest {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReportNewModulesVersionResponse", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class ReportNewModulesVersionResponse {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReportNewEngineFilesVersionRequest", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class ReportNewEngineFilesVersionRequest1 {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReportNewEngineFilesVersionResponse", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class ReportNewEngineFilesVersionResponse {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReportBootstrapperVersionRequest", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class ReportBootstrapperVersionRequest1 {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReportBootstrapperVersionResponse", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class ReportBootstrapperVersionResponse {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="SendQueueReportTaskResultRequest", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class SendQueueReportTaskResultRequest {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="SendQueueReportTaskResultResponse", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class SendQueueReportTaskResultResponse {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="SendQueueReportTaskStopResultRequest", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class SendQueueReportTaskStopResultRequest {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="SendQueueReportTaskStopResultResponse", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class SendQueueReportTaskStopResultResponse {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPowershellScriptRequest", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class GetPowershellScriptRequest {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPowershellScriptResponse", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class GetPowershellScriptResponse {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDefragProductListRequest", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class GetDefragProductListRequest {
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDefragProductListResponse", WrapperNamespace="http://www.melsara.com/", IsWrapped=true)]
    public partial class GetDefragProductListResponse {
    }
}
