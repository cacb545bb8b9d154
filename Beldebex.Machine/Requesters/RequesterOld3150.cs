/*
 * Maps a soldering station's settings and readings onto Modbus coils, holding registers and input
 * registers, and attaches converters that reshape write values and responses for some of them.
 * BindSettings hands these request objects to device-level properties and, for SolderTool
 * instances only, to tool-level properties. Find and FindAsync detect the device by reading input
 * registers. Factory reset and parameter save write 0xff00 to coils 0 and 7. Version reading, tool
 * switching and register addressing return fixed values, so the device is handled as a single
 * channel.
 */
namespace Beldebex.Machine.Requesters {
    using System;
    using System.Text;
    using System.Threading.Tasks;
    using Tools;

    using Beldebex.Communication.Protocol.Modbus;
    using Beldebex.Communication.Sessions;

    /// <summary>
    /// 表示3150D型号的烙铁请求类。（老协议）
    /// </summary>
    public class RequesterOld3150 : IRequester {
        #region 常量

        /// <summary>
        /// 获取版本字符串。
        /// </summary>
        public static string VersionString { get { return "Old-ST-3150D"; } }

        #endregion

        #region 转换器

        /// <summary>
        /// 确保布尔值转换为U16的正确值。
        /// </summary>
        /// <param name="tool">烙铁对象自身。</param>
        /// <param name="data">返回的数据。</param>
        /// <returns></returns>
        private static object GetWriteDataFor1To0xff00(Tools.ITool tool, object data) {
            // Function 05 (write single coil) takes 0xff00 for ON and 0 for OFF, so 1 becomes
            // 0xff00 (65280) and any other integer becomes 0. The cast throws if data is not a
            // boxed int.
            return ((int)data == 1 ? 0xff00 : 0);
        }

        /// <summary>
        /// 将写入1后的返回数据还原，由0xff00改为0。
        /// </summary>
        /// <param name="tool">烙铁对象自身。</param>
        /// <param name="data">写入参数。</param>
        /// <param name="response">返回结果。</param>
        /// <returns>返回转换后的结果。</returns>
        private static object WriteDoneFor0xff00To0(Tools.ITool tool, object data, object response) {
            // The device echoes the written coil value, which is 0xff00 after a write of 1. An
            // echo of 0xff00 is replaced with 0, and any other echo is left as it is. Because of
            // the `as` cast, a response that is not a ModbusResponse comes back as null.
            var msg = response as ModbusResponse;
            // A null response, or one without a WriteResp, skips the rewrite and passes through.
            if(msg?.WriteResp != null && msg.WriteResp.U16Data == 0xff00) {
                msg.WriteResp.U16Data = 0;
            }

            return msg;
        }
        #endregion

        #region Request

        /// <summary>
        /// （1）温度单位。【0摄氏度 1华氏度】
        /// </summary>
        public Request TempUnitReq = new ModbusRegisterEx("温度单位", 1, ModbusCode.ReadCoilStatus01, ModbusCode.WriteSingleCoil05, 1) {
            GetWriteData = GetWriteDataFor1To0xff00,
            WriteDone = WriteDoneFor0xff00To0,
        };

        /// <summary>
        /// （2）讯响。【0静音 1音乐】
        /// </summary>
        public Request SoundStateReq = new ModbusRegisterEx("讯响", 2, ModbusCode.ReadCoilStatus01, ModbusCode.WriteSingleCoil05, 1) {
            GetWriteData = GetWriteDataFor1To0xff00,
            WriteDone = WriteDoneFor0xff00To0,
        };

        /// <summary>
        /// （3）参数锁。【0参数没锁定 1参数锁定】
        /// </summary>
        public Request ParamLockReq = new ModbusRegisterEx("参数锁", 5, ModbusCode.ReadCoilStatus01, ModbusCode.WriteSingleCoil05, 1) {
            GetWriteData = GetWriteDataFor1To0xff00,
            WriteDone = WriteDoneFor0xff00To0,
        };

        /// <summary>
        /// （4）高温模式。【0不开启，1开启】
        /// </summary>
        public Request HeighHeatModeReq = new ModbusRegisterEx("高温模式", 11, ModbusCode.ReadCoilStatus01, ModbusCode.WriteSingleCoil05, 1) {
            GetWriteData = GetWriteDataFor1To0xff00,
            WriteDone = WriteDoneFor0xff00To0,
        };

        /// <summary>
        /// （5）ESD状态。【0脱离ESD状态，1处于ESD状态】
        /// </summary>
        public Request EsdStateReq = new ModbusRegisterEx("ESD状态", 12, ModbusCode.ReadCoilStatus01, null, 1);

        /// <summary>
        /// (6) 待机状态。【0离开待机状态，1处于待机状态】
        /// </summary>
        public Request StandbyStateReq = new ModbusRegisterEx("待机状态", 13, ModbusCode.ReadCoilStatus01, null, 1);

        /// <summary>
        /// （7）休眠状态。【0离开休眠状态，1处于休眠状态】
        /// </summary>
        public Request SleepStateReq = new ModbusRegisterEx("休眠状态", 14, ModbusCode.ReadCoilStatus01, null, 1);

        /// <summary>
        /// （8）设定温度。【0会根据当地温度单位改变，默认温度摄氏度，200~480】
        /// </summary>
        public Request SetTempReq = new ModbusRegisterEx("设定温度", 40001, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// （9）快捷1温度。【0会根据当地温度单位改变，默认温度摄氏度，200~480】
        /// </summary>
        public Request Quick1TempReq = new ModbusRegisterEx("快捷1温度", 40003, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// （10）快捷2温度。【0会根据当地温度单位改变，默认温度摄氏度，200~480】
        /// </summary>
        public Request Quick2TempReq = new ModbusRegisterEx("快捷2温度", 40005, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// （11）快捷3温度。【0会根据当地温度单位改变，默认温度摄氏度，200~480】
        /// </summary>
        public Request Quick3TempReq = new ModbusRegisterEx("快捷3温度", 40007, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// （12）待机时间。【0表示不开启，或者1~60分钟】
        /// </summary>
        public Request StandbyTimeReq = new ModbusRegisterEx("待机时间", 40010, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// （13）待机温度。【0会根据当地温度单位改变，默认温度摄氏度，100~320】
        /// </summary>
        public Request StandbyTempReq = new ModbusRegisterEx("待机温度", 40011, ModbusCode.ReadHoldRegs03, null, 1);

        /// <summary>
        /// （14）睡眠时间。【0表示不开启，或者1~60分钟】
        /// </summary>
        public Request SleepTimeReq = new ModbusRegisterEx("睡眠时间", 40012, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// （15）用户补偿温度。【0会根据当地温度单位改变，默认温度摄氏度，-50~50】
        /// </summary>
        public Request UserCompensateTempReq = new ModbusRegisterEx("用户补偿温度", 40014, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1) {
            ReadDone = (tool, response) => {
                // The raw register is converted into the device's current unit. Example: a raw
                // value of 500 gives (500-320)/18 = 10 in Celsius, or (500-320)/10 = 18 in
                // Fahrenheit. Integer division truncates toward zero.
                var msg = response as ModbusResponse;
                if(msg?.ReadResp != null) {
                    int temp = msg.ReadResp.U16Data;
                    // The unit comes from the device's Unit property, which BindSettings ties to
                    // the TempUnitReq coil. A missing value is treated like 0 (Celsius).
                    var unit = tool.OnwerDevice.Unit?.Value;

                    if(unit == null || (int)unit == 0) {
                        temp = (temp - 320) / 18;
                    }
                    else {
                        temp = (temp - 320) / 10;
                    }
                    // The converted value is stored big-endian in two bytes. A negative result
                    // keeps its low 16 bits in two's complement, so -5 becomes 0xFF, 0xFB.
                    msg.ReadResp.Data = new byte[] { (byte)(temp >> 8), (byte)temp };
                }

                return msg;
            },
            GetWriteData = (tool, data) => {
                // This is the inverse of the ReadDone conversion. In Celsius, 10 gives
                // (int)(10*1.8+32)*10 = 50*10 = 500, which reads back as 10. The cast happens
                // before the multiply by 10, so the fraction is dropped: 3 gives 37*10 = 370, and
                // that reads back as (370-320)/18 = 2.
                var temp = (int)data;
                var unit = tool.OnwerDevice.Unit?.Value;

                if(unit == null || (int)unit == 0) {
                    temp = (int)(temp * 1.8 + 32) * 10;
                }
                else {
                    // In Fahrenheit, 18 gives (18+32)*10 = 500, which ReadDone turns back into 18.
                    temp = (temp + 32) * 10;
                }

                return temp;
            },
            WriteDone = (tool, data, response) => {
                // The echoed register value is overwritten with data cast to ushort, so the
                // encoded value the device returns is not what callers see. A negative int wraps
                // when cast, for example -5 becomes 65531.
                var msg = response as ModbusResponse;
                if(msg?.WriteResp != null) {
                    msg.WriteResp.U16Data = (ushort)(int)data;
                }

                return msg;
            },
        };

        /// <summary>
        /// （1）报错信息。【0表示正常，1表示传感器故障，3表示上限温度故障】
        /// </summary>
        public Request ErrorInfoReq = new ModbusRegisterEx("报错信息", 30001, ModbusCode.ReadInputRegs04, null, 1);

        /// <summary>
        /// （2）型号。
        /// </summary>
        public Request ModelReq = new ModbusRegisterEx("型号", 30002, ModbusCode.ReadInputRegs04, null, 1);

        /// <summary>
        /// （3）实际温度。【实时温度。】
        /// </summary>
        public Request RealTempReq = new ModbusRegisterEx("实际温度", 30006, ModbusCode.ReadInputRegs04, null, 1);

        /// <summary>
        /// 获取工具类型。
        /// </summary>
        public Request ToolTypesReq = new ModbusRegisterEx("工具类型", 0, ModbusCode.None, null, 1) {
            ReadDone = (tool, response) => {
                // ModbusCode.None means no device read is made. A response is built from the
                // device's own address, function code 0x03 and a fixed payload, so every 3150D
                // bound to this requester reports the same tool type.
                return new ModbusResponse((byte)(int)tool.OnwerDevice.Address.Value, (byte)0X03, (byte)0X03, new byte[] { 0X02, 0X00, 0X00, 0X00, 0X00, 0X00 }, null);
            },
        };

        /// <summary>
        /// 获取软件版本。
        /// </summary>
        public Request SoftwareVersionReq = new ModbusRegisterEx("软件版本", 30003, ModbusCode.ReadInputRegs04, null, 2) {
            ReadDone = (tool, response) => {
                // Two registers give four data bytes. Fewer than four bytes throws an
                // IndexOutOfRangeException when the value is assembled.
                var msg = response as ModbusResponse;
                if(msg?.ReadResp != null) {
                    var data = msg.ReadResp.Data;
                    // The four bytes are combined big-endian into one int, so bytes 00 00 27 DB
                    // give 10203.
                    var no = data[0] << 24 | data[1] << 16 | data[2] << 8 | data[3];    //获取数值
                    var chars = no.ToString();  //转换字符串
                    var builder = new StringBuilder();
                    int digitCount = 0;  //已插入字符计数
                    // Digits are prepended from the right, and a dot is added after every second
                    // digit. For "10203", the string builds up as 3, 03, .03, 2.03, 02.03, .02.03
                    // and finally 1.02.03.
                    for(int i = chars.Length - 1; i >= 0; i--) {
                        builder.Insert(0, chars[i]);    //反向插入字符

                        //2个字符分隔一次.
                        if(++digitCount >= 2) {
                            digitCount = 0;
                            builder.Insert(0, '.');
                        }
                    }

                    // The trim removes the leading dot left when the digit count is even, so 1234
                    // goes from ".12.34" to "12.34". Data now holds the text bytes of the version
                    // string rather than the raw register values.
                    msg.ReadResp.Data = Encoding.Default.GetBytes(builder.ToString().TrimStart('.'));
                }

                return msg;
            },
        };

        #endregion

        #region IRequester

        /// <summary>
        /// 获取当前请求实例的版本号。
        /// </summary>
        public string Version { get { return VersionString; } }

        /// <summary>
        /// 绑定设备的相关请求/状态。
        /// </summary>
        /// <param name="device">设备对象。</param>
        public void BindSettings(IDevice device) {
            // The parameter lock is a single coil (0 or 1), so only one lock level is allowed.
            device.ParamLockMaxLevel = 1;

            // Only device-wide properties are bound here. Per-tool properties are bound by the
            // ITool overload.
            device.Model.Request = ModelReq;
            device.SoftwareVersion.Request = SoftwareVersionReq;
            device.Unit.Request = TempUnitReq;
            device.SoundState.Request = SoundStateReq;
            device.ToolTypes.Request = ToolTypesReq;
        }

        /// <summary>
        /// 绑定设备的相关请求/状态。
        /// </summary>
        /// <param name="tool">工具对象。</param>
        public void BindSettings(ITool tool) {
            // Tools that are not SolderTool get no requests at all. A SolderTool gets register
            // offset 0, which agrees with GetRegisterOffset, before its properties are bound.
            if(tool is SolderTool) {
                (tool as SolderTool).RegisterOffset = 0;

                var solder = tool as SolderTool;
                solder.SetTemp.Request = SetTempReq;
                solder.CompensateTemp.Request = UserCompensateTempReq;
                solder.IsLockTemp.Request = ParamLockReq;
                solder.StandbyTemp.Request = StandbyTempReq;
                solder.StandbyOnDelay.Request = StandbyTimeReq;
                solder.SleepOnDelay.Request = SleepTimeReq;
                solder.QuickTemp1.Request = Quick1TempReq;
                solder.QuickTemp2.Request = Quick2TempReq;
                solder.QuickTemp3.Request = Quick3TempReq;
                solder.Temp.Request = RealTempReq;
                solder.Error.Request = ErrorInfoReq;
                // WorkState is tied to the standby coil (address 13), so it reflects only the
                // standby flag.
                solder.WorkState.Request = StandbyStateReq;
                solder.HighHeatMode.Request = HeighHeatModeReq;
            }
        }

        /// <summary>
        /// 同步查找设备。
        /// </summary>
        /// <param name="session">会话对象。</param>
        /// <param name="address">地址。</param>
        /// <param name="model">返回的设备型号。</param>
        /// <returns>返回查找结果。</returns>
        public bool Find(ISession session, byte address, out byte[] model) {
            // This reads two input registers starting at the model address 30002. Any non-null
            // read response counts as a match, and its content is not checked.
            var response = ModbusClient.ReadInputRegs04(session, address, 30002, 2);    //获取型号地址

            //有返回结果
            if(response != null && response.ReadResp != null) {
                // The raw register bytes are returned as the model, with no decoding.
                model = response.ReadResp.Data;
                return true;
            }

            //无返回结果，查找失败。
            model = null;
            return false;
        }

        /// <summary>
        /// 异步查找设备。
        /// </summary>
        /// <param name="session">会话对象。</param>
        /// <param name="address">地址。</param>
        /// <returns>返回查找结果。</returns>
        public async Task<byte[]> FindAsync(ISession session, byte address) {
            // The reads are tried in this order, and the first one that returns data wins. The
            // length of the returned model depends on which read succeeded: 8 registers give 16
            // bytes and 2 registers give 4 bytes. The synchronous Find tries only the 30002/2
            // read.
            var requests = new Tuple<ushort, ushort>[] {
                new Tuple<ushort, ushort>(30002, 8),
                new Tuple<ushort, ushort>(30002, 2),
                new Tuple<ushort, ushort>(30003, 8),
            };

            foreach (var request in requests) {
                var response = await ModbusClient.ReadInputRegs04Async(session, address, request.Item1, request.Item2);    //获取型号地址
                if(response != null && response.ReadResp != null) {
                    return response.ReadResp.Data;
                }
            }

            // Null is returned only when all three reads fail.
            return null;
        }

        /// <summary>
        /// 同步尝试获取设备的固件版本号。
        /// </summary>
        /// <param name="session">会话对象。</param>
        /// <param name="address">地址。</param>
        /// <param name="version">用于接收固件版本号。</param>
        /// <returns>如果找到，返回true，否则返回false。</returns>
        public bool TryReadVesion(ISession session, byte address, out int version) {
            // No read is made. The device reports no firmware version, so the result is 0 with
            // false.
            version = 0;
            return false;
        }

        /// <summary>
        /// 异步尝试获取设备的固件版本号。
        /// </summary>
        /// <param name="session">会话对象。</param>
        /// <param name="address">地址。</param>
        /// <returns>返回设备固件版本号。</returns>
        public async Task<int?> TryReadVesionAsync(ISession session, byte address) {
            // Delay(0) gives the async method something to await. The result is null, to match the
            // synchronous version.
            await TaskEx.Delay(0);
            return null;
        }

        /// <summary>
        /// 将设备工厂复位。
        /// </summary>
        /// <param name="device">设备对象。</param>
        public ModbusResponse ReturnToFactory(IDevice device) {
            // Writing ON (0xff00) to coil 0 triggers the factory reset. The device address is
            // stored as a boxed int and narrowed to a byte.
            return ModbusClient.WriteSingleCoil05(device.Session, (byte)(int)device.Address.Value, 0, 0xff00);   //0寄存器（恢复出厂设置）
        }

        /// <summary>
        /// 异步将设备工厂复位。
        /// </summary>
        /// <param name="device">设备对象。</param>
        public async Task<ModbusResponse> ReturnToFactoryAsync(IDevice device) {
            // This is the async form of the same coil 0 write, with the same address conversion.
            return await ModbusClient.WriteSingleCoil05Async(device.Session, (byte)(int)device.Address.Value, 0, 0xff00);   //0寄存器（恢复出厂设置）
        }

        /// <summary>
        /// 保存参数到烙铁。
        /// </summary>
        /// <param name="device">设备对象。</param>
        /// <returns>返回操作结果。</returns>
        public ModbusResponse SaveParameter(IDevice device) {
            // Writing ON to coil 7 stores the current parameters on the iron.
            return ModbusClient.WriteSingleCoil05(device.Session, (byte)(int)device.Address.Value, 7, 0xff00);  //7寄存器（保存参数）
        }

        /// <summary>
        /// 异步保存参数到烙铁。
        /// </summary>
        /// <param name="device">设备对象。</param>
        /// <returns>返回操作结果。</returns>
        public async Task<ModbusResponse> SaveParameterAsync(IDevice device) {
            // This is the async form of the coil 7 save.
            return await ModbusClient.WriteSingleCoil05Async(device.Session, (byte)(int)device.Address.Value, 7, 0xff00);  //7寄存器（保存参数）
        }


        /// <summary>
        /// 切换工具。
        /// </summary>
        /// <param name="device">设备。</param>
        /// <returns>返回操作结果，如果设备不支持切换工具，返回null。</returns>
        public ModbusResponse Switch(IDevice device, bool open) {
            // Null is how callers learn that this device cannot switch tools, whatever the value
            // of open.
            return null;
        }

        /// <summary>
        /// 切换工具。
        /// </summary>
        /// <param name="device">设备。</param>
        /// <returns>返回操作结果，如果设备不支持切换工具，返回null。</returns>
        public Task<ModbusResponse> SwitchAsync(IDevice device, bool open) {
            // This returns an already completed task with a null result, so no I/O is started.
            return Task.FromResult<ModbusResponse>(null);
        }

        /// <summary>
        /// 获取指定通道号的寄存器地址偏移。
        /// </summary>
        /// <param name="channelNo">通道号，从1开始。</param>
        /// <param name="toolType">工具类型。</param>
        /// <returns>返回偏移地址。</returns>
        public ushort GetRegisterOffset(int channelNo, ToolType toolType = ToolType.Unknow) {
            // Every channel, whatever the tool type, gets offset 0. This matches the
            // RegisterOffset set in BindSettings.
            return 0;
        }

        /// <summary>
        /// 获取指定通道号的寄存器地址。
        /// </summary>
        /// <param name="channelNo">通道号，从1开始。</param>
        /// <param name="registerBase">寄存器基址。</param>
        /// <param name="toolType">工具类型。</param>
        /// <returns>返回寄存器地址。</returns>
        public ushort GetRegister(int channelNo, ushort registerBase, ToolType toolType = ToolType.Unknow) {
            // The result is 0 whatever the values of channelNo, registerBase and toolType.
            return 0;   //该设备只有一个烙铁，不支持切换。
        }
        #endregion
    }
}
