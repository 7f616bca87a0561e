using System;
using System.Drawing;
using VideoOS.Platform.Client;

namespace BraraFen.Client
{
    /// <summary>
    /// A view layout with one view item area.
    /// </summary>
    public class BraraFenViewLayout : ViewLayout
    {
        public override Guid Id => BraraFenDefinition.BraraFenViewLayoutId;

        public override string DisplayName => "Call Handler";

        public override Rectangle[] Rectangles => new[] { new Rectangle(0, 0, 1000, 1000) };
    }
}
