/*
 * Describes one device protocol as Modbus register descriptors and binds them to device and tool
 * settings. BindSettings copies references to the public Request fields into each device or air
 * tool setting. Every object bound through one requester instance therefore shares the same
 * Request objects. Some descriptors reshape the raw read in a ReadDone callback before returning
 * it. The async methods chain reads or writes: a handler-state probe before the model read, and a
 * first save write before a second.
 */
using System;
using System.Threading.Tasks;
using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Communication.Sessions;
using Beldebex.Machine.Tools;
using Extention;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

namespace Beldebex.Machine.Requesters
{
	public class RequesterV0_3 : IRequester
	{
		public string Version
		{
			get { return "0.3"; }
		}

		/// <summary>
		/// Sets the Request of each device-level setting to a descriptor from this class, so later
		/// reads and writes of that setting go to the register the descriptor names.
		/// </summary>
		public void BindSettings(IDevice device)
		{
			device.Model.Request = this.ModelReq;
			device.SoftwareVersion.Request = this.SoftwareVersionReq;
			device.Language.Request = this.LanguageReq;
			device.Unit.Request = this.UnitReq;
			device.Address.Request = this.AddressReq;
			device.UiPage.Request = this.UiPageReq;
			device.ToolTypes.Request = this.ToolTypesReq;
			device.ProtocolVersion.Request = this.ProtocolVersionReq;
		}

		public void BindSettings(ITool tool)
		{
			// Only AirTool instances receive bindings; any other ITool passed in keeps whatever
			// Request its settings already had.
			if (tool is AirTool)
			{
				var airTool = tool as AirTool;
				airTool.Temp.Request = this.RealTempReq;
				airTool.AirLevel.Request = this.RealAirLevelReq;
				airTool.SetTemp.Request = this.SetTempReq;
				airTool.SetAirLevel.Request = this.SetAirLevelReq;
				airTool.SetWorkTime.Request = this.SetWorkTimeReq;
				airTool.Switch.Request = this.ToolSwitchReq;
				airTool.SuctionPenSwitch.Request = this.SuctionPenStateReq;
				airTool.QuickTemp1.Request = this.Quick1TempReq;
				airTool.QuickAirLevel1.Request = this.Quick1AirLevelReq;
				airTool.QuickTemp2.Request = this.Quick2TempReq;
				airTool.QuickAirLevel2.Request = this.Quick2AirLevelReq;
				airTool.QuickTemp3.Request = this.Quick3TempReq;
				airTool.QuickAirLevel3.Request = this.Quick3AirLevelReq;
				airTool.CompensateTemp.Request = this.UserCompensateTempReq;
				airTool.ParameterLock.Request = this.ParamLockReq;
				airTool.WorkProfileId.Request = this.WorkProfileIdReq;
				airTool.ProfileParam.Request = this.ProfileParamReq;
				airTool.Error.Request = this.ErrorInfoReq;
			}
		}

		public ushort GetRegisterOffset(int channelNo, ToolType toolType = ToolType.Unknow)
		{
			return 0;
		}

		public ushort GetRegister(int channelNo, ushort registerBase,
			ToolType toolType = ToolType.Unknow)
		{
			return 0;
		}

		public bool Find(ISession session, byte address, out byte[] model)
		{
			model = null;
			return false;
		}

		public bool TryReadVesion(ISession session, byte address, out int version)
		{
			version = 0;
			return false;
		}

		// 恢复出厂
		public ModbusResponse ReturnToFactory(IDevice device)
		{
			return null;
		}

		// 切换
		public ModbusResponse Switch(IDevice device, bool open)
		{
			return null;
		}

		// 保存
		public ModbusResponse SaveParameter(IDevice device)
		{
			/* 先ram后rom */
			var ram_resp = ModbusClient.WriteSingleReg06(device.Session, (byte)(int)device.Address.Value, 80, 1, 300, 2);
			// A null response, or one without a write part, is returned at once, so the second
			// write (value 2) is sent only after the first write (value 1) to register 80 came
			// back with a write response.
			if (ram_resp?.WriteResp == null) return ram_resp;
			return ModbusClient.WriteSingleReg06(device.Session, (byte)(int)device.Address.Value, 80, 2, 300, 2);
		}

		private static bool _IsKnewModel(int model)
		{
			return true;
		}

		/// <summary>
		/// Each descriptor takes a label, a register address, a read function code, a write
		/// function code and a count. A null code leaves that direction unset, so this register
		/// gets only a write code.
		/// </summary>
		public Request ReturnToFactoryReq = new ModbusRegisterEx("恢复出厂", 0x01, null, ModbusCode.WriteSingleReg06, 1);

		public Request SwitchReq = new ModbusRegisterEx("开关", 0x02, null, ModbusCode.WriteSingleReg06, 1);

		public Request HandlerButtonStateReq = new ModbusRegisterEx("手柄状态", 0x4, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

		/// <summary>
		/// ReadDone replaces the raw register with the decimal text of its 16-bit value. A value of
		/// 1234 becomes the characters "1234", and the new response carries those bytes with a
		/// length byte of 4.
		/// </summary>
		public Request ModelReq = new ModbusRegisterEx("型号", 0x52, ModbusCode.ReadHoldRegs03, null, 1)
		{
			ReadDone = (tool, response) =>
			{
				var resp = response as ModbusResponse;
				// A missing response or one without a read part is handed back unchanged, so the
				// caller still sees the failure instead of a converted value.
				if (resp?.ReadResp == null) return resp;

				var idConv = System.Text.Encoding.Default.GetBytes($"{resp.ReadResp.U16Data}");
				return new ModbusResponse(resp.Addr, resp.Code, (byte)idConv.Length, idConv);
			}
		};

		/// <summary>
		/// Same conversion as ModelReq but prefixed with "V", so a register value of 5 becomes the
		/// two bytes of "V5".
		/// </summary>
		public Request SoftwareVersionReq = new ModbusRegisterEx("软件版本", 0x53, ModbusCode.ReadHoldRegs03, null, 1)
		{
			ReadDone = (tool, response) =>
			{
				var resp = response as ModbusResponse;
				if (resp?.ReadResp == null) return resp;

				var verConv = System.Text.Encoding.Default.GetBytes($"V{resp.ReadResp.U16Data}");
				return new ModbusResponse(resp.Addr, resp.Code, (byte)verConv.Length, verConv);
			}
		};

		public Request LanguageReq = new ModbusRegisterEx("语言", 0x30, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

		public Request UnitReq = new ModbusRegisterEx("单位", 0x2d, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

		public Request PasswordReq = new ModbusRegisterEx("密码", 0x2c, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

		public Request AddressReq = new ModbusRegisterEx("地址", 0x51, null, ModbusCode.WriteSingleReg06, 1);

		public Request UiPageReq = new ModbusRegisterEx("UI界面", 0x31, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

		// 查询工具类型
		public Request ToolTypesReq = new ModbusRegisterEx("工具型号", 0x52, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1)
		{
			// <修改 型号 支持多工具> 开机返回型号时设置为对应的多工具值
			ReadDone = (tool, response) =>
			{
				var resp = response as ModbusResponse;
				if (resp?.ReadResp == null) return resp;

				// _IsKnewModel returns true for every input, so any successful read of register
				// 0x52 is replaced by the six-byte array below, whose first byte is 0x01 and the
				// rest zero.
				if (_IsKnewModel(resp.ReadResp.U16Data))
				{
					// 获取第一个位置的设备型号, 软件版本等信息
					var toolTypes = new byte[] { 0x01, 0x00, 0x00, 0x00, 0x00, 0x00 };
					return new ModbusResponse(resp.Addr, resp.Code, (byte)toolTypes.Length, toolTypes);
				}
				return resp;
			}
		};

		/// <summary>
		/// Uses the same register 0x02 as SwitchReq but also allows reading; BindSettings binds
		/// this one to the air tool's Switch setting.
		/// </summary>
		public Request ToolSwitchReq = new ModbusRegisterEx("开关", 0x02, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

		public Request SetAirLevelReq = new ModbusRegisterEx("设定风量", 0x21, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

		public Request SetTempReq = new ModbusRegisterEx("设定温度", 0x22, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

		public Request UserCompensateTempReq = new ModbusRegisterEx("用户补偿温度", 0x32, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

		public Request ParamLockReq = new ModbusRegisterEx("参数锁", 0x2e, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

		public Request ParamSaveReq = new ModbusRegisterEx("参数保存", 0x50, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);


		public Request Quick1AirLevelReq = new ModbusRegisterEx("快捷1风量", 0x23, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

		public Request Quick1TempReq = new ModbusRegisterEx("快捷1温度", 0x24, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

		public Request Quick2AirLevelReq = new ModbusRegisterEx("快捷2风量", 0x25, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

		public Request Quick2TempReq = new ModbusRegisterEx("快捷2温度", 0x26, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

		public Request Quick3AirLevelReq = new ModbusRegisterEx("快捷3风量", 0x27, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

		public Request Quick3TempReq = new ModbusRegisterEx("快捷3温度", 0x28, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

		public Request SetWorkTimeReq = new ModbusRegisterEx("设定工作时间", 0x2b, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

		public Request RealAirLevelReq = new ModbusRegisterEx("实际风量", 0x11, ModbusCode.ReadHoldRegs03, null, 1);

		public Request RealTempReq = new ModbusRegisterEx("实际温度", 0x12, ModbusCode.ReadHoldRegs03, null, 1);

		public Request ErrorInfoReq = new ModbusRegisterEx("报错信息", 0x13, ModbusCode.ReadHoldRegs03, null, 1);

		public Request WorkStateReq = new ModbusRegisterEx("工作状态", 0x13, ModbusCode.ReadHoldRegs03, null, 1);

		public Request SuctionPenStateReq = new ModbusRegisterEx("吸笔状态", 0x03, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1); // 吸笔特有

		public Request WorkProfileIdReq = new ModbusRegisterEx("吸笔状态", 0x0101, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1); // 吸笔特有

		/// <summary>
		/// One request covers 7 * 4 = 28 consecutive registers from 0x0102; it reads them with
		/// function 03 and writes them together with the multi-register function 10.
		/// </summary>
		public Request ProfileParamReq = new ModbusRegisterEx("曲线参数", 0x0102, ModbusCode.ReadHoldRegs03, ModbusCode.WriteMultipleRegs10, 7 * 4); // 吸笔特有

		/// <summary>
		/// The read code is ModbusCode.None and ReadDone ignores the incoming response. It always
		/// builds a reply addressed to the tool's owner device, with code None and a two-byte
		/// all-zero payload.
		/// </summary>
		public Request ProtocolVersionReq = new ModbusRegisterEx("吸笔状态", 0x0101, ModbusCode.None, null, 3)
		{
			ReadDone = (tool, response) =>
			{ // 新的都放在一个地方
				return new ModbusResponse(
					(byte)(int)tool.OnwerDevice.Address.Value,
					(byte)ModbusCode.None,
					0x02,
					new byte[0x02]);
			}
		};

		/// <summary>
		/// Returns null unless both reads succeed. The model register is read only after the
		/// handler-state register at 0x4 answers with a read part.
		/// </summary>
		public async Task<byte[]> FindAsync(ISession session, byte address)
		{

			// 银枪一定
			var handlerResp = await HandlerButtonStateReq.ReadAsync(session, (int)address);
			if (handlerResp != null && handlerResp.ReadResp != null)
			{
				var resp = await ModelReq.ReadAsync(session, (int)address);
				if (resp != null && resp.ReadResp != null)
					return resp.ReadResp.Data;
			}
			return null;
		}

		public async Task<int?> TryReadVesionAsync(ISession session, byte address)
		{
			await TaskEx.Delay(0);
			return null;
		}

		public async Task<ModbusResponse> ReturnToFactoryAsync(IDevice device)
		{
			// Writes 0xff00 to register 0x01 on the device's session and address.
			return await ReturnToFactoryReq.WriteAsync(device.Session, device.Address.Value, 0xff00);
		}

		public async Task<ModbusResponse> SwitchAsync(IDevice device, bool open)
		{
			// open sends 0xff00 and closed sends 0x0000, both to register 0x02.
			return await SwitchReq.WriteAsync(device.Session, device.Address.Value, open ? 0xff00 : 0x0000);
		}

		/// <summary>
		/// Async form of SaveParameter: two writes to ParamSaveReq at register 0x50 (decimal 80),
		/// first value 1 and then value 2.
		/// </summary>
		public async Task<ModbusResponse> SaveParameterAsync(IDevice device)
		{
			/* 先ram后rom */
			var ram_resp = await ParamSaveReq.WriteAsync(device.Session, device.Address.Value, 1);
			// Stops after the first write when it yields no write response, so value 2 is never
			// sent if value 1 was not acknowledged.
			if (ram_resp?.WriteResp == null) return ram_resp;
			return await ParamSaveReq.WriteAsync(device.Session, device.Address.Value, 2);
		}
	}
}
