/*
 * A workspace whose layout is a single rectangle covering the whole 1000 by 1000 layout space. It
 * holds one BraraFenViewItemPlugin view item, so the workspace shows only the call handler's main
 * view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using VideoOS.Platform.Client;

namespace BraraFen.Client
{
    /// <summary>
    /// A workspace whose layout holds one call handler view item.
    /// </summary>
    public class BraraFenWorkSpacePlugin : WorkSpacePlugin
    {
        public override Guid Id => BraraFenDefinition.BraraFenWorkSpacePluginId;

        public override string Name => "Call Handler";

        public override void Init()
        {
            ViewAndLayoutItem.Layout = new[] { new Rectangle(0, 0, 1000, 1000) };
            ViewAndLayoutItem.Name = Name;
            // Index 0 is the layout's only rectangle, and the empty dictionary gives the view item
            // no properties.
            ViewAndLayoutItem.InsertViewItemPlugin(0, new BraraFenViewItemPlugin(), new Dictionary<string, string>());
        }

        public override void Close() { }
    }
}
