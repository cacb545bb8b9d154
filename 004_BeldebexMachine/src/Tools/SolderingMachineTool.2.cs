using System;

namespace Beldebex.Machine.Tools
{
    /// <summary>
    /// All behaviour comes from SolderTool; only the reported tool type differs.
    /// </summary>
    public class SolderingMachineTool : SolderTool
    {
        public override ToolType Type { get { return ToolType.SingleAxisSolderingMachine; } }

        public SolderingMachineTool(IDevice device) : base(device)
        {
        }
    }
}
