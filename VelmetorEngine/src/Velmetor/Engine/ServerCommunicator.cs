/*
 * Talks to the server's SOAP web service for this computer and stamps every request with the
 * configured credential and computer identifiers plus the host name. Heartbeats and the fetch of
 * open tasks run synchronously on the caller's thread and turn a failed or missing reply into an
 * exception. Task results and task stop results are instead appended to two queues. Each queue is
 * drained by its own background thread, which retries an item until the server accepts it. Start
 * must run before queued items are sent, and Stop signals both threads and waits for them to end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Threading;
using Velmetor.SharedTools;
using Velmetor.Utils;
using Velmetor.Utils.Registry;
using Velmetor.Engine.ServiceReference;

namespace Velmetor.Engine
{
    public class ServerCommunicator
    {
        #region fields

        /// <summary>
        /// The two queues are independent, so a backlog of task results never holds up stop
        /// results, and the reverse.
        /// </summary>
        private QueueTaskStopResult queueTaskStopResult;
        private QueueTaskResult queueTaskResult;

        /// <summary>
        /// Messages shorter than this many characters are sent uncompressed.
        /// </summary>
        private const int MAX_UNCOMPRESSED_MESSAGE_LENGTH = 512;

        /// <summary>
        /// Makes concurrent callers of SendTaskResult take turns on the shared TaskResultCache.
        /// </summary>
        private readonly object lockTaskResultCache = new object();

        #endregion

        #region constructors

        public ServerCommunicator()
        {
            queueTaskStopResult = new QueueTaskStopResult(this, "TaskStopResult");
            queueTaskResult = new QueueTaskResult(this, "TaskResult");
        }

        #endregion

        #region outModules

        /// <summary>
        /// Starts one worker thread per queue. Items added before this call wait in their list
        /// until then.
        /// </summary>
        public void Start()
        {
            queueTaskStopResult.Start();
            queueTaskResult.Start();
        }

        /// <summary>
        /// Stops the stop-result queue first, then the task-result queue. Each call blocks until
        /// its thread has finished any send in progress.
        /// </summary>
        public void Stop()
        {
            queueTaskStopResult.Stop();
            queueTaskResult.Stop();
        }

        /// <summary>
        /// A new client is built for every call, so callers and the worker threads never share a
        /// client instance. Each caller aborts its client when the call is done: Abort never
        /// throws, and a plain HTTP call holds no session that Close would end.
        /// </summary>
        private WebServiceSoapClient GetWebService()
        {
            var result = new WebServiceSoapClient(WebServiceSoapClient.EndpointConfiguration.WebServiceSoap, SettingsClass.WebServiceUrl);
            // Replaces the configured binding with HTTPS transport security, so every call goes
            // over TLS to the URL from the settings.
            result.Endpoint.Binding = new BasicHttpsBinding(BasicHttpsSecurityMode.Transport);
            return result;
        }

        public bool SendHeartbeat(HeartbeatType type, BasicComputerInfos basicComputerInfos = null)
        {
            // The computer data may be null, as for a Shutdown heartbeat.
            return _SendHeartbeat(type, basicComputerInfos);
        }

        /// <summary>
        /// The result is true or an exception is thrown: a nonzero return code or a missing reply
        /// never comes back as false, so callers must catch rather than test the result.
        /// </summary>
        private bool _SendHeartbeat(HeartbeatType type, BasicComputerInfos basicComputerInfos)
        {
            var heartbeat = new Heartbeat
                                {
                                    Authentication = new ClientAuthentication
                                                         {
                                                             CredentialIdentifier = SettingsClass.CredentialIdentifier,
                                                             ComputerIdentifier = SettingsClass.ComputerIdentifier,
                                                             ComputerName = Dns.GetHostName()
                                                         },
                                    Type = type,
                                    BasicComputerInfo = basicComputerInfos
                                };

            if (Logger.IsDebugEnabled())
                Logger.Debug(heartbeat);

            var service = GetWebService();
            ReportHeartbeatResponse response;
            try
            {
                // The client version travels with every request, next to the payload.
                response = service.ReportHeartbeat(new ReportHeartbeatRequest { clientVersion = Constants.Version.ToString(), heartbeat = heartbeat });
            }
            finally
            {
                // Runs even when the call throws, so the client is released before the exception
                // propagates.
                service.Abort();
            }

            // A null response and a response with a null result are treated alike.
            if (response != null && response.ReportHeartbeatResult != null)
            {
                if (response.ReportHeartbeatResult.ReturnCode == 0)
                {
                    if (Logger.IsDebugEnabled())
                        Logger.Debug("ReportHeartbeat ReturnCode: {0}{1}ReturnMessage: {2}", response.ReportHeartbeatResult.ReturnCode, Environment.NewLine, response.ReportHeartbeatResult.ReturnMessage);
                    return true;
                }
                else
                {
                    string message = string.Format("ReportHeartbeat ReturnCode: {0}{1}ReturnMessage: {2}", response.ReportHeartbeatResult.ReturnCode, Environment.NewLine, response.ReportHeartbeatResult.ReturnMessage);
                    Logger.Error(message);
                    throw new Exception(message);
                }
            }
            else
            {
                Logger.Fatal("ReportHeartbeat (Start) response: null");
                throw new Exception("ReportHeartbeat (Start) response: null");
            }
        }

        public bool GetOpenTasksAndHighAccuracyModules(bool onlyTaskTypeOnStart, out List<Task> taskList, out List<Guid> highAccuracyModuleList)
        {
            return _GetOpenTasksAndHighAccuracyModules(onlyTaskTypeOnStart, out taskList, out highAccuracyModuleList);
        }

        /// <summary>
        /// Returns true when either list is non-empty, for example true for 2 tasks and 0 modules,
        /// and false for two empty lists. On any failure it throws instead.
        /// </summary>
        private bool _GetOpenTasksAndHighAccuracyModules(bool onlyTaskTypeOnStart, out List<Task> taskList, out List<Guid> highAccuracyModuleList)
        {
            var request = new GetTasksAndHighAccuracyModulesRequest
                              {
                                  Authentication = new ClientAuthentication
                                                       {
                                                           CredentialIdentifier = SettingsClass.CredentialIdentifier,
                                                           ComputerIdentifier = SettingsClass.ComputerIdentifier,
                                                           ComputerName = Dns.GetHostName()
                                                       },
                                  OnlyOnStartTasks = onlyTaskTypeOnStart
                              };

            var service = GetWebService();
            GetTasksAndHighAccuracyModulesResponse1 response;
            try
            {
                response = service.GetTasksAndHighAccuracyModules(new GetTasksAndHighAccuracyModulesRequest1 { clientVersion = Constants.Version.ToString(), request = request });
            }
            finally
            {
                service.Abort();
            }

            if (response != null && response.GetTasksAndHighAccuracyModulesResult != null)
            {
                if (response.GetTasksAndHighAccuracyModulesResult.ReturnCode == 0)
                {
                    // Both arrays are copied into new lists, so the caller can change them without
                    // touching the response.
                    taskList = response.GetTasksAndHighAccuracyModulesResult.OpenTasks.ToList();
                    highAccuracyModuleList = response.GetTasksAndHighAccuracyModulesResult.HighAccuracyModules.ToList();

                    if (Logger.IsInfoEnabled())
                        if (taskList.Count > 0 || highAccuracyModuleList.Count > 0)
                            Logger.Info("GetOpenTasksAndHighAccuracyModules returned {0}{1} Tasks{0}{2} HighAccuracyModules{0}{0}{3}", Environment.NewLine, taskList.Count, highAccuracyModuleList.Count, Serialization.SerializeObjectToJSON(response));

                    return taskList.Count > 0 || highAccuracyModuleList.Count > 0;
                }
                else
                {
                    string message = string.Format("GetOpenTask ReturnCode: {0}{1}ReturnMessage: {2}", response.GetTasksAndHighAccuracyModulesResult.ReturnCode, Environment.NewLine, response.GetTasksAndHighAccuracyModulesResult.ReturnMessage);
                    // Unlike the heartbeat path, this error is not logged here and is left to the
                    // caller.
                    throw new Exception(message);
                }
            }
            else
            {
                throw new Exception("GetOpenTasks response: null");
            }
        }

        public void SendTaskStopResult(TYPE taskType, int taskId, bool success, string message)
        {
            _SendTaskStopResult(taskType, taskId, success, message);
        }

        /// <summary>
        /// Does not contact the server: the result is queued and the call returns at once.
        /// </summary>
        private void _SendTaskStopResult(TYPE taskType, int taskId, bool success, string message)
        {
            TaskStopResult taskStopResult = new TaskStopResult
                                                {
                                                    Authentication = new ClientAuthentication
                                                                         {
                                                                             CredentialIdentifier = SettingsClass.CredentialIdentifier,
                                                                             ComputerIdentifier = SettingsClass.ComputerIdentifier,
                                                                             ComputerName = Dns.GetHostName()
                                                                         },
                                                    TaskType = taskType,
                                                    TaskId = taskId,
                                                    Success = success,
                                                    Message = message
                                                };

            if (Logger.IsDebugEnabled())
                Logger.Debug(taskStopResult);

            // The queue thread keeps retrying this item until the server answers with ReturnCode
            // 0.
            queueTaskStopResult.AddToQueue(taskStopResult);
        }

        public void SendTaskResult(Guid moduleIdentifier, string moduleVersion, TYPE taskType, int taskId, string message)
        {
            _SendTaskResult(moduleIdentifier, moduleVersion, taskType, taskId, message);
        }

        /// <summary>
        /// The message must not be null, since it is normalized before anything else. The method
        /// returns without queuing when the cache reports that nothing needs to be sent.
        /// </summary>
        private void _SendTaskResult(Guid moduleIdentifier, string moduleVersion, TYPE taskType, int taskId, string message)
        {
            // Turning Windows line endings into \n before hashing gives the same text the same
            // hash, whatever line endings the module produced.
            message = message.Replace("\r\n", "\n");

            // A fresh identifier is drawn for every call, so repeated sends of the same text are
            // still distinct messages.
            var messageIdentifier = Guid.NewGuid();
            // The hash covers the full normalized text before any compression, not the part that
            // is actually sent. An unchanged result that the server is not waiting for is not sent.
            string hash;
            bool notModified;
            string diffBaseHash;
            lock (lockTaskResultCache)
            {
                // The cache may replace message through ref. It supplies the hash, the
                // not-modified flag and the diff base hash that go into the result below.
                if (TaskResultCache.GetInstance().Cache(taskId, ref message, out hash, out notModified, out diffBaseHash))
                    return;
            }

            var taskResult = new TaskResult
                {
                    Authentication = new ClientAuthentication
                        {
                            CredentialIdentifier = SettingsClass.CredentialIdentifier,
                            ComputerIdentifier = SettingsClass.ComputerIdentifier,
                            ComputerName = Dns.GetHostName()
                        },
                    ModuleIdentifier = moduleIdentifier,
                    TaskType = taskType,
                    TaskId = taskId,
                    ModuleVersion = moduleVersion,
                    MessageIdentifier = messageIdentifier,
                    MessageHash = hash,
                    NotModified = notModified,
                    DiffBaseHash = diffBaseHash
                };

            if (Logger.IsDebugEnabled())
            {
                // For this one module identifier, the debug line leaves out the message text.
                if (moduleIdentifier == new Guid("df8a863d-8e1c-481d-94b6-f279c525fcda"))
                {
                    Logger.Debug(string.Format("TaskType: {1}{0}TaskId: {2}{0}TaskMessage: CACHING NOT IMPLEMENTED{0}MessageHash: {3}{0}NotModified: {4}{0}DiffBaseHash: {5}{0}", Environment.NewLine, taskType, taskId, hash, notModified, diffBaseHash));
                }
                else
                {
                    Logger.Debug(string.Format("TaskType: {1}{0}TaskId: {2}{0}TaskMessage: {3}{0}MessageHash: {4}{0}NotModified: {5}{0}DiffBaseHash: {6}{0}", Environment.NewLine, taskType, taskId, message, hash, notModified, diffBaseHash));
                }
            }

            // The whole message is always sent as part 1. A message that is empty or only
            // whitespace is sent as 0 parts with an empty text.
            taskResult.NumberOfMessagePart = 1;

            if (string.IsNullOrWhiteSpace(message))
            {
                taskResult.TotalNumberOfMessageParts = 0;
                taskResult.MessagePart = string.Empty;
                taskResult.IsMessageCompressed = false;
            }
            else
            {
                taskResult.TotalNumberOfMessageParts = 1;
                // Example: a 300-character text is sent as it is, while a 2000-character text that
                // compresses to 600 characters is sent compressed with the flag set.
                taskResult.MessagePart = CompressMessageIfTooLarge(message, out bool isMessageCompressed);
                taskResult.IsMessageCompressed = isMessageCompressed;
            }

            // Queuing wakes the worker thread, which sends items in the order they were added.
            queueTaskResult.AddToQueue(taskResult);
        }

        public void SendErrorToServer(string message)
        {
            _SendErrorToServer(Guid.Empty.ToString(), message);
        }

        public void SendErrorToServer(string moduleIdentifier, string message)
        {
            _SendErrorToServer(moduleIdentifier, message);
        }

        /// <summary>
        /// Returns at once when the SendErrorsToServer setting is off. An exception while reading
        /// the setting is logged and not rethrown, so reporting an error never raises a new one.
        /// </summary>
        private void _SendErrorToServer(string moduleIdentifier, string message)
        {
            try
            {
                if (!SettingsClass.SendErrorsToServer)
                    return;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion

        #region private

        /// <summary>
        /// Returns the text unchanged with compressed set to false unless compression makes it
        /// strictly shorter.
        /// </summary>
        private static string CompressMessageIfTooLarge(string message, out bool compressed)
        {
            compressed = false;

            // Example: with the limit of 512, a 511-character message is returned without any
            // attempt to compress it.
            if (message.Length < ServerCommunicator.MAX_UNCOMPRESSED_MESSAGE_LENGTH)
            {
                // Don't try compressing small messages, as this may run into trouble with a small extra header and similar.
                return message;
            }

            string compressedMessage = Zip.CompressString(message);

            // Compression wasn't useful => don't compress.
            if (compressedMessage.Length >= message.Length)
            {
                return message;
            }

            compressed = true;

            return compressedMessage;
        }

        #endregion

        #region SubClasses

        /// <summary>
        /// Holds items of type T in a list guarded by lockQueue and sends them one at a time from a
        /// single worker thread. A subclass supplies TryToSend, and an item leaves the list only
        /// after TryToSend returns true.
        /// </summary>
        private abstract class SendQueue<T>
        {
            #region fields

            protected readonly string nameForLog;
            protected readonly ServerCommunicator serverCommunicator;

            private Thread threadCheckQueue;
            private readonly object lockQueue = new object();
            private bool stopQueue = false;
            /// <summary>
            /// The worker wakes at least every 30 seconds, so a failed send is retried even when
            /// nothing new is queued.
            /// </summary>
            private const int checkQueueTimeout = 30000;
            private readonly List<T> listQueue = new List<T>();
            /// <summary>
            /// Auto-reset: several Set calls before the worker waits collapse into one wake-up. One
            /// wake-up is enough because the worker drains the whole list each time.
            /// </summary>
            private readonly EventWaitHandle eventQueue = new EventWaitHandle(false, EventResetMode.AutoReset);

            #endregion

            public SendQueue(ServerCommunicator serverCommunicator, string nameForLog)
            {
                this.serverCommunicator = serverCommunicator;
                this.nameForLog = nameForLog;
            }

            #region inModules

            public void Start()
            {
                threadCheckQueue = new Thread(CheckQueue);
                threadCheckQueue.Start();
            }

            public void Stop()
            {
                // Without a prior Start there is no thread to stop.
                if (threadCheckQueue == null)
                    return;

                lock (lockQueue)
                {
                    // The signal wakes the worker at once instead of after the timeout.
                    stopQueue = true;
                    eventQueue.Set();
                }

                // Blocks until the worker has returned, which may include finishing a web call in
                // progress.
                threadCheckQueue.Join();
            }

            public void AddToQueue(T newItem)
            {
                lock (lockQueue)
                {
                    listQueue.Add(newItem);
                    eventQueue.Set();
                }
            }

            #endregion

            #region private

            private void CheckQueue()
            {

                for (; ; )
                {
                    // The wait ends on a signal or after the timeout. Its result is not checked,
                    // so both cases drain the queue the same way.
                    eventQueue.WaitOne(checkQueueTimeout);
                    // The stop flag is checked only here, between drains, so a drain in progress
                    // runs to its end first. Items still in the list are then left unsent.
                    if (stopQueue)
                        return;

                    for (; ; )
                    {
                        T queueItem;

                        lock (lockQueue)
                        {
                            // Looks at the oldest item without removing it. An empty list yields
                            // null and ends this drain.
                            queueItem = listQueue.FirstOrDefault();
                            if (queueItem is null)
                            {
                                break;
                            }
                        }
                        // The send runs outside the lock, so AddToQueue can keep adding while a
                        // web call is in progress.
                        bool success = TryToSend(queueItem);
                        if (!success)
                        {
                            // On failure the item stays first in the list and the drain stops.
                            // Later items wait behind it until the next wake-up, which keeps the
                            // original order.
                            break;
                        }

                        // Runs once for each item the server accepted, before that item leaves the
                        // list.
                        SupportTag.AddMessage();

                        lock (lockQueue)
                        {
                            // An item is removed only after success. Only this worker removes
                            // items, so the first item is still the one just sent.
                            listQueue.Remove(queueItem);
                        }
                    }
                }
            }

            protected abstract bool TryToSend(T queueItem);

            #endregion
        }

        private class QueueTaskStopResult : SendQueue<TaskStopResult>
        {
            public QueueTaskStopResult(ServerCommunicator serverCommunicator, string nameForLog) : base(serverCommunicator, nameForLog)
            {
            }

            #region private

            /// <summary>
            /// Returns false, which keeps the item queued for retry, when the call throws, the
            /// result is null or the ReturnCode is nonzero. The last two cases are also reported
            /// through SendErrorToServer.
            /// </summary>
            protected override bool TryToSend(TaskStopResult taskStopResult)
            {
                var service = serverCommunicator.GetWebService();
                WebServiceResponseWithActionCode response;

                try
                {
                    response = service.ReportTaskStopResult(new ReportTaskStopResultRequest { clientVersion = Constants.Version.ToString(), result = taskStopResult }).ReportTaskStopResultResult;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    Logger.Debug(Serialization.SerializeObjectToJSON(taskStopResult));
                    return false;
                }
                finally
                {
                    // Runs both after a successful call and after the catch that returns false.
                    service.Abort();
                }
                if (response == null)
                {
                    Logger.Fatal("response: null");
                    serverCommunicator.SendErrorToServer("SendTaskStopResult response: null");
                    return false;
                }

                string message = string.Format("ReportTaskStopResult ReturnCode: {0}{1}ReturnMessage: {2}", response.ReturnCode, Environment.NewLine, response.ReturnMessage);
                if (response.ReturnCode != 0)
                {
                    Logger.Error(message);
                    serverCommunicator.SendErrorToServer(message);
                    return false;
                }
                else
                {
                    if (Logger.IsDebugEnabled())
                    {
                        Logger.Debug(message);
                    }
                    // Sendung OK:
                    return true;
                }
            }

            #endregion
        }

        private class QueueTaskResult : SendQueue<TaskResult>
        {
            public QueueTaskResult(ServerCommunicator serverCommunicator, string nameForLog) : base(serverCommunicator, nameForLog)
            {
            }

            #region private

            /// <summary>
            /// Same retry rule as for stop results, except that a nonzero ReturnCode is only
            /// logged. Any reply with ReturnCode 0 counts as delivered.
            /// </summary>
            protected override bool TryToSend(TaskResult taskResult)
            {
                var service = serverCommunicator.GetWebService();
                ServiceReference.WebServiceResponseWithActionCode response;

                try
                {
                    response = service.ReportTaskResult(new ReportTaskResultRequest { clientVersion = Constants.Version.ToString(), taskResult = taskResult }).ReportTaskResultResult;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    Logger.Debug(Serialization.SerializeObjectToJSON(taskResult));
                    return false;
                }
                finally
                {
                    service.Abort();
                }
                if (response == null)
                {
                    Logger.Fatal("response: null");
                    serverCommunicator.SendErrorToServer("SendTaskResult response: null");
                    return false;
                }

                // The part numbers come from the queued item, so the log shows 1/1 for a normal
                // message and 1/0 for a blank one.
                string message = string.Format("ReportTaskResult {1}/{2} ReturnCode: {3}{0}ActionCode: {4}{0}ReturnMessage: {5}", Environment.NewLine, taskResult.NumberOfMessagePart, taskResult.TotalNumberOfMessageParts, response.ReturnCode, response.ActionCode, response.ReturnMessage);
                if (response.ReturnCode != 0)
                {
                    Logger.Error(message);
                    return false;
                }
                else
                {
                    if (Logger.IsDebugEnabled())
                    {
                        Logger.Debug(message);
                    }

                    // The action code affects only logging: DropThisMessage and unknown codes
                    // still return true, so the item is removed from the queue either way.
                    switch (response.ActionCode)
                    {
                        case ActionCodeType.None:
                            break;

                        case ActionCodeType.DropThisMessage:
                            if (Logger.IsDebugEnabled())
                            {
                                Logger.Debug("DropMessage");
                            }
                            break;

                        default:
                            if (Logger.IsWarningEnabled())
                            {
                                Logger.Warning("unknown ActionCode {0}", response.ActionCode);
                            }
                            break;
                    }

                    // Sendung OK:
                    return true;
                }
            }

            #endregion
        }

        #endregion
    }
}
