using BoxPconn.Model;
using CnifLibX.Tools;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;

namespace BoxPconn
{
    /// <summary>
    /// The box's configuration link, over UDP at the device's IP or over a serial port. One request gets one
    /// reply; no reply within a second raises PconnIoException with code 160.
    /// </summary>
    /// <remarks>
    /// Frames, all numbers little-endian, the layout ScanModuleViewModel's commands 7-10 use:
    ///   request: length(2, every byte before the CRC) | command(1) | data length(2) | data | CRC(2)
    ///   reply:   length(2) | error code(2) | state(2) | command(1) | data length(2) | data | CRC(2)
    ///   CRC = CnifLibX.Tools.CRC (CRC-16/Modbus, low byte first) over every byte before it.
    /// Commands (slot is 1 byte, module id 4 bytes):
    ///   0x01 box info       -> one 93-byte record per slot: slot(1) module id(4) name(32)
    ///                          hardware number(16) hardware version(8) software version(8)
    ///                          software date(12) DI bytes(2) DO bytes(2) AI words(2) AO words(2)
    ///                          parameter length(2) state(2); text NUL padded
    ///   0x02 get params     slot, id -> the slot's parameter bytes
    ///   0x03 set params     slot, id, parameter bytes -> 1 accepted / 0 refused
    ///   0x04 read process   slot, id -> input length(2) inputs output length(2) outputs
    ///   0x05 write process  slot, id, output bytes -> nothing
    /// A nonzero error code raises PconnIoException with that code (224 = the box restarted).
    /// </remarks>
    public class AIODevice : IDisposable
    {
        #region 常量
        public const int UdpPort = 8967;
        public const int BaudRate = 115200;
        private const int ReplyTimeout = 1000;

        private const byte CmdBoxInfo = 0x01;
        private const byte CmdGetParams = 0x02;
        private const byte CmdSetParams = 0x03;
        private const byte CmdReadProcess = 0x04;
        private const byte CmdWriteProcess = 0x05;

        private const int InfoRecordLength = 93;
        #endregion

        private SerialPort _serialPort;
        private UdpClient _client;
        /// <summary>
        /// The online timer and the menus may use one device at once; one exchange at a time.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// 串口或网口是否已打开
        /// </summary>
        public bool IsOpened => _serialPort != null ? _serialPort.IsOpen : _client != null;

        /// <summary>
        /// A port already open is closed first, so the same device can be opened again after Dispose.
        /// </summary>
        public void OpenPort(string portName, string ip, bool isSerial)
        {
            lock (_lock)
            {
                Close();
                if (isSerial)
                {
                    var port = new SerialPort(portName, BaudRate, Parity.None, 8, StopBits.One)
                    {
                        ReadTimeout = ReplyTimeout,
                        WriteTimeout = ReplyTimeout
                    };
                    port.Open();
                    _serialPort = port;
                }
                else
                {
                    var client = new UdpClient();
                    client.Client.ReceiveTimeout = ReplyTimeout;
                    client.Connect(IPAddress.Parse(ip), UdpPort);
                    _client = client;
                }
            }
        }

        /// <summary>
        /// 读取盒子信息，每个槽位一项，槽位 0 为通讯板。
        /// </summary>
        public List<BoxIOInfoStruct> GetBoxIOInfo()
        {
            var data = Transfer(CmdBoxInfo, new byte[0]);
            if (data.Length % InfoRecordLength != 0)
                throw new PconnException(PconnExceptionCode.ReplyLengthError, "盒子信息长度错误");
            var infos = new List<BoxIOInfoStruct>();
            for (int at = 0; at < data.Length; at += InfoRecordLength)
            {
                infos.Add(new BoxIOInfoStruct
                {
                    SlotNum = data[at],
                    ModuleID = BitConverter.ToUInt32(data, at + 1),
                    DeviceName = data.MyByteTakeSpecial(at + 5, 32),
                    HardwareNum = data.MyByteTakeSpecial(at + 37, 16),
                    HardwareVersion = data.MyByteTakeSpecial(at + 53, 8),
                    SoftwareVersion = data.MyByteTakeSpecial(at + 61, 8),
                    SoftwareDate = data.MyByteTakeSpecial(at + 69, 12),
                    ModuleDILen = BitConverter.ToUInt16(data, at + 81),
                    ModuleDOLen = BitConverter.ToUInt16(data, at + 83),
                    ModuleAILen = BitConverter.ToUInt16(data, at + 85),
                    ModuleAOLen = BitConverter.ToUInt16(data, at + 87),
                    ModulePrmLen = BitConverter.ToUInt16(data, at + 89),
                    ModuleState = BitConverter.ToUInt16(data, at + 91)
                });
            }
            return infos;
        }

        /// <summary>
        /// 读取槽位的参数
        /// </summary>
        public byte[] GetConfigsDatas(byte slot, uint moduleId)
        {
            return Transfer(CmdGetParams, SlotAndId(slot, moduleId));
        }

        /// <summary>
        /// 写入槽位的参数，返回盒子是否接受。
        /// </summary>
        public bool SetConfigsDatas(byte slot, uint moduleId, byte[] datas)
        {
            var data = Transfer(CmdSetParams, SlotAndId(slot, moduleId).MyContat(datas));
            if (data.Length != 1)
                throw new PconnException(PconnExceptionCode.ReplyLengthError, "参数应答长度错误");
            return data[0] != 0;
        }

        /// <summary>
        /// 读取槽位的过程数据；模块没有的方向为 null。
        /// </summary>
        public ProcessDatasStruct ReadProcessDatas(byte slot, uint moduleId)
        {
            var data = Transfer(CmdReadProcess, SlotAndId(slot, moduleId));
            int inLength = data.Length >= 2 ? BitConverter.ToUInt16(data, 0) : 0;
            if (data.Length < 4 + inLength || 4 + inLength + BitConverter.ToUInt16(data, 2 + inLength) != data.Length)
                throw new PconnException(PconnExceptionCode.ReplyLengthError, "过程数据长度错误");
            int outLength = data.Length - 4 - inLength;
            return new ProcessDatasStruct
            {
                InputDatas = inLength > 0 ? data.MyByteTakeSpecial(2, inLength) : null,
                OutputDatas = outLength > 0 ? data.MyByteTakeSpecial(4 + inLength, outLength) : null
            };
        }

        /// <summary>
        /// 写入槽位的输出数据
        /// </summary>
        public void WriteProcessDatas(byte slot, uint moduleId, byte[] datas)
        {
            Transfer(CmdWriteProcess, SlotAndId(slot, moduleId).MyContat(datas));
        }

        public void Dispose()
        {
            lock (_lock)
            {
                Close();
            }
        }

        #region 帧收发
        private static byte[] SlotAndId(byte slot, uint moduleId)
        {
            return new[] { slot }.MyContat(BitConverter.GetBytes(moduleId));
        }

        /// <summary>
        /// 发送一条命令，检查应答并返回应答的数据部分。
        /// </summary>
        private byte[] Transfer(byte command, byte[] data)
        {
            int length = 5 + data.Length;
            var request = new byte[] { (byte)length, (byte)(length >> 8), command, (byte)data.Length, (byte)(data.Length >> 8) }.MyContat(data);
            request = request.MyContat(CRC.GetCRC(request));
            byte[] reply;
            lock (_lock)
            {
                if (!IsOpened)
                    throw new InvalidOperationException("端口未打开");
                reply = _serialPort != null ? SerialExchange(request) : UdpExchange(request);
            }

            if (reply.Length < 11 || (reply[0] | reply[1] << 8) + 2 != reply.Length)
                throw new PconnException(PconnExceptionCode.ReplyLengthError, "应答长度错误");
            var crc = CRC.GetCRC(reply.MyByteTakeSpecial(0, reply.Length - 2));
            if (crc[0] != reply[reply.Length - 2] || crc[1] != reply[reply.Length - 1])
                throw new PconnException(PconnExceptionCode.ReplyCrcError, "应答校验错误");
            int error = reply[2] | reply[3] << 8;
            if (error != 0)
                throw new PconnIoException((PconnExceptionCode)error, "设备返回错误码 " + error);
            if (reply[6] != command)
                throw new PconnException(PconnExceptionCode.ReplyCommandError, "应答命令不符");
            int dataLength = reply[7] | reply[8] << 8;
            if (9 + dataLength + 2 != reply.Length)
                throw new PconnException(PconnExceptionCode.ReplyLengthError, "应答数据长度错误");
            return reply.MyByteTakeSpecial(9, dataLength);
        }

        private byte[] UdpExchange(byte[] request)
        {
            var remote = new IPEndPoint(IPAddress.Any, 0);
            try
            {
                // 丢弃上一次超时后迟到的应答
                while (_client.Available > 0)
                    _client.Receive(ref remote);
                _client.Send(request, request.Length);
                return _client.Receive(ref remote);
            }
            catch (SocketException ex)
            {
                // A timeout, or nothing listening at the address (refused / reset): no answer either way.
                throw new PconnIoException(PconnExceptionCode.Timeout, "设备应答超时: " + ex.Message);
            }
        }

        private byte[] SerialExchange(byte[] request)
        {
            try
            {
                _serialPort.DiscardInBuffer();
                _serialPort.Write(request, 0, request.Length);
                var head = ReadSerial(2);
                // The length field counts the bytes before the CRC; 2 of them are already read.
                return head.MyContat(ReadSerial(head[0] | head[1] << 8));
            }
            catch (TimeoutException ex)
            {
                throw new PconnIoException(PconnExceptionCode.Timeout, "设备应答超时: " + ex.Message);
            }
        }

        private byte[] ReadSerial(int count)
        {
            var buffer = new byte[count];
            for (int read = 0; read < count;)
                read += _serialPort.Read(buffer, read, count - read);
            return buffer;
        }

        private void Close()
        {
            _serialPort?.Close();
            _serialPort = null;
            _client?.Close();
            _client = null;
        }
        #endregion
    }
}
