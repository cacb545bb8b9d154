/*
 * Describes one device protocol revision as a set of Modbus holding-register requests for a device
 * and its tools. It builds them in two parallel forms. The first is descriptor fields made from
 * ModbusRegisterEx, each with a register number, read and write function codes and, for some, a
 * register count; some also carry ReadDone hooks that reshape a reply or GetWriteData hooks that
 * pack values. The second is Request properties whose lambdas call ModbusClient directly, at the
 * tool's RegisterOffset OR-ed with a base register. BindSettings attaches the descriptor fields to
 * a device's and an AirTool's setting slots, while FindAsync, SwitchAsync, ReturnToFactoryAsync
 * and SaveParameterAsync drive those descriptors against a session and slave address. Field and
 * property initializers run per instance, so each requester owns its own descriptor objects.
 */
using System;
using System.Text;
using Beldebex.Machine.Tools;
using Beldebex.Communication.Sessions;
using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Machine;
using Beldebex.Communication.Protocol;
using System.Threading.Tasks;

namespace Beldebex.Machine.Requesters
{
	/// <summary>
	///  <version>V0.4</version>
	/// </summary>
	public class RequesterV0_4 : IRequester
	{
		/// <summary>
		/// Protocol revision string reported by this requester, a constant "0.4" independent of any
		/// device reply.
		/// </summary>
		public string Version
		{
			get
			{
				return "0.4";
			}
		}

		/// <summary>
		/// Write-only descriptor: the read code is null, so only function 06 on register 1 applies;
		/// ReturnToFactoryAsync writes 0xFF00 through it.
		/// </summary>
		public Request ReturnToFactoryReq = new ModbusRegisterEx(
			"恢复出厂",
			1,
			null,
			ModbusCode.WriteSingleReg06,
			1);

		/// <summary>
		/// Register 2 with read 03 and write 06; SwitchAsync writes 1 or 0 here. ToolSwitchReq
		/// below targets the same register and is the one bound to tools and used by FindAsync.
		/// </summary>
		public Request SwitchReq = new ModbusRegisterEx(
			"开关",
			2,
			ModbusCode.ReadHoldRegs03,
			ModbusCode.WriteSingleReg06,
			1);

		/// <summary>
		///  型号
		/// </summary>
		public Request ModelReq = new ModbusRegisterEx(
			"型号",
			82,
			ModbusCode.ReadHoldRegs03,
			null)
		{
			ReadDone = delegate (ITool tool, object response)
			{
				// ReadDone rewrites a numeric model register into its decimal text so callers get
				// a string-like payload. Example: U16Data 1203 becomes "1203", four bytes, and the
				// new response reports length 4 with the original address and function code.
				ModbusResponse resp;
				resp = response as ModbusResponse;
				if (resp?.ReadResp != null)
				{
					byte[] newData;
					newData = Encoding.Default.GetBytes(string.Format("{0}", resp.ReadResp.U16Data));

					return new ModbusResponse(resp.Addr, resp.Code, (byte)newData.Length, newData);

				}
				// Without a read payload this hook yields null rather than passing the original
				// response through.
				return null;
			}
		};

		/// <summary>
		///  软件版本
		/// </summary>
		public Request SoftwareVersionReq = new ModbusRegisterEx(
			"软件版本",
			83,
			ModbusCode.ReadHoldRegs03,
			null)
		{
			ReadDone = delegate (ITool tool, object response)
			{
				// Same reshaping as the model hook but prefixed with "V": U16Data 12 becomes
				// "V12", three bytes.
				ModbusResponse resp;
				resp = response as ModbusResponse;
				if (resp?.ReadResp != null)
				{
					byte[] newData;
					newData = Encoding.Default.GetBytes(string.Format("V{0}", resp.ReadResp.U16Data));

					return new ModbusResponse(resp.Addr, resp.Code, (byte)newData.Length, newData);

				}
				// On a missing read payload the original response, possibly null, is returned
				// unchanged.
				return resp;
			}
		};

		/// <summary>
		///  语言
		/// </summary>
		public Request LanguageReq = new ModbusRegisterEx(
			"语言",
			48,
			ModbusCode.ReadHoldRegs03,
			ModbusCode.WriteSingleReg06);

		/// <summary>
		///  单位
		/// </summary>
		public Request UnitReq = new ModbusRegisterEx(
			"温度",
			45,
			ModbusCode.ReadHoldRegs03,
			ModbusCode.WriteSingleReg06);

		/// <summary>
		///  密码
		/// </summary>
		public Request PasswordReq = new ModbusRegisterEx(
			"密码",
			44,
			ModbusCode.ReadHoldRegs03,
			ModbusCode.WriteSingleReg06);

		/// <summary>
		///  地址
		/// </summary>
		public Request AddressReq = new ModbusRegisterEx(
			"地址",
			81,
			null,
			ModbusCode.WriteSingleReg06);

		/// <summary>
		///  界面
		/// </summary>
		public Request UiPageReq = new ModbusRegisterEx(
			"UI界面",
			49,
			ModbusCode.ReadHoldRegs03,
			ModbusCode.WriteSingleReg06);

		public Request SoundStateReq = new ModbusRegisterEx(
			"讯响",
			49,
			ModbusCode.ReadHoldRegs03,
			ModbusCode.WriteSingleReg06);

		/// <summary>
		/// Reads the same register as ModelReq but reinterprets the reply as a tool-type table
		/// instead of text.
		/// </summary>
		public Request ToolTypesReq = new ModbusRegisterEx(
			"工具类型",
			82,
			ModbusCode.ReadHoldRegs03,
			null)
		{
			ReadDone = delegate (ITool tool, object response)
			{
				ModbusResponse resp;
				resp = response as ModbusResponse;
				// All three conditions must hold; a null response or a response without read data
				// falls through and is returned as is.
				if (resp != null
					&& resp.ReadResp != null
					&& _IsKnewModel(resp.ReadResp.U16Data))
				{
					byte[] data;
					// Fixed six-byte replacement payload; its length, 6, becomes the response
					// length byte.
					data = new byte[] { 1, 0, 0, 0, 0, 0 };

					return new ModbusResponse(resp.Addr, resp.Code, (byte)data.Length, data);
				}
				return resp;
			}
		};

		public Request ToolSwitchReq = new ModbusRegisterEx(
			"开关",
			2,
			ModbusCode.ReadHoldRegs03,
			ModbusCode.WriteSingleReg06);

		/// <summary>
		/// Single-register setpoints at 34, 33 and 35, readable with 03 and writable with 06;
		/// BindSettings attaches them to an AirTool's SetTemp, SetAirLevel and SetWorkTime slots.
		/// </summary>
		public Request SetTempReq = new ModbusRegisterEx(
			"设定温度",
			34,
			ModbusCode.ReadHoldRegs03,
			ModbusCode.WriteSingleReg06);

		public Request SetAirLevelReq = new ModbusRegisterEx(
			"设定风量",
			33,
			ModbusCode.ReadHoldRegs03,
			ModbusCode.WriteSingleReg06);

		public Request SetWorkTimeReq = new ModbusRegisterEx(
			"设定工作时间",
			35,
			ModbusCode.ReadHoldRegs03,
			ModbusCode.WriteSingleReg06);

		/// <summary>
		/// User temperature compensation at register 50 and the parameter lock at register 46, both
		/// bound to AirTool slots in BindSettings.
		/// </summary>
		public Request UserCompensateTempReq = new ModbusRegisterEx(
			"用户补偿温度",
			50,
			ModbusCode.ReadHoldRegs03,
			ModbusCode.WriteSingleReg06);

		public Request ParamLockReq = new ModbusRegisterEx(
			"参数锁",
			46,
			ModbusCode.ReadHoldRegs03,
			ModbusCode.WriteSingleReg06);

		/// <summary>
		/// Write-only save register 80; SaveParameterAsync writes to it twice in sequence.
		/// </summary>
		public Request ParamSaveReq = new ModbusRegisterEx(
			"参数保存",
			80,
			null,
			ModbusCode.WriteSingleReg06);

		/// <summary>
		/// Three registers starting at 38, written together with function 10. GetWriteData turns
		/// the caller's three-value array into the six bytes that function expects.
		/// </summary>
		public Request Quick1Req = new ModbusRegisterEx(
			"快捷1",
			38,
			ModbusCode.ReadHoldRegs03,
			ModbusCode.WriteMultipleRegs10,
			3)
		{
			GetWriteData = GetWriteDataForQuick
		};

		public Request Quick2Req = new ModbusRegisterEx(
			"快捷2",
			39,
			ModbusCode.ReadHoldRegs03,
			ModbusCode.WriteMultipleRegs10,
			3)
		{
			GetWriteData = GetWriteDataForQuick
		};

		public Request Quick3Req = new ModbusRegisterEx(
			"快捷3",
			40,
			ModbusCode.ReadHoldRegs03,
			ModbusCode.WriteMultipleRegs10,
			3)
		{
			GetWriteData = GetWriteDataForQuick
		};

		/// <summary>
		///  实时温度风量工作时间
		/// </summary>
		public Request RealTempLevelWorkTimeReq = new ModbusRegisterEx(
			"实际温度风量工作时间",
			17,
			ModbusCode.ReadHoldRegs03,
			null,
			3);

		/// <summary>
		///  报错代码
		/// </summary>
		public Request ErrorInfoReq = new ModbusRegisterEx(
			"报错信息",
			19,
			ModbusCode.ReadHoldRegs03,
			null,
			1);

		/// <summary>
		/// Suction pen state on register 3, one register, read with 03 and written with 06.
		/// </summary>
		public Request SuctionPenStateReq = new ModbusRegisterEx(
			"吸笔状态",
			3,
			ModbusCode.ReadHoldRegs03,
			ModbusCode.WriteSingleReg06,
			1);

		/// <summary>
		///  曲线
		/// </summary>
		public Request WorkProfileIdReq = new ModbusRegisterEx(
			"工作曲线",
			257,
			ModbusCode.ReadHoldRegs03,
			ModbusCode.WriteSingleReg06,
			1);

		/// <summary>
		/// Block of 16 + 6 + 3 + 3 = 28 registers from 258; since each Modbus register holds two
		/// bytes, a full read or write spans 56 bytes.
		/// </summary>
		public Request ProfileParamReq = new ModbusRegisterEx(
			"曲线参数",
			258,
			ModbusCode.ReadHoldRegs03,
			ModbusCode.WriteMultipleRegs10,
			16 + 6 + 3 + 3);

		/// <summary>
		///  协议版本
		/// </summary>
		public Request ProtocolVersionReq = new ModbusRegisterEx(
			"协议版本",
			257,
			ModbusCode.None,
			null)
		{
			ReadDone = delegate (ITool tool, object response) 
			{
				// Ignores the incoming response and builds one from the owning device's address, a
				// function code of None and a fixed two-byte payload. The address object must box
				// an int, or the unboxing cast throws.
				return new ModbusResponse(
					(byte)(int)tool.OnwerDevice.Address.Value,
					(byte)ModbusCode.None,
					(byte)2/*len*/,
					new byte[] { 0x00, 0x01 });
			}
		};

		/// <summary>
		/// Packs the first three entries of an object array into six big-endian bytes, high byte
		/// first. Example: {350, 2, 60} gives 0x01 0x5E, 0x00 0x02, 0x00 0x3C. A non-array input
		/// leaves values null and throws; entries must be boxed ints; values over 65535 lose their
		/// top bits, so 70000 (0x11170) packs as 0x11 0x70.
		/// </summary>
		private static object GetWriteDataForQuick(ITool tool, object data)
		{
			object[] values;
			byte[] newData;

			values = data as object[];
			newData = new byte[6];

			int i;
			for (i = 0; i < 3; i++)
			{
				newData[i * 2] = (byte)((int)values[i] >> 8);
				newData[i * 2 + 1] = (byte)((int)values[i]);
			}

			return newData;
		}

		#region Sync Read/Write
		/// <summary>
		/// Blocking counterpart of the model read: one register at the offset OR-ed with 82, then
		/// the same decimal-text reshaping as ModelReq.
		/// </summary>
		private static ModbusResponse ReadModel(ISession session, byte address, ushort reisterOffset)
		{
			ModbusResponse resp;
			// OR equals addition only while the offset's low bits are clear: offset 0x0100 gives
			// 0x0152, but offset 2 gives 82 again, since 2 | 82 = 82.
			resp = ModbusClient.ReadHoldRegs03(session, address, (ushort)(reisterOffset | 82), 1);
			if (resp?.ReadResp != null)
			{
				byte[] newData;
				newData = Encoding.Default.GetBytes(string.Format("{0}", resp.ReadResp.U16Data));

				return new ModbusResponse(resp.Addr, resp.Code, (byte)newData.Length, newData);
			}
			return resp;
		}

		/// <summary>
		/// Awaitable form of ReadModel with identical addressing and reshaping.
		/// </summary>
		private static async Task<ModbusResponse> ReadModelAsync(ISession session, byte address, ushort reisterOffset)
		{
			ModbusResponse resp;
			resp = await ModbusClient.ReadHoldRegs03Async(session, address, (ushort)(reisterOffset | 82), 1);
			if (resp?.ReadResp != null)
			{
				byte[] newData;
				newData = Encoding.Default.GetBytes(string.Format("{0}", resp.ReadResp.U16Data));

				return new ModbusResponse(resp.Addr, resp.Code, (byte)newData.Length, newData);
			}
			return resp;
		}
		
		/// <summary>
		/// Reads the switch register, offset OR 2, one register, with no reshaping.
		/// </summary>
		private static ModbusResponse ReadToolSwitch(ISession session, byte address, ushort reisterOffset)
		{
			return ModbusClient.ReadHoldRegs03(session, address, (ushort)(reisterOffset | 2), 1);
		}

		private static async Task<ModbusResponse> ReadToolSwitchAsync(ISession session, byte address, ushort reisterOffset)
		{
			return await ModbusClient.ReadHoldRegs03Async(session, address, (ushort)(reisterOffset | 2), 1);
		}
		#endregion

		#region Special Request
		/// <summary>
		/// The read lambda returns the task from ReadToolSwitchAsync directly instead of awaiting
		/// it. The write lambda unboxes the value as int and truncates it to ushort, so 70000
		/// becomes 4464.
		/// </summary>
		public Request ToolSwitch { get; private set; } = new Request(
			tool =>
			{
				return ReadToolSwitchAsync(tool.OnwerDevice.Session, (byte)(int)tool.OnwerDevice.Address.Value, tool.RegisterOffset);
			},
			(tool, value) =>
			{
				return ModbusClient.WriteSingleReg06Async(tool.OnwerDevice.Session, (byte)(int)tool.OnwerDevice.Address.Value, (ushort)(tool.RegisterOffset | 2), (ushort)(int)value);
			});

		/// <summary>
		/// Read-only: the write delegate is null, and the read runs ReadModel synchronously on the
		/// caller's thread.
		/// </summary>
		public Request Model { get; private set; } = new Request(
			tool =>
			{
				return ReadModel(tool.OnwerDevice.Session, (byte)(int)tool.OnwerDevice.Address.Value, tool.RegisterOffset);
			},
			null);

		/// <summary>
		/// Inline async version of the SoftwareVersionReq hook: reads offset OR 83 and returns "V"
		/// plus the number as bytes, or the raw response when no read data came back.
		/// </summary>
		public Request SoftwareVersion { get; private set; } = new Request(
			async tool =>
			{
				ModbusResponse resp;
				resp = await ModbusClient.ReadHoldRegs03Async(tool.OnwerDevice.Session, (byte)(int)tool.OnwerDevice.Address.Value, (ushort)(tool.RegisterOffset | 83), 1);
				if (resp?.ReadResp != null)
				{
					byte[] newData;
					newData = Encoding.Default.GetBytes(string.Format("V{0}", resp.ReadResp.U16Data));

					return new ModbusResponse(resp.Addr, resp.Code, (byte)newData.Length, newData);

				}
				return resp;
			},
			null);

		/// <summary>
		/// Each of the following read/write properties repeats one pattern: read one register with
		/// 03 and write one with 06 at offset OR base. The slave address comes from unboxing
		/// Address.Value as int and truncating to byte, so 300 becomes 44.
		/// </summary>
		public Request Language { get; private set; } = new Request(
			async tool =>
			{
				return await ModbusClient.ReadHoldRegs03Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 48),
					1);
			},
			async (tool, value) =>
			{
				return await ModbusClient.WriteSingleReg06Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 48),
					(ushort)(int)value);
			});
		public Request Unit { get; private set; } = new Request(
			async tool =>
			{
				return await ModbusClient.ReadHoldRegs03Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 45),
					1);
			},
			async (tool, value) =>
			{
				return await ModbusClient.WriteSingleReg06Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 45),
					(ushort)(int)value);
			});
		public Request Password { get; private set; } = new Request(
			async tool =>
			{
				return await ModbusClient.ReadHoldRegs03Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 44),
					1);
			},
			async (tool, value) =>
			{
				return await ModbusClient.WriteSingleReg06Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 44),
					(ushort)(int)value);
			});
		/// <summary>
		/// Write-only: the read delegate is null, and writes go to offset OR 81 using the device's
		/// current address.
		/// </summary>
		public Request Address { get; private set; } = new Request(
			null,
			async (tool, value) =>
			{
				return await ModbusClient.WriteSingleReg06Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 81),
					(ushort)(int)value);
			});
		public Request UiPage { get; private set; } = new Request(
			async tool =>
			{
				return await ModbusClient.ReadHoldRegs03Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 49),
					1);
			},
			async (tool, value) =>
			{
				return await ModbusClient.WriteSingleReg06Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 49),
					(ushort)(int)value);
			});
		public Request SoundState { get; private set; } = new Request(
			async tool =>
			{
				return await ModbusClient.ReadHoldRegs03Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 49),
					1);
			},
			async (tool, value) =>
			{
				return await ModbusClient.WriteSingleReg06Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 49),
					(ushort)(int)value);
			});
		/// <summary>
		/// Same substitution as ToolTypesReq, but reading the register itself through ModbusClient.
		/// </summary>
		public Request ToolTypes { get; private set; } = new Request(
			async tool =>
			{
				ModbusResponse resp;
				resp = await ModbusClient.ReadHoldRegs03Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 82),
					1);
				if (resp != null
					&& resp.ReadResp != null
					&& _IsKnewModel(resp.ReadResp.U16Data))
				{
					byte[] data;
					data = new byte[] { 1, 0, 0, 0, 0, 0 };

					return new ModbusResponse(resp.Addr, resp.Code, (byte)data.Length, data);
				}
				return resp;
			},
			null);
		public Request SetTemp { get; private set; } = new Request(
			async tool =>
			{
				return await ModbusClient.ReadHoldRegs03Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 34),
					1);
			},
			async (tool, value) =>
			{
				return await ModbusClient.WriteSingleReg06Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 34),
					(ushort)(int)value);
			});
		public Request SetAirLevel { get; private set; } = new Request(
			async tool =>
			{
				return await ModbusClient.ReadHoldRegs03Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 33),
					1);
			},
			async (tool, value) =>
			{
				return await ModbusClient.WriteSingleReg06Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 33),
					(ushort)(int)value);
			});
		public Request SetWorkTime { get; private set; } = new Request(
			async tool =>
			{
				return await ModbusClient.ReadHoldRegs03Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 35),
					1);
			},
			async (tool, value) =>
			{
				return await ModbusClient.WriteSingleReg06Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 35),
					(ushort)(int)value);
			});
		public Request CompensateTemp { get; private set; } = new Request(
			async tool =>
			{
				return await ModbusClient.ReadHoldRegs03Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 50),
					1);
			},
			async (tool, value) =>
			{
				return await ModbusClient.WriteSingleReg06Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 50),
					(ushort)(int)value);
			});
		public Request ParamLock { get; private set; } = new Request(
			async tool =>
			{
				return await ModbusClient.ReadHoldRegs03Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 46),
					1);
			},
			async (tool, value) =>
			{
				return await ModbusClient.WriteSingleReg06Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 46),
					(ushort)(int)value);
			});
		/// <summary>
		/// Write-only save trigger at offset OR 80; the value must be a boxed int.
		/// </summary>
		public Request ParamSave { get; private set; } = new Request(
			null,
			async (tool, value) =>
			{
				return await ModbusClient.WriteSingleReg06Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 80),
					(ushort)(int)value);
			});
		/// <summary>
		/// Reads three registers from offset OR 38 and writes three with function 10; _QuickToBytes
		/// supplies the six bytes, so the value must be an array of at least three boxed ints.
		/// </summary>
		public Request Quick1 { get; private set; } = new Request(
			async tool =>
			{
				return await ModbusClient.ReadHoldRegs03Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 38),
					3);
			},
			async (tool, value) =>
			{
				return await ModbusClient.WriteMultipleRegs10Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 38),
					3,
					_QuickToBytes(value));
			});
		public Request Quick2 { get; private set; } = new Request(
			async tool =>
			{
				return await ModbusClient.ReadHoldRegs03Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 39),
					3);
			},
			async (tool, value) =>
			{
				return await ModbusClient.WriteMultipleRegs10Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 39),
					3,
					_QuickToBytes(value));
			});
		public Request Quick3 { get; private set; } = new Request(
			async tool =>
			{
				return await ModbusClient.ReadHoldRegs03Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 40),
					3);
			},
			async (tool, value) =>
			{
				return await ModbusClient.WriteMultipleRegs10Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 40),
					3,
					_QuickToBytes(value));
			});
		/// <summary>
		/// Read-only block of three registers from offset OR 17; AirTool's Temp slot is bound to
		/// the matching descriptor RealTempLevelWorkTimeReq.
		/// </summary>
		public Request RealtimeTempLevelTime { get; private set; } = new Request(
			async tool =>
			{
				return await ModbusClient.ReadHoldRegs03Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 17),
					3);
			},
			null);
		/// <summary>
		/// Read-only error register at offset OR 19, one register.
		/// </summary>
		public Request ErrorInfo { get; private set; } = new Request(
			async tool =>
			{
				return await ModbusClient.ReadHoldRegs03Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 19),
					1);
			},
			null);
		public Request SuctionPenState { get; private set; } = new Request(
			async tool =>
			{
				return await ModbusClient.ReadHoldRegs03Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 3),
					1);
			},
			async (tool, value) =>
			{
				return await ModbusClient.WriteSingleReg06Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 3),
					(ushort)(int)value);
			});
		/// <summary>
		/// Active profile index at offset OR 257, read with 03 and written with 06.
		/// </summary>
		public Request WorkProfileId { get; private set; } = new Request(
			async tool =>
			{
				return await ModbusClient.ReadHoldRegs03Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 257),
					1);
			},
			async (tool, value) =>
			{
				return await ModbusClient.WriteSingleReg06Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 257),
					(ushort)(int)value);
			});
		/// <summary>
		/// The write casts the value straight to byte[], so any other type throws
		/// InvalidCastException; the register count stays 28 whatever the array length.
		/// </summary>
		public Request ProfileParam { get; private set; } = new Request(
			async tool =>
			{
				return await ModbusClient.ReadHoldRegs03Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 258),
					16 + 6 + 3 + 3);
			},
			async (tool, value) =>
			{
				return await ModbusClient.WriteMultipleRegs10Async(
					tool.OnwerDevice.Session,
					(byte)(int)tool.OnwerDevice.Address.Value,
					(ushort)(tool.RegisterOffset | 258),
					16 + 6 + 3 + 3,
					(byte[])value);
			});

		/// <summary>
		/// Builds its reply synchronously from the device address and a fixed two-byte payload,
		/// without touching the session.
		/// </summary>
		public Request ProtocolVersion { get; private set; } = new Request(
			tool =>
			{
				return new ModbusResponse(
					(byte)(int)tool.OnwerDevice.Address.Value,
					(byte)ModbusCode.None,
					(byte)2/*len*/,
					new byte[] { 0x00, 0x01 });
			},
			null);

		public Request StandbyTemp { get; private set; }
		public Request SleepTemp { get; private set; }
		public Request StandbyTime { get; private set; }
		public Request SleepTime { get; private set; }
		public Request HighTempMode { get; private set; }
		public Request AlarmTemp { get; private set; }
		public Request TotalWorkTime { get; private set; }
		public Request TotalErrorCount { get; private set; }
		public Request EsdState { get; private set; }
		public Request WorkState { get; private set; }
		#endregion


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

		public ModbusResponse ReturnToFactory(IDevice device)
		{
			return null;
		}

		public ModbusResponse Switch(IDevice device, bool open)
		{
			return null;
		}

		public ModbusResponse SaveParameter(IDevice device)
		{
			return null;
		}

		#region Sync Test Connection
		/// <summary>
		/// Probes a slave in two steps: reads the switch register, and only when that yields read
		/// data reads the model register. It returns the model reply's Data bytes, or null if
		/// either read gives no response or no read data.
		/// </summary>
		public async Task<byte[]> FindAsync(ISession session, byte address)
		{
			ModbusResponse resp;
			resp = await ToolSwitchReq.ReadAsync(session, (int)address);
			if (resp != null && resp.ReadResp != null)
			{
				resp = await ModelReq.ReadAsync(session, (int)address);
				if (resp != null && resp.ReadResp != null)
				{
					return resp.ReadResp.Data;
				}
			}

			return null;
		}

		public async Task<int?> TryReadVesionAsync(ISession session, byte address)
		{
			await TaskEx.Delay(0);
			return null;
		}

		#region 恢复出厂
		/// <summary>
		/// Writes 0xFF00 to register 1 through the write-only ReturnToFactoryReq and returns the
		/// device's reply.
		/// </summary>
		public async Task<ModbusResponse> ReturnToFactoryAsync(IDevice device)
		{
			return await ReturnToFactoryReq.WriteAsync(device.Session, device.Address.Value, 0xFF00);
		}
		#endregion

		#region 开关机
		/// <summary>
		/// Maps the flag to 1 for on and 0 for off and writes it to register 2 via SwitchReq.
		/// </summary>
		public async Task<ModbusResponse> SwitchAsync(IDevice device, bool open)
		{
			return await SwitchReq.WriteAsync(
				device.Session,
				device.Address.Value,
				open ? 1 : 0);
		}
		#endregion

		#region 参数保存
		public async Task<ModbusResponse> SaveParameterAsync(IDevice device)
		{
			ModbusResponse resp;

			// Saving is a two-step write: 1 first, then 2. The second write runs only if the first
			// was echoed. Otherwise the first response, possibly null, is returned unchanged.
			resp = await ParamSaveReq.WriteAsync(
				device.Session,
				device.Address.Value,
				1);
			if (resp?.WriteResp != null)
			{
				// 再保存一次
				resp = await ParamSaveReq.WriteAsync(
					device.Session,
					device.Address.Value,
					2);
			}

			return resp;
		}
		#endregion

		#region Widget
		public ushort GetRegisterOffset(int channelNo, ToolType toolType = ToolType.Unknow)
		{
			return 0;
		}
		public ushort GetRegister(int channelNo, ushort registerBase, ToolType toolType = ToolType.Unknow)
		{
			return 0;
		}
		#endregion

		/// <summary>
		/// Attaches the device-level descriptors to the device's setting slots; each call
		/// overwrites whatever Request each slot held before.
		/// </summary>
		public void BindSettings(IDevice device)
		{
			device.Model.Request = ModelReq;
			device.SoftwareVersion.Request = SoftwareVersionReq;
			device.Language.Request = LanguageReq;
			device.Unit.Request = UnitReq;
			device.Address.Request = AddressReq;
			device.UiPage.Request = UiPageReq;
			device.ToolTypes.Request = ToolTypesReq;
			device.ProtocolVersion.Request = ProtocolVersionReq;
		}

		/// <summary>
		/// Only an AirTool gets bindings; any other tool is left untouched. Its temperature slot
		/// gets the three-register real-time block, and the quick slots get the packed
		/// three-register descriptors.
		/// </summary>
		public void BindSettings(ITool tool)
		{
			if (tool is AirTool)
			{
				AirTool airTool;
				airTool = tool as AirTool;

				airTool.Temp.Request = RealTempLevelWorkTimeReq;
				airTool.SetTemp.Request = SetTempReq;
				airTool.SetAirLevel.Request = SetAirLevelReq;
				airTool.SetWorkTime.Request = SetWorkTimeReq;
				airTool.Switch.Request = ToolSwitchReq;
				airTool.SuctionPenSwitch.Request = SuctionPenStateReq;
				airTool.QuickTemp1.Request = Quick1Req;
				airTool.QuickTemp2.Request = Quick2Req;
				airTool.QuickTemp3.Request = Quick3Req;
				airTool.CompensateTemp.Request = UserCompensateTempReq;
				airTool.ParameterLock.Request = ParamLockReq;
				airTool.WorkProfileId.Request = WorkProfileIdReq;
				airTool.ProfileParam.Request = ProfileParamReq;
				airTool.Error.Request = ErrorInfoReq;
			}
		}

		/// <summary>
		/// Same big-endian packing as GetWriteDataForQuick, used by the Quick properties. The two
		/// must stay in step so both request forms write identical bytes: {350, 2, 60} becomes 01
		/// 5E 00 02 00 3C.
		/// </summary>
		private static byte[] _QuickToBytes(object value)
		{
			object[] values;
			byte[] newData;

			values = value as object[];
			newData = new byte[6];

			int i;
			for (i = 0; i < 3; i++)
			{
				newData[i * 2] = (byte)((int)values[i] >> 8);
				newData[i * 2 + 1] = (byte)((int)values[i]);
			}

			return newData;
		}

		private static bool _IsKnewModel(int model)
		{
			return true;
		}
		#endregion

	}
}
