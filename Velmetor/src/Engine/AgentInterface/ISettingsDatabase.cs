/*
 * Stores and fetches custom string values under string keys.
 */
namespace Velmetor.Engine.AgentInterface {

    public interface ISettingsDatabase
    {
        void SetCustomData(string key, string value);

        string GetCustomData(string key);
    }

}
