/*
 * Module contract: it is initialized with engine services and identity, given tasks to run or stop
 * by id and XML text, and finally unloaded.
 */
using System;
using Velmetor.Engine;

namespace Velmetor.Module {
	
	public interface IModuleInterface : IDisposable
	{
		string Identifier { get; }

		string Version { get; }

		string Name { get; }

		string SupportTag { get; }

		void Initialize(IAgentInterface AgentInterface, string identifier, string name, string version);

		bool IsInitialized { get; }

		bool Run(int taskId, string taskAsXml);

		bool Stop(int taskId, string taskAsXml);

		void Unload();

		void SetHighAccuracy();        
	}
}
