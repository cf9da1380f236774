/*
 * Start/stop contract for an engine; EngineBase implements it as a remotable object.
 */
using System;

namespace Velmetor.EngineBase;

public interface IEngine
{
    void Start(Action<string>? trustFileAction, bool engineTrusted, bool bootstrapperTrusted);
    void Stop(bool sendShutdown = true);
}
