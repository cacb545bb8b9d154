/*
 * Reuses every SolderTool behavior unchanged and only reports its type as
 * SingleAxisSolderingMachine.
 */
using System;
using Beldebex.Language;
using Beldebex.Machine.Devices;
using Beldebex.Machine.Settings;

namespace Beldebex.Machine.Tools
{
    /// <summary>
    /// 焊料机工具
    /// </summary>
    public class SolderingMachineTool : SolderTool
    {
        public override ToolType Type => ToolType.SingleAxisSolderingMachine;

        public SolderingMachineTool(IDevice device) : base(device)
        {
        }
    }
}
