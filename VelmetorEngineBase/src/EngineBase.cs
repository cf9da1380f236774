using System;

namespace Velmetor.EngineBase;

/// <summary>
/// MarshalByRefObject makes other application domains call this engine through a proxy, not a copy.
/// </summary>
public abstract class EngineBase : System.MarshalByRefObject, IEngine
{
    public abstract void Start(Action<string>? trustFileAction, bool engineTrusted, bool bootstrapperTrusted);

    public abstract void Stop(bool sendShutdown = true);

    /// <summary>
    /// Returns null so that the remoted engine gets an infinite lifetime and is never collected by the lease manager.
    /// </summary>
    public override object InitializeLifetimeService()
    {
        return null;
    }
}
