using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Background;

namespace BraraFen.Background
{
    /// <summary>
    /// Starts the call handler core when the Smart Client starts, so that calls pop up from then on.
    /// Init runs on the thread that calls it, since the popup window is created there.
    /// </summary>
    public class BraraFenBackgroundPlugin : BackgroundPlugin
    {
        public override Guid Id => BraraFenDefinition.BraraFenBackgroundPlugin;

        public override string Name => "Selrevel Call Handler Background";

        public override List<EnvironmentType> TargetEnvironments => new List<EnvironmentType> { EnvironmentType.SmartClient };

        public override void Init()
        {
            // The stored configuration is read by the first use of the core, so the database must exist first.
            CoreHandler.Context.InitializeDatabase();
            _ = CoreHandler.Core;
        }

        public override void Close() { }
    }
}
