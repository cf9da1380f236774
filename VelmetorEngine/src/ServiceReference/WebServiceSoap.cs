namespace Velmetor.Engine.ServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.melsara.com/", ConfigurationName="ServiceReference.WebServiceSoap")]
    public interface WebServiceSoap {
        
        // CODEGEN: Generating message contract since the wrapper name (ReportHeartbeatRequest) of message ReportHeartbeatRequest does not match the default value (ReportHeartbeat)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/ReportHeartbeat", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebServiceRequest))]
        ServiceReference.ReportHeartbeatResponse ReportHeartbeat(ServiceReference.ReportHeartbeatRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/ReportHeartbeat", ReplyAction="*")]
        System.Threading.Tasks.Task<ServiceReference.ReportHeartbeatResponse> ReportHeartbeatAsync(ServiceReference.ReportHeartbeatRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetUpgradeRequest) of message GetUpgradeRequest does not match the default value (GetUpgrade)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/GetUpgrade", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebServiceRequest))]
        ServiceReference.GetUpgradeResponse GetUpgrade(ServiceReference.GetUpgradeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/GetUpgrade", ReplyAction="*")]
        System.Threading.Tasks.Task<ServiceReference.GetUpgradeResponse> GetUpgradeAsync(ServiceReference.GetUpgradeRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (ReportTaskResultRequest) of message ReportTaskResultRequest does not match the default value (ReportTaskResult)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/ReportTaskResult", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebServiceRequest))]
        ServiceReference.ReportTaskResultResponse ReportTaskResult(ServiceReference.ReportTaskResultRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/ReportTaskResult", ReplyAction="*")]
        System.Threading.Tasks.Task<ServiceReference.ReportTaskResultResponse> ReportTaskResultAsync(ServiceReference.ReportTaskResultRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetTasksRequest) of message GetTasksRequest1 does not match the default value (GetTasks)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/GetTasks", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebServiceRequest))]
        ServiceReference.GetTasksResponse1 GetTasks(ServiceReference.GetTasksRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/GetTasks", ReplyAction="*")]
        System.Threading.Tasks.Task<ServiceReference.GetTasksResponse1> GetTasksAsync(ServiceReference.GetTasksRequest1 request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetTasksAndHighAccuracyModulesRequest) of message GetTasksAndHighAccuracyModulesRequest1 does not match the default value (GetTasksAndHighAccuracyModules)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/GetTasksAndHighAccuracyModules", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebServiceRequest))]
        ServiceReference.GetTasksAndHighAccuracyModulesResponse1 GetTasksAndHighAccuracyModules(ServiceReference.GetTasksAndHighAccuracyModulesRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/GetTasksAndHighAccuracyModules", ReplyAction="*")]
        System.Threading.Tasks.Task<ServiceReference.GetTasksAndHighAccuracyModulesResponse1> GetTasksAndHighAccuracyModulesAsync(ServiceReference.GetTasksAndHighAccuracyModulesRequest1 request);
        
        // CODEGEN: Generating message contract since the wrapper name (ReportTaskStopResultRequest) of message ReportTaskStopResultRequest does not match the default value (ReportTaskStopResult)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/ReportTaskStopResult", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebServiceRequest))]
        ServiceReference.ReportTaskStopResultResponse ReportTaskStopResult(ServiceReference.ReportTaskStopResultRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/ReportTaskStopResult", ReplyAction="*")]
        System.Threading.Tasks.Task<ServiceReference.ReportTaskStopResultResponse> ReportTaskStopResultAsync(ServiceReference.ReportTaskStopResultRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (SynchronizeEngineRequest) of message SynchronizeEngineRequest does not match the default value (SynchronizeEngine)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/SynchronizeEngine", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebServiceRequest))]
        ServiceReference.SynchronizeEngineResponse1 SynchronizeEngine(ServiceReference.SynchronizeEngineRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/SynchronizeEngine", ReplyAction="*")]
        System.Threading.Tasks.Task<ServiceReference.SynchronizeEngineResponse1> SynchronizeEngineAsync(ServiceReference.SynchronizeEngineRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (SynchronizeModulesRequest) of message SynchronizeModulesRequest does not match the default value (SynchronizeModules)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/SynchronizeModules", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebServiceRequest))]
        ServiceReference.SynchronizeModulesResponse1 SynchronizeModules(ServiceReference.SynchronizeModulesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/SynchronizeModules", ReplyAction="*")]
        System.Threading.Tasks.Task<ServiceReference.SynchronizeModulesResponse1> SynchronizeModulesAsync(ServiceReference.SynchronizeModulesRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (ReportDeinstallationRequest) of message ReportDeinstallationRequest does not match the default value (ReportDeinstallation)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/ReportDeinstallation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebServiceRequest))]
        ServiceReference.ReportDeinstallationResponse ReportDeinstallation(ServiceReference.ReportDeinstallationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/ReportDeinstallation", ReplyAction="*")]
        System.Threading.Tasks.Task<ServiceReference.ReportDeinstallationResponse> ReportDeinstallationAsync(ServiceReference.ReportDeinstallationRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetMyIPRequest) of message GetMyIPRequest does not match the default value (GetMyIP)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/GetMyIP", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebServiceRequest))]
        ServiceReference.GetMyIPResponse GetMyIP(ServiceReference.GetMyIPRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/GetMyIP", ReplyAction="*")]
        System.Threading.Tasks.Task<ServiceReference.GetMyIPResponse> GetMyIPAsync(ServiceReference.GetMyIPRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetServerTimeRequest) of message GetServerTimeRequest does not match the default value (GetServerTime)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/GetServerTime", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebServiceRequest))]
        ServiceReference.GetServerTimeResponse GetServerTime(ServiceReference.GetServerTimeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/GetServerTime", ReplyAction="*")]
        System.Threading.Tasks.Task<ServiceReference.GetServerTimeResponse> GetServerTimeAsync(ServiceReference.GetServerTimeRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (ReportInstallationStageRequest) of message ReportInstallationStageRequest does not match the default value (ReportInstallationStage)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/ReportInstallationStage", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebServiceRequest))]
        ServiceReference.ReportInstallationStageResponse ReportInstallationStage(ServiceReference.ReportInstallationStageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/ReportInstallationStage", ReplyAction="*")]
        System.Threading.Tasks.Task<ServiceReference.ReportInstallationStageResponse> ReportInstallationStageAsync(ServiceReference.ReportInstallationStageRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (ReportNewModulesVersionRequest) of message ReportNewModulesVersionRequest does not match the default value (ReportNewModulesVersion)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/ReportNewModulesVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebServiceRequest))]
        ServiceReference.ReportNewModulesVersionResponse ReportNewModulesVersion(ServiceReference.ReportNewModulesVersionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/ReportNewModulesVersion", ReplyAction="*")]
        System.Threading.Tasks.Task<ServiceReference.ReportNewModulesVersionResponse> ReportNewModulesVersionAsync(ServiceReference.ReportNewModulesVersionRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (ReportNewEngineFilesVersionRequest) of message ReportNewEngineFilesVersionRequest1 does not match the default value (ReportNewEngineFilesVersion)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/ReportNewEngineFilesVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebServiceRequest))]
        ServiceReference.ReportNewEngineFilesVersionResponse ReportNewEngineFilesVersion(ServiceReference.ReportNewEngineFilesVersionRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/ReportNewEngineFilesVersion", ReplyAction="*")]
        System.Threading.Tasks.Task<ServiceReference.ReportNewEngineFilesVersionResponse> ReportNewEngineFilesVersionAsync(ServiceReference.ReportNewEngineFilesVersionRequest1 request);
        
        // CODEGEN: Generating message contract since the wrapper name (ReportBootstrapperVersionRequest) of message ReportBootstrapperVersionRequest1 does not match the default value (ReportBootstrapperVersion)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/ReportBootstrapperVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebServiceRequest))]
        ServiceReference.ReportBootstrapperVersionResponse ReportBootstrapperVersion(ServiceReference.ReportBootstrapperVersionRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/ReportBootstrapperVersion", ReplyAction="*")]
        System.Threading.Tasks.Task<ServiceReference.ReportBootstrapperVersionResponse> ReportBootstrapperVersionAsync(ServiceReference.ReportBootstrapperVersionRequest1 request);
        
        // CODEGEN: Generating message contract since the wrapper name (SendQueueReportTaskResultRequest) of message SendQueueReportTaskResultRequest does not match the default value (SendQueueReportTaskResult)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/SendQueueReportTaskResult", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebServiceRequest))]
        ServiceReference.SendQueueReportTaskResultResponse SendQueueReportTaskResult(ServiceReference.SendQueueReportTaskResultRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/SendQueueReportTaskResult", ReplyAction="*")]
        System.Threading.Tasks.Task<ServiceReference.SendQueueReportTaskResultResponse> SendQueueReportTaskResultAsync(ServiceReference.SendQueueReportTaskResultRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (SendQueueReportTaskStopResultRequest) of message SendQueueReportTaskStopResultRequest does not match the default value (SendQueueReportTaskStopResult)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/SendQueueReportTaskStopResult", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebServiceRequest))]
        ServiceReference.SendQueueReportTaskStopResultResponse SendQueueReportTaskStopResult(ServiceReference.SendQueueReportTaskStopResultRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/SendQueueReportTaskStopResult", ReplyAction="*")]
        System.Threading.Tasks.Task<ServiceReference.SendQueueReportTaskStopResultResponse> SendQueueReportTaskStopResultAsync(ServiceReference.SendQueueReportTaskStopResultRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetPowershellScriptRequest) of message GetPowershellScriptRequest does not match the default value (GetPowershellScript)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/GetPowershellScript", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebServiceRequest))]
        ServiceReference.GetPowershellScriptResponse GetPowershellScript(ServiceReference.GetPowershellScriptRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/GetPowershellScript", ReplyAction="*")]
        System.Threading.Tasks.Task<ServiceReference.GetPowershellScriptResponse> GetPowershellScriptAsync(ServiceReference.GetPowershellScriptRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDefragProductListRequest) of message GetDefragProductListRequest does not match the default value (GetDefragProductList)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/GetDefragProductList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebServiceRequest))]
        ServiceReference.GetDefragProductListResponse GetDefragProductList(ServiceReference.GetDefragProductListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.melsara.com/GetDefragProductList", ReplyAction="*")]
        System.Threading.Tasks.Task<ServiceReference.GetDefragProductListResponse> GetDefragProductListAsync(ServiceReference.GetDefragProductListRequest request);
    }
}
