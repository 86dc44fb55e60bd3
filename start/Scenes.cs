// Which scripts each scene name creates (scenes themselves are not written): "object path:script type",
// or the script type alone for an object named after it. Found from what the scripts load.
using UnityEngine;

public static class CScenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("start", "logicRoot:logoState", "prironorApi:CPriroNorApi");
        EngineHost.RegisterScene("login", "CLogin");
        EngineHost.RegisterScene("loading", "CLoadingWatch");
    }
}
